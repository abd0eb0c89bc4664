/*
 * Observation parameter for close-up states that adds no behaviour of its own. Assignment and Run
 * pass straight to ObservationParameter, which sends linkedController as the state argument.
 */
using System.Collections.Generic;
using UnityEngine;

using AC;
using System;

using Galnovo;


[Serializable]
public class CloseUpStateParameter : ObservationParameter
{

	public CloseUpStateParameter()
		: base()
	{

	}

	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		base.AssignValues(parameters);

	}

	public override void Run(ref System.Object[] parameters, System.Type stateType, GameMode.StateAction stateAction)
	{
		base.Run(ref parameters, stateType, stateAction);		
	}
}
