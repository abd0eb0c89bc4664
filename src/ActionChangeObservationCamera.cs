///-------------------------------------------------------------------------------------------------
// file:	Assets\Scripts\ActionChangeObservationCamera.cs
//
// summary:	Action change observation camera class

using UnityEngine;
using AC;

/**
 * Change the constraints recorded for the camera in the current instance of observation
 **/
[System.Serializable]
public class ActionChangeObservationCamera : Action
{
    /// <summary>
    /// Constraints handed to the running observation state; a null value is logged as an error and
    /// ignored.
    /// </summary>
    public ObservationCameraParameter newCameraParams;


    public ActionChangeObservationCamera()
    {
        this.isDisplayed = true;
        title = "Camera: Observation Parameters";
    }


    override public float Run()
    {
        base.Run();

        // The cast gives null whenever the current game state is not an ObservationState, so
        // outside observation the action only logs an error. Either way Run returns 0 and finishes
        // in a single call.
        var gamestate = Galnovo.GameManager.Instance.GameMode.CurrentState as ObservationState;
        if (gamestate == null)
        {
            Galnovo.Log.Error("Not in observation state, cannot terminate");
        }
        else
        {
            if (newCameraParams == null)
            {
                Galnovo.Log.Error("No Camera set!");
            }
            else
            {
                gamestate.SetCameraConstraint(newCameraParams);
            }
        }

        return 0f;
    }
}
