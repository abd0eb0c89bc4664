/*
 * Blends the camera keys that the tracked target currently stands in into one camera pose each
 * frame. CameraKey triggers call AddCameraKey and RemoveCameraKey, while ChangeTag and ChangeActor
 * rebuild both active lists through Reevaluate from the arrays cached in Awake. Update weights
 * each active key by the target's distance, averages position, rotation and field of view, and
 * adds the active modifiers. It then applies a timed transition when the key set changed, plus
 * optional per-frame speed limits. Start must find a target camera or the object disables itself;
 * an audio listener under the main camera is moved as a sound pole between camera and target.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraKeyManager : MonoBehaviour
{
	
	private static CameraKeyManager _instance;
	/// <summary>
	/// Found lazily on first access and cached; stays null while no manager exists in the scene.
	/// </summary>
	static public CameraKeyManager instance
	{
		get
		{ 
	  		if (_instance == null)
	    	{
                CameraKeyManager instance = FindObjectOfType<CameraKeyManager>();
                if(instance!=null)_instance = instance;
            }
        
	    		
		  	return _instance;
		}
	}

	
	public static Camera targetCamera;
	
	public List<CameraKey> activeCamKeys;
	private List<CameraKeyModifier> activeModifiers;

	public float[] camWeights;
	public Camera interpolatedCamera;
	public bool allowDampening = false;
	public float maximumTranslationSpeed;
	public float maximumRotationSpeed;
	public float maximumFocalSpeed;
	
	
	public static GameObject trackedTarget = null;
	private Transform targetTransform;
    
    public bool networkEnabled = true;
    public float areaTransitionTime = 0.3f;
    private string trackedObjectName = "Player";
    private Transform poleTransform;

	public string activeTag;
	
	private int lastCamCount;
	private float lerpValue;
	private bool isLerping;
	private Vector3 lastCamPos;
	private Quaternion lastCamRot;
	private float lastFOV;
	
	private CameraKey[] allCams;
	private CameraKeyModifier[] allModifiers;

	/// <summary>
	/// Creates both lists at construction, so they are never null when the other methods run.
	/// </summary>
	private CameraKeyManager()
	{
		activeCamKeys = new List<CameraKey>();
		activeModifiers = new List<CameraKeyModifier>();
		lastCamCount = 0;
		lerpValue = 0f;
		isLerping = false;		
	}

	
	/// <summary>
	/// Caches every key and modifier present at this point, and Reevaluate only searches these
	/// arrays. The tracked name defaults to the AC default player when the AC settings manager is
	/// set.
	/// </summary>
	void Awake()
	{
        allCams = FindObjectsOfType<CameraKey>();
        allModifiers = FindObjectsOfType<CameraKeyModifier>();

        AC.SettingsManager accSM = AC.AdvGame.GetReferences().settingsManager;
        if (accSM)
        {
            trackedObjectName = accSM.GetDefaultPlayer().name;
        }
    }
	
	private bool tpCamera = false;
	
	/// <summary>
	/// Stores the current pose so a later transition starts from where the camera was left.
	/// </summary>
	void OnDisable()
	{
		if( camTransform != null )
		{
			lastCamPos = camTransform.position;
			lastCamRot = camTransform.rotation;
			lastFOV = targetCamera.fieldOfView;
		}
	}

	/// <summary>
	/// An already set trackedTarget is kept even when an object with the tracked name exists. An
	/// error is logged only when no target is known at all.
	/// </summary>
	void GetTargetTransform() {
		GameObject player = GameObject.Find(trackedObjectName);
		if (player!=null && trackedTarget == null)	// only set when no target is set yet
			trackedTarget = player;
		
		if (trackedTarget == null)
        {
            Debug.LogError("Could not find GameObject " + trackedObjectName);
        }
        else
        {
            targetTransform = trackedTarget.transform;
        }
	}
	
	// Use this for initialization
	void Start ()
	{
		// The sound pole is the audio listener under the AC main camera. Without one, Update and
		// Pause skip pole positioning.
		AC.MainCamera camera = AC.KickStarter.mainCamera;
		AudioListener audioSender = camera.GetComponentInChildren<AudioListener>();
		if(audioSender != null)
		{
				poleTransform = audioSender.transform;
		}
        else
        {
            Galnovo.Log.Warning("Audio Listener not found in MainCamera children, Sound Pole disabled");
        }
		GetTargetTransform();
		
		// interpolatedCamera takes priority, and an object named GameCamera is the fallback.
		// Without either, camTransform stays null and the manager deactivates itself.
		targetCamera = interpolatedCamera;
		//Check if the interpolated camera is null
        if (targetCamera == null)
        {
            GameObject camObj = GameObject.Find("GameCamera");
            if (camObj != null)
                targetCamera = camObj.GetComponent<Camera>();
        }
		if(targetCamera != null)
		{
			camTransform = targetCamera.transform;
		}
		else
		{
			Debug.LogError("There is no camera suitable for Camera Keys network, Camera Network disabled");
			gameObject.SetActive(false);
		}
	}
	
	[HideInInspector]
	public Transform camTransform;

    public void Clear()
    {
        activeCameras.Clear();
        activeModifiers.Clear();
    }

	// Update is called once per frame
	void Update ()
	{
		// Nothing moves unless there is at least one active key, a target, a camera and an enabled
		// network.
		int camCount = activeCamKeys.Count;

        if (camCount < 1 || trackedTarget == null || targetCamera == null || !networkEnabled || camTransform == null)
        {
            return;
        }
		int i;
		int mainCamIndex = -1;
		float totalWeight = 0f;
		
		CameraKey curCam;
		camWeights = new float[camCount];
		
		Vector3 destPos;
		Quaternion destRot;
		float cumulFOV;

        float minWeight = 3000f;
			
		//Get all the weights
		targetTransform = trackedTarget.transform;
		 
		Vector3 playerPos = targetTransform.position;
		for(i=0; i< camCount; i++)
		{
		    curCam = activeCamKeys[i];
			
			minWeight = Mathf.Min(curCam.GetCameraRotation().eulerAngles.y,minWeight);
			
			// Full weight applies inside totalInfluenceRadius. Beyond it the weight falls linearly
			// toward zero at influenceRadius, clamped to at least 0.001 before it is scaled by the
			// key's weight. Example: total 0.5, influence 1.5 and distance 1.0 give 1 - 0.5/1.0 =
			// 0.5.
			float dist = Vector3.Distance(targetTransform.position, activeCamKeys[i].transform.position);
			
			//If the player is within the total influence radius, the camera weight is maximum
			if(dist <= curCam.totalInfluenceRadius)
			{
				camWeights[i] = 1f * curCam.weight;
			}
			else
			{
				camWeights[i] = 1-((dist - curCam.totalInfluenceRadius)/(curCam.influenceRadius-curCam.totalInfluenceRadius));
				camWeights[i] = Mathf.Clamp(camWeights[i], 0.001f, 1f)*curCam.weight;
			}
			
			if(mainCamIndex == -1 || camWeights[mainCamIndex] < camWeights[i])
			{
				mainCamIndex = i;
			}
			totalWeight += camWeights[i];
		}
		
		//Detect the number of camera changed the whole area.
		//Start the lerping when there is such a change
		if(lastCamCount != camCount)
		{
			// A change in key count starts a transition from the current pose, except when the
			// previous count was zero, where no transition is started.
			if(lastCamCount != 0)
			{
				isLerping = true;
				lerpValue = 0;
				lastCamPos = camTransform.position;
				lastCamRot = camTransform.rotation;
				lastFOV = targetCamera.fieldOfView;
			}

		}
		lastCamCount = camCount;
		
		//Compute the destination point using the weight

		destPos = Vector3.zero;
		destRot = Quaternion.identity;
		cumulFOV = 0;

		destRot = Quaternion.identity;
        // Rotation is blended incrementally: each further key is lerped in with its weight divided
        // by the running total, which gives every key its share. Example: three equal weights give
        // t = 1/2 for the second key and 1/3 for the third. The seed is the key with the lowest
        // cameraIndex, because the list is kept sorted.
        Quaternion calculatedQuaternion = activeCameras[0].GetCameraRotation();
        float cumulWeights = camWeights[0];
        for (i = 0; i < camCount; i++)
		{
			curCam = activeCamKeys[i];
			float weight = (camWeights[i]) / totalWeight;
            Vector3 camPos = new Vector3();
            // Lerp from zero scales the key position by its normalized weight, so the sum is the
            // weighted average position.
            camPos = Vector3.Lerp(Vector3.zero, curCam.GetCameraPosition(), weight);
            destPos += camPos;
			cumulFOV += curCam.GetCameraFOV() * weight;
			if(i > 0)
			{
                 cumulWeights += camWeights[i];
                calculatedQuaternion = Quaternion.Lerp(calculatedQuaternion, curCam.GetCameraRotation(), camWeights[i] / cumulWeights);
			}			
		}
        destRot = calculatedQuaternion;

        //This code applies the camera modifiers
        for (i = 0; i < activeModifiers.Count; i++)
        {
            CameraKeyModifier cur = activeModifiers[i];
            // Modifiers use the same linear falloff, clamped to 0..1. They add their offsets to
            // position, Euler rotation and FOV on top of the blend.
            float dist = Vector3.Distance(playerPos, cur.transform.position);
            float weight = 1f;
            if (dist > cur.totalInfluenceRadius)
            {
                weight = 1f - ((dist - cur.totalInfluenceRadius) / (cur.influenceRadius - cur.totalInfluenceRadius));

            }

            //clamp to 0..1
            weight = Mathf.Clamp01(weight);

            destPos += cur.GetPositionAlteration() * weight;
            destRot.eulerAngles += cur.GetRotationAlteration() * weight;
            cumulFOV += cur.GetCameraFOV() * weight;
        }
        //Interpolate with the previous key if necessary
        if (isLerping)
		{
			// The transition advances by frame time until areaTransitionTime, blending from the
			// stored last pose to the new destination. On the frame after it completes, isLerping
			// clears and direct assignment resumes.
			if(lerpValue < areaTransitionTime)
			{
				//lerp from cally-age to cally-age (sorry)
				float deltaTime = Time.deltaTime;
				lerpValue = Mathf.Min(lerpValue+deltaTime,areaTransitionTime);
				camTransform.position = Vector3.Slerp(lastCamPos,destPos,lerpValue/areaTransitionTime);
				camTransform.rotation = Quaternion.Slerp(lastCamRot,destRot,lerpValue/areaTransitionTime);
				targetCamera.fieldOfView = Mathf.Lerp(lastFOV, cumulFOV, lerpValue/areaTransitionTime);
				
			}
			else
			{
				isLerping = false;
			}
		}
				
		//If dampening is enabled (Ignored when switching between two camera keys at the same time).
		if(allowDampening && ! tpCamera)
		{
            //Interpolate the camera parameters based on wmax values
			destPos = DampenTranslation(destPos);
			destRot = DampenRotation(destRot);
			cumulFOV = DampenFOV(cumulFOV);
		}
		else
		{
			// The flag set by ChangeActor suppresses damping for one frame, and it is cleared
			// here.
			tpCamera = false;
		}

        // While a transition runs it writes the transform itself, so the destination is applied
        // only when not lerping.
        if (isLerping == false)
        {
            camTransform.position = destPos;
            camTransform.rotation = destRot;
            targetCamera.fieldOfView = cumulFOV;
        }

        // Places the sound pole between camera and target by the weighted pole weight: 0 keeps it
        // at the camera and 1 puts it at the target.
        if (poleTransform != null)
            poleTransform.position = Vector3.Lerp(camTransform.position, targetTransform.position, GetPoleWeight(totalWeight));
	}
	
	/// <summary>
	/// Limits movement per frame to maximumTranslationSpeed times deltaTime by moving only that
	/// fraction of the way. Example: speed 2, deltaTime 0.5 and distance 4 give mod 0.25, so the
	/// camera moves 1 unit. DampenRotation and DampenFOV apply the same rule to degrees and to
	/// field of view.
	/// </summary>
	private Vector3 DampenTranslation(Vector3 pos)
	{
		
		float speed = maximumTranslationSpeed * Time.deltaTime;
		float distance = (pos-camTransform.position).magnitude;
		if(distance > speed)
		{
			float mod = speed/distance;
			pos = Vector3.Lerp(camTransform.position,pos,mod);
		}
		return pos;	
	}
	
	private Quaternion DampenRotation(Quaternion rot)
	{
		
		float speed = maximumRotationSpeed * Time.deltaTime;
		float distance = Quaternion.Angle(camTransform.rotation, rot);
		if(distance > speed)
		{
			float mod = speed/distance;
			rot = Quaternion.Lerp(camTransform.rotation,rot,mod);
		}
		return rot;	
	}
	
	private float DampenFOV(float fov)
	{
		
		float speed = maximumFocalSpeed * Time.deltaTime;
		float distance = Mathf.Abs(fov - targetCamera.fieldOfView);
		if(distance > speed)
		{
			float mod = speed/distance;
			fov = Mathf.Lerp(targetCamera.fieldOfView, fov, mod);
		}
		return fov;	
	}
	
	
	/// <summary>
	/// Keys without a tag are always accepted, and a tagged key is rejected only when a non-empty
	/// activeTag differs from it. Duplicates are ignored, and the list stays sorted by cameraIndex.
	/// </summary>
	public void AddCameraKey(CameraKey cam)
	{
		// Name Filtering
		if (!string.IsNullOrEmpty(activeTag))
		{
			if (!string.IsNullOrEmpty(cam.cameraTag))
			{
				if (cam.cameraTag != activeTag)
					return;
			}
		}
		if(!activeCamKeys.Contains(cam))
		{
			activeCamKeys.Add(cam);
			SortCamera();		
		}
	}

	public void RemoveCameraKey(CameraKey cam)
	{
		if(activeCamKeys.Contains(cam))
			activeCamKeys.Remove(cam);
	}
	
	public void AddCameraModifier(CameraKeyModifier modifier)
	{
		// Name Filtering
		if (!string.IsNullOrEmpty(activeTag))
		{
			if (!string.IsNullOrEmpty(modifier.cameraTag))
			{
				if (modifier.cameraTag != activeTag)
					return;
			}
		}
		if(activeModifiers.Contains(modifier))
			return;
		
		activeModifiers.Add(modifier);
	}
	
	public void RemoveCameraModifier(CameraKeyModifier modifier)
	{
		if(activeModifiers.Contains(modifier))
			activeModifiers.Remove(modifier);
	}

	/// <summary>
	/// Setting the same tag does nothing; a new tag rebuilds both active lists at once.
	/// </summary>
	public void ChangeTag(string newTag)
	{
		if (newTag == activeTag)
			return;
		
		activeTag = newTag;
		Reevaluate();
	}

	/// <summary>
	/// With tpCam false, a transition starts from the pose last stored in lastCamPos and
	/// lastCamRot. With tpCam true, the new pose is applied directly and damping is skipped for the
	/// next frame.
	/// </summary>
	public void ChangeActor(GameObject newActor, bool tpCam = false)
	{
		isLerping = !tpCam;
		lerpValue = 0f;
		camWeights = null;
		trackedObjectName = newActor.name;
		trackedTarget = newActor;
		targetTransform = newActor.transform;
		tpCamera = tpCam;
		Reevaluate();
	}
	
	/// <summary>
	/// Unlike AddCameraKey, this accepts a tagged key or modifier only when its tag equals
	/// activeTag, so tagged entries drop out while activeTag is empty. Membership requires a
	/// distance within influenceRadius. Setting lastCamCount to the new count keeps Update from
	/// starting a second transition.
	/// </summary>
	private void Reevaluate()
	{
		if(targetTransform == null)
			GetTargetTransform();
		activeCamKeys.Clear();
		
		//Update cam keys
		for(int i = 0; i < allCams.Length; i++)
		{
			CameraKey currentCam = allCams[i];
			
			float dist = Vector3.Distance(targetTransform.position,currentCam.transform.position);
			
			//name filtering
			if (!string.IsNullOrEmpty(currentCam.cameraTag))
			{
				if (currentCam.cameraTag != activeTag)
					continue;
			}
			
			if(dist <=  currentCam.influenceRadius)
			{
				activeCamKeys.Add(currentCam);
			}

		}	
		
		SortCamera();
		
		//Update modifiers
		activeModifiers.Clear();
				
		for(int i = 0; i < allModifiers.Length; i++)
		{
		    CameraKeyModifier currentModifier = allModifiers[i];
			float dist = Vector3.Distance(targetTransform.position,currentModifier.transform.position);
			
			//name filtering
			if (!string.IsNullOrEmpty(currentModifier.cameraTag))
			{
				if (currentModifier.cameraTag != activeTag)
					continue;
			}
			
			if(dist <=  currentModifier.influenceRadius)
			{
				activeModifiers.Add(currentModifier);
			}
		}	
		camWeights = new float[activeCamKeys.Count];
		lastCamCount = activeCamKeys.Count;
	}

    public List<CameraKey> activeCameras
    {
        get
        {
            return activeCamKeys;
        }
    }

    /// <summary>
    /// Stops Update from moving the camera and puts the sound pole back at its parent's origin.
    /// </summary>
    public void Pause()
    {
        networkEnabled = false;
        if (poleTransform != null)
            poleTransform.localPosition = Vector3.zero;
    }

    public void Resume()
    {
        networkEnabled = true;
    }

	// Sort the active camera keys by camera index
	private void SortCamera()
	{
		// Orders keys by cameraIndex so the rotation blend always starts from the same key.
		activeCamKeys.Sort((CameraKey a, CameraKey b)=>
		                   {
			                  return a.cameraIndex.CompareTo(b.cameraIndex);
		                   });
	}
	
	/// <summary>
	/// Weighted average of each key's poleWeight using this frame's camWeights, which Update
	/// rebuilds before calling, so the lengths match.
	/// </summary>
	private float GetPoleWeight(float totalWeight)
	{
		int i;
		float totalPoleWeight = 0f;
		for(i = 0; i < activeCameras.Count; i++)
		{
			CameraKey curkey = activeCameras[i];
			totalPoleWeight+= camWeights[i] * curkey.poleWeight;
		}
		return (totalPoleWeight / totalWeight);
	}
}
