/*
 * Registers the "Begin Puzzle" step, whose work all comes from ActionObservation for PuzzleState.
 */
using UnityEngine;

using Galnovo;

public class ActionPuzzle : ActionObservation<PuzzleState> {
	
	public ActionPuzzle()
	{
		this.isDisplayed = true;
		title = "Gameplay: Begin Puzzle";
	}

	public override float Run()
	{
		base.Run();

		return 0f;
	}
}
