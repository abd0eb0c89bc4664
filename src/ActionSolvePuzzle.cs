/*
 * Adds a step that drives a puzzle hotspot to its solved position and waits until it arrives.
 * AssignValues resolves obToAffect, picks the PuzzleHotspot component that matches puzzleType, and
 * resets solveState. Run then moves from Disable to Run to Complete. The first call starts Resolve
 * with endValue and endNotch, and later calls poll CheckEnd until it reports the end.
 */
using System;
using System.Collections.Generic;

using AC;
using UnityEngine;

[Serializable]
public class ActionSolvePuzzle : AC.Action
{
	public enum SolveState
	{
		Disable,
		Run,
		Complete
	}
	
	public int parameterID = -1;
	public int constantID = 0;
	public float endValue = -1f;
	public float endNotch = -1f;
	public enum PuzzleType
	{
		Drag,
		DragAnimation,
		Slide
	}
	public PuzzleType puzzleType = PuzzleType.Drag;
	public GameObject obToAffect;
	public SolveState solveState = SolveState.Disable;
	private PuzzleHotspot animObject;

	public ActionSolvePuzzle()
	{
		this.isDisplayed = true;
		title = "Gameplay: Solve Puzzle";
	}
	
	public override void AssignValues( List<AC.ActionParameter> parameters )
	{
		obToAffect = this.AssignFile(parameters, parameterID, constantID, obToAffect);
		if ( obToAffect != null )
		{
			
			if (puzzleType == PuzzleType.Drag)
			{
				animObject = obToAffect.GetComponent<PuzzleHotspotDrag>();
			}
			else if (puzzleType == PuzzleType.DragAnimation)
			{
				animObject = obToAffect.GetComponent<PuzzleHotspotDragAnimation>();
			}
			else if (puzzleType == PuzzleType.Slide)
			{
				animObject = obToAffect.GetComponent<PuzzleHotspotSlideAnimation>();
			}
		}
		
		// Resetting to Disable here means each assignment of values starts a fresh solve.
		solveState = SolveState.Disable;
	}
	
	public override float Run()
	{
		// Wait returned right after Resolve is started, before the first CheckEnd poll.
		float result = 0.2f;
		base.Run();
		
		if ( animObject != null )
		{
			if ( solveState == SolveState.Disable )
			{
				// We have to solve the puzzle if it has not been done yet
				animObject.Resolve( endValue, endNotch );
				solveState = SolveState.Run;
				isRunning = true;
			}
			else if ( solveState == SolveState.Run )
			{ 
				// Check if the animation is running
				if ( animObject.CheckEnd( endValue, endNotch ) )
				{
					solveState = SolveState.Complete;
					isRunning = false;

					return 0f;
				}
				// While the puzzle is still moving the step returns 0f but leaves isRunning true,
				// so it is polled again.
				result = 0f;
			}
		}
		else
		{
			// Without a matching component the step clears isRunning and ends instead of waiting.
			isRunning = false;
			result = 0f;
		}

		return result;
	}
}
