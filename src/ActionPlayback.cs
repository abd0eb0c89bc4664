/*
 * Adds a step that calls OnBack on the current PuzzleState when it reports HasBackActions. Outside
 * a puzzle state, or with nothing registered, it does nothing. AssignValues is empty, so no
 * action-list parameters feed the step.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Galnovo;

public class ActionPlayBack : AC.Action
{
	protected string observationLabel = null;
	public int backCount = 1;

	public ActionPlayBack()
	{
		title = "Gameplay: Play Back Action List";
		isDisplayed = true;
	}

	public override void AssignValues( List<AC.ActionParameter> parameters )
	{
	}
	
	public override float Run()
	{
		PuzzleState l_pState = Singleton<GameManager>.Instance.GameMode.CurrentState as PuzzleState;
		if ( l_pState != null )
		{
			if ( l_pState.HasBackActions )
			{
				l_pState.OnBack();
			}
		}

		return 0f;
	}
}
