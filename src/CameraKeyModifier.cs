using UnityEngine;

public class CameraKeyModifier : MonoBehaviour {

	public string cameraTag;			//tag for camera key (should be the same as room tag)
	public float influenceRadius = 1;	//distance in which the camera feels the modifier
	public float totalInfluenceRadius = 0.5f;//distance in which the modifier is applied to the camera at 100%
	public float weight = 1;			//when multiple modifiers are stacked on each other, each modifier has a weight, use this to influence which modifier influences the most
	public bool inverseRotationComputation;	//when dealing with alterations in angles that go from about 360 to 0, using this inverse will change the way they are interpolated to each other to avoid going full circle
    public bool inverseRotX;
    public bool inverseRotZ;

	[HideInInspector] public Vector3 positionAlteration;
	[HideInInspector] public Vector3 rotationAlteration;
	[HideInInspector] public float cameraFOVDelta;

	// Use this for initialization
	void Start () {
	
	}

    //Get the camera component in child and set the alteration variables with that camera's local TRS
    //Destroy the camera gameobject (keep the script!)
    //add a sphere trigger collider component to the parent
    void Awake()
    {
        Camera cam = gameObject.GetComponentInChildren<Camera>();
        positionAlteration = cam.transform.localPosition;
        rotationAlteration = cam.transform.localRotation.eulerAngles;
        cameraFOVDelta = cam.fieldOfView - 60f;
        if (Application.isPlaying)
        {
            Destroy(gameObject.GetComponentInChildren<Camera>().gameObject);
            SphereCollider coliderTrigger = gameObject.AddComponent<SphereCollider>();
            coliderTrigger.radius = influenceRadius;
            coliderTrigger.isTrigger = true;
        }
    }
	
	//return the position alteration
	public Vector3 GetPositionAlteration ()
	{
		Vector3 alteration = positionAlteration;

		return alteration;
	}
	
	//return the rotation alteration
	public Vector3 GetRotationAlteration ()
	{
		Vector3 alteration = rotationAlteration;
		if (inverseRotationComputation)
		{
			alteration.y -=360;
		}
        if (inverseRotX)
        {
            alteration.x -= 360;
        }
        if (inverseRotZ)
        {
            alteration.z -= 360;
        }
		return alteration;
	}
	
	//return the camera alteration
	public float GetCameraFOV ()
	{
		return cameraFOVDelta;
	}
	
	//if our object comes into the trigger collider, check from our manager which camera will be influenced by this object
    void OnTriggerEnter(Collider other) 
	{
		if (CameraKeyManager.trackedTarget == other.gameObject)
		{
			CameraKeyManager.instance.AddCameraModifier(this);
		}
    }
	
	
	//if our object goes out of the trigger collider, check from our manager which camera will not be influenced anymore
    void OnTriggerExit(Collider other) 
	{
		if (CameraKeyManager.trackedTarget == other.gameObject)
		{
 			CameraKeyManager.instance.RemoveCameraModifier(this);
		}
    }
}
