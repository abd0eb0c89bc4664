/*
 * Adds a step that saves the game through the SaveManager singleton and returns 0f.
 */
using System;

using UnityEngine;

using AC;
using Galnovo;



[Serializable]
public class ActionSaveGame : AC.Action
{
	public ActionSaveGame()
	{
		this.isDisplayed = true;
		title = "Engine: Save ABC Game";
	}

	public override float Run()
	{
		Singleton<SaveManager>.Instance.SaveGame();
		return 0f;
	}
}
