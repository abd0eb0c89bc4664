/*
 * An action that sets the state of a single step inside a Puzzle. AssignValues resolves the puzzle
 * from an action-list parameter or a constant ID. Run then scans the puzzle's Steps for the one
 * whose InternalId equals stepReferenceId, gives it newState and finishes in one call.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;




[System.Serializable]
public class ActionChangeStatePuzzleStep : Action
{
    public int constantID = 0;
    public Puzzle puzzleReference;
    public PuzzleStep.State newState;

    /// <summary>
    /// Hidden from the inspector; -1 means no step is chosen, and Run then changes nothing.
    /// </summary>
    [HideInInspector]
    public int stepReferenceId = -1;

    public int parameterID = -1;

    public ActionChangeStatePuzzleStep()
    {
        this.isDisplayed = true;
        this.title = "Gameplay: Change puzzle step state";
    }


    override public void AssignValues(List<ActionParameter> parameters)
    {    
        puzzleReference = AssignFile<Puzzle>(parameters, parameterID, constantID, puzzleReference);
    }

    override public float Run()
    {
        base.Run();

        if (!isRunning)
        {
            if (puzzleReference != null && stepReferenceId != -1)
            {
                for (int i=0; i<puzzleReference.Steps.Count; ++i)
                {
                    if (puzzleReference.Steps[i].InternalId == stepReferenceId)
                    {
                        puzzleReference.Steps[i].StepState = newState;
                        // Only the first step with a matching InternalId is changed.
                        break;
                    }
                }
                
            }
        }

        return 0f;
    }
}
