/*
 * A check action that is true when the Puzzle step whose InternalId is stepReferenceId is
 * currently in stateToCompare. AssignValues resolves the puzzle from a parameter or a constant ID
 * before CheckCondition scans its Steps.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

[System.Serializable]
public class ActionCheckPuzzleStep : ActionCheck
{
    public int constantID = 0;
    public Puzzle puzzleReference;
    public PuzzleStep.State stateToCompare;

    [HideInInspector]
    public int stepReferenceId = -1;

    public int parameterID = -1;

    public ActionCheckPuzzleStep()
    {
        this.isDisplayed = true;
        this.title = "Gameplay: Check puzzle state";
    }

    override public bool CheckCondition()
    {
        // A missing puzzle, a step ID of -1, or a step ID that no step carries all give false.
        if (puzzleReference != null && stepReferenceId != -1)
        {
            for (int i = 0; i < puzzleReference.Steps.Count; ++i)
            {
                if (puzzleReference.Steps[i].InternalId == stepReferenceId && puzzleReference.Steps[i].StepState == stateToCompare)
                {
                    return true;
                }
            }
        }

        return false;
    }

    override public void AssignValues(List<ActionParameter> parameters)
    {
        puzzleReference = AssignFile<Puzzle>(parameters, parameterID, constantID, puzzleReference);
    }
}
