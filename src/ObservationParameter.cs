/*
 * State parameter that hands an ObservationController to the target state. AssignValues resolves
 * linkedController from constantID only when none is set yet. Run replaces the argument array with
 * one holding that controller before StateParameter starts the transition. IsAlreadyLoaded reports
 * whether the current ObservationState already observes it.
 */
using System.Collections.Generic;
using UnityEngine;

using AC;
using System;

using Galnovo;


[Serializable]
public class ObservationParameter : StateParameter
{
	public int parameterID = -1;

	public int constantID = 0;

	public ObservationController linkedController;

	public ObservationParameter()
		: base()
	{

	}

	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		base.AssignValues(parameters);

		if (linkedController == null)
		{
			linkedController = ObservationController.GetfromInstanceID(constantID);
		}
	}

	public override void Run(ref System.Object[] parameter, System.Type stateType, GameMode.StateAction stateAction)
	{
		// Any arguments passed in are discarded, so the state receives exactly this controller.
		parameter = null;
		parameter = new System.Object[1];
		parameter[0] = linkedController;

		base.Run(ref parameter, stateType, stateAction);
	}

	public override bool IsAlreadyLoaded()
	{
		// Check the state
		GameMode l_pGM = Singleton<GameManager>.Instance.GameMode;
		ObservationState l_pOState = l_pGM.CurrentState as ObservationState;

		return l_pOState != null && l_pOState.ObjectToOberserve == linkedController;
	}
}
