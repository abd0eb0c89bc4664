/*
 * Adds a two-pass camera step, with isRunning telling which pass is due. The first Run adds an
 * AroundRotator to the main camera and configures it with lookAtTarget, camera_obj as destination,
 * transitionTime and start and end field of view. It puts the camera in free-cam mode and returns
 * a wait just over transitionTime. The next Run makes camera_obj the game camera and snaps to it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using AC;

[Serializable]
public class ActionRotateCameraAround : AC.Action
{	
	public int camera_ID;
	public int camera_constant = 0;
	public _Camera camera_obj;
	public float transitionTime;
	public Transform lookAtTarget;
	public int lookAt_ID;
	public int lookAt_constant = 0;

	public ActionRotateCameraAround()
	{
		this.isDisplayed = true;
		title = "Camera: Rotate around to";
		isRunning = false;
	}
	
	public override float Run()
	{
		float l_fReturn = 0f;
		
		if ( !isRunning )
		{
			isRunning = true;
			AroundRotator l_pAroundRotator = KickStarter.mainCamera.gameObject.AddComponent<AroundRotator>();

			l_pAroundRotator.lookAt = lookAtTarget;
			l_pAroundRotator.destinationTarget = camera_obj.transform;
			l_pAroundRotator.interpolationTime = transitionTime;
			l_pAroundRotator.startFOV = KickStarter.mainCamera.GetComponent<Camera>().fieldOfView;
			l_pAroundRotator.endFOV = camera_obj._camera.fieldOfView;
			l_pAroundRotator.destroyAtEnd = true;

			// We want the current camera follow the AroundRotator
			KickStarter.mainCamera.bFreeCam = true;
			
			l_pAroundRotator.StartRotation();
			
			// The extra 0.1 s lets the second pass come after the rotator's interpolation time.
			// For transitionTime 2 the step waits 2.1 s.
			l_fReturn = transitionTime + 0.1f;
		}
		else
		{ 
			// Free-cam is switched off before the game camera is set, which undoes the flag raised
			// in the first pass.
			KickStarter.mainCamera.bFreeCam = false;
			// We want to switch back to game camera
			KickStarter.mainCamera.SetGameCamera( camera_obj );
			// We want the camera to snap Attached
			KickStarter.mainCamera.SnapToAttached();
			// Resetting isRunning lets the same action start again from the first pass.
			isRunning = false;
		}

		return l_fReturn;
	}
	
	void OnFocus()
	{
	}

	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		base.AssignValues(parameters);
		// Both targets can come from action-list parameters or constant IDs, which replace the
		// serialized references.
		camera_obj = this.AssignFile<AC._Camera>(parameters, camera_ID, camera_constant, camera_obj);
		lookAtTarget = this.AssignFile(parameters, lookAt_ID, lookAt_constant, lookAtTarget);
	}
}
