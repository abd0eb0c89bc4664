/*
 * Adds a step that fills the scene title menu with Title, DateLoc and DescLoc and then shows it.
 */
using System;

using UnityEngine;

using Galnovo;

[Serializable]
public class ActionSceneTitle : AC.Action
{
	public SceneTitle.Title Title;
	public string DateLoc;
	public string DescLoc;
	public ActionSceneTitle()
	{
		this.isDisplayed = true;
		title = "Gameplay: Scene Title";
	}

	public override float Run()
	{
		uint l_eSceneTitleID = UIGameDescExt.Val(UIGameDesc.Menu.SCENE_TITLE);
		
		SceneTitle l_pSceneTitle = Singleton<UIManager>.Instance.GetMenu<SceneTitle>(l_eSceneTitleID);
		// The menu is shown even when the SceneTitle lookup fails; only the text update is
		// skipped.
		if (l_pSceneTitle)
		{
			l_pSceneTitle.SetInformations(DateLoc, DescLoc, Title);
		}
		
		Singleton<UIManager>.Instance.ShowMenu(l_eSceneTitleID, true);
			
		return 0f;
	}
}
