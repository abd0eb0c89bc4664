using UnityEngine;

public class CameraKey : MonoBehaviour {

	
	public float influenceRadius = 1f;		// The range in which this camera exerts influence
	public float totalInfluenceRadius = 0.5f;	// The range in which this camera exerts full influence (aka it is active by default in this range).
	public float weight = 1f;				// Main weight (ignored if negative)
	private float cameraFOV = 60f;
	public static float maxWeight = 1f;		// maxiumum weight of all cameras
	public static float minWeight = 1f;		// minimum weight of all cameras
    public float poleWeight;
	public int cameraIndex = -1;		// camera Priority
	public static bool displayAllCams = false;	// display a normal camera component on each Camera Key (Debug purposes)
	public string cameraTag;
	
	private Vector3 cameraPosition;
	private Quaternion cameraRotation;


	//Compute and store the min and max weight of all the cameras
	// Use for debug camera preview only.
	public static void ComputeMinMaxWeight()
	{
		CameraKey[] allCams = Object.FindObjectsOfType<CameraKey>();
        if (allCams == null || allCams.Length == 0) {
            return;
        }
		int i = 0;
		float min = allCams[0].weight;
		float max = allCams[0].weight;
		
		for(i=1; i<allCams.Length; i++)
		{
			max = Mathf.Max(max, allCams[i].weight);
			min = Mathf.Min(min, allCams[i].weight);
		}
		
		maxWeight = max;
		minWeight = min;
	}
	
	void Awake () {
		//Compute the camera index if not binded by hand in the inspector.
		if(cameraIndex == -1)
			SetCameraIndex();
		
		Camera ownCamera = gameObject.GetComponentInChildren<Camera>();
		
		//We only consider position and rotation to be sure not to be affected by the camera configuration
		cameraPosition = ownCamera.transform.position;
		cameraRotation = ownCamera.transform.rotation;
		cameraFOV = ownCamera.fieldOfView;
		
		if(Application.isPlaying)
		{
			//Destroy the child camera object
			Destroy (gameObject.GetComponentInChildren<Camera>().gameObject);
			
			//SetUpCollider
			SphereCollider col = gameObject.AddComponent<SphereCollider>();
		
			col.radius = influenceRadius;
			col.isTrigger = true;
		}
	}

    void SetCameraIndex()
    {
        CameraKey[] allCams = Object.FindObjectsOfType<CameraKey>();
        if (allCams == null)
        {
            cameraIndex = 0;
        }
        else
        {
            int maxIndex = -1;
            for (int i = 0; i < allCams.Length; i++)
            {
                if (allCams[i] != this)
                    maxIndex = Mathf.Max(maxIndex, allCams[i].cameraIndex);
            }
            cameraIndex = maxIndex + 1;
        }
    }
	
	void Start () {


		SphereCollider col = GetComponent<SphereCollider>();
		if (col != null)
		{
			GetComponent<SphereCollider>().radius = influenceRadius;	
			GetComponent<SphereCollider>().isTrigger = true;
        }

    }

    void OnDestroy()
    {
        //Update index of other cams...
        CameraKey[] allCams = Object.FindObjectsOfType<CameraKey>();

        for (int i = 0; i < allCams.Length; i++)
        {
            if (allCams[i].cameraIndex > cameraIndex)
            {
                allCams[i].cameraIndex--;

            }
        }
    }
	
	
	
	void OnTriggerEnter(Collider other)
	{
		//Only consider the tracked target.
		if (CameraKeyManager.trackedTarget == other.gameObject)
			CameraKeyManager.instance.AddCameraKey(this);
	}

	void OnTriggerExit(Collider other)
	{
		if (CameraKeyManager.trackedTarget == other.gameObject)
			CameraKeyManager. instance.RemoveCameraKey(this);
	}
	
	public Vector3 GetCameraPosition()
	{
		return cameraPosition;
	}
	
	public Quaternion GetCameraRotation()
	{
		return cameraRotation;
	}

	public float GetCameraFOV()
	{
		return cameraFOV;
	}
	
}
