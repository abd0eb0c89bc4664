/*
 * Observation state parameter that sets the brain manager's current question to mQuestionID before
 * starting the usual observation transition. The question is set first, so it is in place when
 * base.Run requests the state change.
 */
using System.Collections.Generic;
using UnityEngine;

using AC;
using System;

using Galnovo;


[Serializable]
public class BrainStateParameter : ObservationParameter
{
	[SerializeField]
	string mQuestionID;

	public BrainStateParameter()
		: base()
	{

	}

	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		base.AssignValues(parameters);

	}

	public override void Run(ref System.Object[] parameters, System.Type stateType, GameMode.StateAction stateAction)
	{
		// Lance la BrainMGR et intialise la question
		BrainMgr pBrain = Singleton<BrainMgr>.Instance;

		if (pBrain != null)
		{
			pBrain.SetCurrentQuestion( mQuestionID );
		}

		base.Run(ref parameters, stateType, stateAction);		
	}
}
