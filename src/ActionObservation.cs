/*
 * Generic base action for starting an observation with state type T. AssignValues resolves the
 * ObservationController from a parameter or a constant ID, and Run switches the game mode to T
 * with that controller, finishing in one call. Subclasses reach the running state through
 * CurrentState, which is null when the current state is not a T.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

/**
 * Parent observation class action. Use this in child observation action classes.
 * Cleans a bit when you starts an observation
 **/
[System.Serializable]
public class ActionObservation<T> : Action where T : ObservationState
{
    public int constantID;
    public int parameterID = -1;
    public ObservationController linkedController;

    protected string observationLabel;

    public ActionObservation()
    {
        this.title = "Gameplay: Start Observation";
        this.isDisplayed = false;
        this.observationLabel = "Observation";
    }

    override public void AssignValues(List<ActionParameter> parameters)
    {
        linkedController = AssignFile<ObservationController>(parameters, parameterID, constantID, linkedController);
    }

    protected T CurrentState
    {
        get { return (Galnovo.GameManager.Instance.GameMode.CurrentState as T); }
    }

    override public float Run()
    {
        Galnovo.GameManager.Instance.GameMode.ChangeState<T>(linkedController);
        
        return 0f;
    }
}
