using UnityEngine;

/*
 * Trackball settings of an observation camera: the target it turns around (or, with
 * useNormalTrackball, the object turned in front of it), the speed, and the angle ranges allowed
 * around Y (X range) and X (Y range), in degrees. A range of 360 or more turns freely.
 */
public class ObservationCameraParameter : MonoBehaviour
{
	public Transform targetTransform;
	public bool useNormalTrackball;
	public float rotationPower = 180f;
	[HideInInspector]
	public float yOffset;
	public float degreeStartX;
	public float degreeRangeX = 360f;
	public float degreeStartY = -45f;
	public float degreeRangeY = 90f;
}
