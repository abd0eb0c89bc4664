/*
 * Represents one step of a Puzzle, serialized together with its parent. It takes an id from the
 * parent on creation and reports state changes to the parent. On Resolve it either starts its
 * action list asset or, when there is none, tells the parent at once that the step is valid.
 */
using UnityEngine;
using System;

[Serializable]
public class PuzzleStep
{
    public enum State
    {
        Failed = 0,
        Success = 1
    };
	
	public string Id;			// descriptive id: you shouldn't reference a step by id
	[SerializeField] private int internalId;		// unique id (automatically filled)
    [SerializeField] private State stepState;
	public bool Free;          // Should we respect the order for this step?
    public AC.ActionListAsset ActionList;
	[HideInInspector] [SerializeField] private Puzzle parent = null;
	[SerializeField] private bool isRunning = false;

	//=============================================

	public PuzzleStep (Puzzle _parent)
	{
		parent = _parent;
		if (parent)
		{
			internalId = parent.FindUniqueStepId ();
		}
	}


	public void RemoveStepId ()
	{
		if (parent)
		{
			parent.RemoveStepId (internalId);
		}
	}


    public State StepState
    {
        get
        {
			return stepState;
		}
		set
		{
			// Assigning the current state again does not notify the parent.
			if (value != stepState)
			{
				stepState = value;
				if (parent)
				{
					parent.StepChanged (this);
				}
			}
        }
    }


    public Puzzle Parent
    {
        get
        {
			return parent;
		}
    }


	public int InternalId
	{
		get
		{
			return internalId;
		}
	}
	

	public void Resolve ()
	{
		// A list that is already running is not started again; isRunning stays set until Stop is
		// called.
		if (ActionList && !ActionList.IsRunning ())
		{
			AC.AdvGame.RunActionListAsset (ActionList);
			isRunning = true;
		}
		else if (ActionList == null && parent)
		{
            parent.ValidStep();
		}
	}


	public bool IsRunning ()
	{
		return isRunning;
	}


	public void Stop ()
	{
		isRunning = false;
	}
}
