/*
 * Registers a "Valid a quest" step holding a QuestID; its Run only calls the base Action.Run and
 * returns 0f.
 */
using System;

using UnityEngine;

using Galnovo;

[Serializable]
public class ActionValidQuest : AC.Action
{
	public string QuestID;
	private int ListIndex;

	public ActionValidQuest()
	{
		isDisplayed = true;
		title = "Custom: Valid a quest";
	}
	
	public override float Run()
	{
		base.Run();
		return 0f;
	}
}
