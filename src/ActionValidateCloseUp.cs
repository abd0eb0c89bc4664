/*
 * Adds a step that marks a hotspot as completed and reports it to the current state when that
 * state is a CloseUpState. AssignValues finds the hotspot through the ConstantID object that
 * matches constantID and ignores the parameter list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using AC;
using Galnovo;

[Serializable]
public class ActionValidateCloseUp : AC.Action
{
	public int parameterID = -1;
	public int constantID = 0;
	public Hotspot obToAffect;

	public ActionValidateCloseUp()
	{
		this.isDisplayed = true;
		title = "Gameplay: Validate Close Up";
	}

	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		AC.ConstantID obFound = AC.ConstantID.GetfromInstanceID( constantID );
		if (obFound)
		{
			obToAffect = obFound.gameObject.GetComponent<Hotspot>();
		}
	}
	
	public override float Run()
	{
		// Hotspots already marked Completed are skipped, so running the step again does not report
		// the same hotspot twice.
		if (obToAffect && !obToAffect.Completed)
		{
			obToAffect.Completed = true;
			CloseUpState l_pCUState = Singleton<GameManager>.Instance.GameMode.CurrentState as CloseUpState;
			if (l_pCUState)
			{
				l_pCUState.HotspotCompleted(obToAffect);
			}
		}
		
		return 0f;
	}
}
