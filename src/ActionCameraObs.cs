/*
 * Declares an empty subclass of ActionCamera that adds no members or behaviour.
 */
using UnityEngine;
using AC;

public class ActionCameraObs : ActionCamera
{
	
}
