/*
 * Adds an action-list step that calls PlayEmotions(emotionID) when the current game state is an
 * InterrogatoryState. In any other state it does nothing, and it returns 0f either way.
 */
using System;

using UnityEngine;

using Galnovo;

[Serializable]
public class ActionPlayEmotions : AC.Action
{
	
	
	public int emotionID;
	public string emotionName;
	public TextSpawner particleSpawner;
	public ActionPlayEmotions()
	{
		this.isDisplayed = true;
		title = "Gameplay: Play Emotions";
	}
	
	public override float Run()
	{
		base.Run();
		InterrogatoryState l_pState = Singleton<GameManager>.Instance.GameMode.CurrentState as InterrogatoryState;
		if ( l_pState != null )
		{
			l_pState.PlayEmotions(emotionID);
		}
		return 0f;
	}
}
