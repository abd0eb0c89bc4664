/*
 * Base for objects that start a game state transition and track its progress in state. The value
 * is isWaiting after construction or AssignValues, isRunning once a transition is requested, and
 * isFinished when OnStateTransitionFinished is called back.
 */
using System.Collections.Generic;
using UnityEngine;

using AC;
using System;

using Galnovo;


[Serializable]
public class StateParameter : ScriptableObject
{
	public enum State
	{
		isWaiting,
		isRunning,
		isFinished
	};
	
	protected State m_eState;

	public State state
	{
		get { return m_eState; }
		set { m_eState = value; }
	}
	
	public StateParameter()
	{
		m_eState = State.isWaiting;
	}

	public virtual void AssignValues(List<AC.ActionParameter> parameters)
	{
		m_eState = State.isWaiting;
	}

	public virtual void Run(ref System.Object[] parameters, System.Type stateType, GameMode.StateAction stateAction)
	{
		// Check if it's already running the same
		PuzzleState l_pPZState = Singleton<GameManager>.Instance.GameMode.CurrentState as PuzzleState;
		// When a puzzle is already running and the target is a puzzle, BeginPuzzle is called on it
		// instead of a new transition. state is not set to isRunning on this path.
		if (l_pPZState != null && stateType == typeof(PuzzleState))
		{
			// Forcer le onlyLooking à true.
			l_pPZState.BeginPuzzle(parameters, OnStateTransitionFinished, true);
		}
		else
		{
			// Set before the request, so a finish callback arriving during PrepareStateTransition
			// still leaves isFinished.
			state = State.isRunning;

			((ABC_GameMode)Singleton<GameManager>.Instance.GameMode).PrepareStateTransition( stateAction, stateType, OnStateTransitionFinished, null, true, parameters );

		}
	}
	
	public void OnStateTransitionFinished()
	{
		state = State.isFinished;
	}
	
	// Check if the param is already Loaded
	public virtual bool IsAlreadyLoaded()
	{
		return false;
	}
}
