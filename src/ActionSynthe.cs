/*
 * Adds a step that switches the game mode to SyntheState, passing linkedSynthe as its only state
 * argument.
 */
using System;
using System.Collections.Generic;
using AC;
using UnityEngine;

public class ActionSynthe : AC.Action
{
	public int parameterID = -1;
	public int constantID = 0;
	public SyntheGroup linkedSynthe;
	
	public ActionSynthe()
	{
		this.isDisplayed = true;
		title = "Gameplay: Begin Synthe";
	}
	
	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		// In play mode the group is found by constantID alone through
		// SyntheGroup.GetfromInstanceID. In the editor the AssignFile lookup with parameterID is
		// used instead.
		if (Application.isPlaying)
		{
			linkedSynthe = SyntheGroup.GetfromInstanceID(constantID);
		}
		else
		{
			linkedSynthe = this.AssignFile<SyntheGroup>(parameters, parameterID, constantID, linkedSynthe);
		}
	}
	
	public override float Run()
	{
		Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.ChangeState<SyntheState>(new System.Object[]{ linkedSynthe });
		return 0f;
	}
}
