/*
 * Extends the change-scene-by-name step: when the fade finishes, it flags a special end on
 * ABCGameConfigurator and switches the menu to subMenu. Only then does the base fade handling run.
 */
using System;

using UnityEngine;

using Galnovo;
using AC;

[Serializable]
public class ActionSpecialEnd : ActionChangeSceneByName
{
	public MenuMode.MENU subMenu;
	
	public ActionSpecialEnd()
	{
		this.isDisplayed = true;
		title = "Custom: Special End";
	}
	
	public override void FadeFinished(FADE fade)
	{
		Singleton<ABCGameConfigurator>.Instance.specialEnd = true;
		MenuMode.Menus.SwitchTo(subMenu);
		
		base.FadeFinished(fade);
	}
}
