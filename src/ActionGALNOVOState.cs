using UnityEngine;
using System;
using System.Collections.Generic;
using AC;

#if UNITY_EDITOR

using UnityEditor;

#endif

[System.Serializable]
public class ActionGALNOVOState : AC.Action
{
	#region variable
	[SerializeField] StateParameter				stateParameters = null;
	[SerializeField] Galnovo.GameMode.StateAction	stateAction;
	[SerializeField] string						stateTypeString;

	private Type		stateType		= null;
	private object[]	parameters;
	#endregion // variable

	#region properties
	public StateParameter _stateParameters { get { return stateParameters; } }
	public Galnovo.GameMode.StateAction _stateAction { get { return stateAction; } }
	public Type _stateType { get { return stateType; } }
	public string _stateTypeString { get { return stateTypeString; } }
	public object[] _parameters { get { return parameters; } }
	#endregion // properties

	#region funct
	public bool Is<T>() where T : Galnovo.GameState
	{
		return (stateType != null) && (stateType == typeof(T));
	}

	public static ActionGALNOVOState Get<T>(AC.Action action) where T : Galnovo.GameState
	{
		ActionGALNOVOState	typedAction = ((action != null) && (action is ActionGALNOVOState) ? (ActionGALNOVOState)action : null);
		ActionGALNOVOState result		= ((typedAction != null) && typedAction.Is<T>() ? typedAction : null);
		return result;
	}
	#endregion // funct

	#region constructor
	public ActionGALNOVOState()
	{
		this.title = "Gameplay: Change State";
		this.isDisplayed = true;
	}
	#endregion // constructor

	#region action
	override public void AssignValues(List<ActionParameter> parameters)
	{
		if (stateParameters != null)
			stateParameters.AssignValues(parameters);

		// Retrieve the type from the string
		if (stateAction == Galnovo.GameMode.StateAction.Pop)
			stateType = ((SOLMEREN.GameState)Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode.CurrentState).stateFrom.GetType();
		else
		{
			// Check if the state is correct
			for (int idxState = 0; idxState < ABC_InGame_GameMode.states.Length; ++idxState)
			{
				if (stateTypeString == ABC_InGame_GameMode.states[idxState].ToString())
				{
					stateType = ABC_InGame_GameMode.states[idxState];
					break;
				}
			}
		}
	}

	/// <summary> If skipping a level, just skip the animation </summary>
	public void SkipAction()
	{
		if (stateParameters)
			stateParameters.state = StateParameter.State.isFinished;
	}

	float Finish()
	{
		// Reset the finished state to be able to finish again
		stateParameters.state = StateParameter.State.isWaiting;
		parameters = null;
		isRunning = false;
		return 0f;
	}

	/// <summary> Run the action </summary>
	override public float Run()
	{
		Galnovo.Assertion.Check(stateParameters != null, "Invalid Change State action => Recreate it");

		if (stateParameters)
		{
			if (stateParameters.state == StateParameter.State.isRunning)
				return 0.2f;
			else if (stateParameters.state == StateParameter.State.isFinished)
				return Finish();
			else if (stateParameters.state == StateParameter.State.isWaiting)
			{
				stateParameters.Run(ref parameters, stateType, stateAction);
				isRunning = true;
				DesactivateRunningConversation();

				return 0.2f;
			}
		}

		return 0f;
	}

	/// <summary> Launch an emergency ending spot for a conversation in case the player slept in the middle </summary>
	private void DesactivateRunningConversation()
	{
		if (ActionListManager.instance)
			ActionListManager.instance.ClearConversation();
	}
	#endregion // action
}
