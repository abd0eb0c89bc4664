/*
 * State parameter that passes a SyntheGroup to the target state. AssignValues looks the group up
 * by constantID only when none is set. Run replaces the argument array with a one-element array
 * holding linkedSynthe before StateParameter starts the transition.
 */
using System.Collections.Generic;
using UnityEngine;

using AC;
using System;

using Galnovo;


[Serializable]
public class SyntheParameter : StateParameter
{
	public int parameterID = -1;

	public int constantID = 0;

	public SyntheGroup linkedSynthe;
	
	public SyntheParameter()
		: base()
	{

	}

	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		base.AssignValues(parameters);
		
		if (linkedSynthe == null)
		{
			linkedSynthe = SyntheGroup.GetfromInstanceID(constantID);
		}
	}

	public override void Run(ref System.Object[] parameter, System.Type stateType, Galnovo.GameMode.StateAction stateAction)
	{
		parameter = null;
		parameter = new System.Object[1];
		parameter[0] = linkedSynthe;

		base.Run(ref parameter, stateType, stateAction);
	}
}
