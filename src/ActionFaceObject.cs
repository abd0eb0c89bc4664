///-------------------------------------------------------------------------------------------------
// file:	Assets\Scripts\ActionFaceObject.cs
//
// summary:	Action face object class

using UnityEngine;
using System.Collections.Generic;
using AC;

/**
 * Rotates an object so it faces the camera.
 **/
[System.Serializable]
public class ActionFaceObject : Action
{
    public int constantID_cam;
    public int parameterID_cam = -1;
    public Transform transform_cam;

    public int constantID_model;
    public int parameterID_model = -1;
    public Transform transform_model;

    public int constantID_view;
    public int parameterID_view = -1;
    public Transform transform_view;

    /// <summary>
    /// Zero or less snaps the model at once; a positive value rotates it over that many seconds
    /// through Rotator.
    /// </summary>
    public float time;

    public ActionFaceObject()
    {
        this.isDisplayed = true;
        title = "Object: Face Camera";
        this.isRunning = false;
    }

    
    override public void AssignValues(List<ActionParameter> parameters)
    {
        base.AssignValues(parameters);
        transform_cam = AssignFile(parameters, parameterID_cam, constantID_cam, transform_cam);
        transform_model = AssignFile(parameters, parameterID_model, constantID_model, transform_model);
        transform_view = AssignFile(parameters, parameterID_view, constantID_view, transform_view);
    }

    /**
     * Rotates the model so it faces the direction of the camera.
     **/
    override public float Run()
    {
        base.Run();
        
        if (time <= 0.0f)
        {
            // delta turns the view's forward onto the reverse of the camera's forward, so the view
            // looks back at the camera: with a camera forward of (0,0,1), the view forward becomes
            // (0,0,-1). Applying delta to the model's rotation carries the whole model along.
            // deltaup then turns the already rotated view up onto the camera's up, which sets the
            // roll the first rotation leaves free.
            Quaternion delta = Quaternion.FromToRotation(transform_view.forward, transform_cam.forward * -1.0f);            
            Quaternion trans3D = delta * transform_model.rotation;

            Quaternion deltaup = Quaternion.FromToRotation(delta * transform_view.up, transform_cam.up);

            transform_model.rotation = deltaup * trans3D;
            return (0.0f);
        }
        else if (!isRunning)
        {
            isRunning = true;
            
            Quaternion delta = Quaternion.FromToRotation(transform_view.forward, transform_cam.forward * -1.0f);
            Quaternion trans3D = delta * transform_model.rotation;
            Quaternion deltaup = Quaternion.FromToRotation(delta * transform_view.up, transform_cam.up);

            // The target rotation is computed once. Run returns time, so it is called again when
            // the rotation should be done, and the else branch then clears isRunning.
            Rotator.RotateTo(transform_model.gameObject,  deltaup * trans3D, time);
            return time;
        }
        else
        {
            isRunning = false;
            return 0.0f;
        }      
    }
}
