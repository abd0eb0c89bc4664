/*
 * Adds a step that manages the back action lists of the current PuzzleState. With clearAL set it
 * clears them; otherwise it registers actionList when one is assigned. Outside a puzzle state
 * nothing happens.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Galnovo;

public class ActionRegisterBack : AC.Action
{
	protected string observationLabel = null;
	public AC.ActionListAsset actionList;
	public bool clearAL = false;

	public ActionRegisterBack()
	{
		title = "Gameplay: Register Back Action List";
		isDisplayed = true;
	}

	public override void AssignValues( List<AC.ActionParameter> parameters )
	{
	}
	
	public override float Run()
	{
		// The mode cast is used without a null check, so this step expects the active game mode to
		// be an ABC_InGame_GameMode.
		ABC_InGame_GameMode l_pGM = Singleton<GameManager>.Instance.GameMode as ABC_InGame_GameMode;
		PuzzleState l_pState = l_pGM.CurrentState as PuzzleState;
		if (l_pState != null)
		{
			// clearAL takes priority, and actionList is ignored while it is true.
			if (clearAL)
			{
				l_pState.ClearBackActions();
			}
			else if (actionList != null)
			{
				l_pState.RegisterBack(actionList);
			}
		}
		
		return 0f;
	}
}
