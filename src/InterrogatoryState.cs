/*
 * Runs an interrogatory scene: it moves the main camera through a series of numbered "cuts" and
 * drives emotion text spawners and sounds. Init takes the controller from the user data and marks
 * the state ready. SetupChild then calls Prepare, which injects the starting conversation into the
 * settings' default action list, starts the interrogatory and runs that list. After that,
 * ApplyCuts schedules eased camera moves that Update advances each frame. Terminate calls
 * EndInterrogatory, which restores the camera pose captured at start and releases the cursor, the
 * sounds and the spawners.
 */
using UnityEngine;
using System;
using AC;
using Galnovo;

public class InterrogatoryState : ObservationState {

	private InterrogatoryController interrogatory;
	private InterrogatorySettings settings;

	private Conversation startingConversation;

	private Transform camTransform;
	/// <summary>
	/// Camera pose saved by StartInterrogatory and written back by EndInterrogatory.
	/// </summary>
	private Vector3 CamOriginPos;
	private Quaternion CamOriginRot;
	private float CamOriginFov;
	private _Camera cam;

	/// <summary>
	/// Gates Update, SetCameraAt, PlayEmotions and ApplyCuts; it is set only after a camera has
	/// been found.
	/// </summary>
	private bool isActive = false;
	private bool readyToActivate = false;

	/// <summary>
	/// While a lerp runs, this keeps the cut the move started from; it changes only when the lerp
	/// finishes.
	/// </summary>
	public int currentCut;
	
	// Lerp variables
	private int lerp_cutEnd;
	private float lerp_cutTime;
	/// <summary>
	/// Total seconds of the current move; it scales with the number of cuts crossed.
	/// </summary>
	private float lerp_length;
	
	private bool lerp_active;
	
	private float lerp_start, lerp_end; // 0.0 to 1.0 progression, independant of cut count
	
	bool lerp_forward;	// Accelerate/Decelerate lerp
	
	private blurText blurTextSc;
	
	private depthOfFieldHandler dofHandlerSc;
	private bool dofActivated;

	private InterrogatorySounds interrogatorySounds;

	public InterrogatoryController currentInterrogatory { get { return interrogatory; } }
	
	/// <summary>
	/// The first user-data element must exist; if it is not an InterrogatoryController, the `as`
	/// cast yields null and validation fails. The player is added to stayVisibleObjects even when
	/// base init has failed.
	/// </summary>
	protected override bool Init(params object[] a_userdata)
	{
		bool _isValid = base.Init(a_userdata);
		interrogatory = a_userdata[0] as InterrogatoryController;
		if (interrogatory != null)
		{
			if (interrogatory.HasObject(AC.KickStarter.player.gameObject) == false)
			{
				interrogatory.stayVisibleObjects.Add(AC.KickStarter.player.gameObject);
			}
		}
		if (_isValid)
		{
			_isValid = (interrogatory != null);
			if (_isValid)
			{
				startingConversation = interrogatory.conversation;
				readyToActivate = true;
			}
			// GameState.SetupHUD closes the main HUD for HideMainHUD, and NoDynamicCursor turns
			// off the context cursor.
			uiFlags = EABCUIStateFlags.HideMainHUD | EABCUIStateFlags.NoDynamicCursor;
		}
		return _isValid;
	}

	public override void Terminate(FSMState stateTo)
	{
		base.Terminate(stateTo);

		EndInterrogatory();
	}

	/// <summary>
	/// Clears the activation flags first, so a later SetupChild does not prepare the state twice.
	/// </summary>
	public void Prepare()
	{
		isActive = false;
		readyToActivate = false;
		camTransform = null;

		if (interrogatory == null)
		{
			Log.Error("Missing interrogatory, aborting");
			return;
		}

		// Must be assigned before GetAction, which reads settings.defaultActionList.
		settings = InterrogatorySettings.Get;
		if (settings == null)
		{
			Log.Error("Missing interrogatory settings, aborting");
			return;
		}

		// Find action conversation
		ActionConversation actionConversation = GetAction<ActionConversation>();
		if (actionConversation == null)
		{
			Log.Warning("Could not find action conversation in Action List, cannot start interrogatory");
		}
		else
		{
			// Replaces the conversation on the shared action list asset, so the list run below
			// opens the controller's conversation.
			actionConversation.conversation = startingConversation;
		}

		if (environment != null)
		{
			environment.transform.position = interrogatory.transform.position;
		}

		StartInterrogatory();
		
		AC.AdvGame.RunActionListAsset(settings.defaultActionList);
	}

	protected override void Update()
	{
		base.Update();
		// Nothing moves until StartInterrogatory has found a camera.
		if (!isActive) return;

		// If lerping, manually set camera parameters
		if (lerp_active) {
			lerp_cutTime += Time.deltaTime;
			// On overrun, snap exactly to the target cut so eased values never overshoot.
			if (lerp_cutTime > lerp_length) { // Lerp finished
				lerp_active = false;
				currentCut = lerp_cutEnd;
				SetCameraAt(lerp_cutEnd);
			}
			else {		// Lerp
				// The time fraction stays in 0..1 here, and CosLerp eases it before mapping
				// between lerp_start and lerp_end.
				float cosLerp = CosLerp(0, 1, lerp_cutTime / lerp_length);
				GlobalLerp(lerp_start + cosLerp * (lerp_end - lerp_start));
			}
		}
	}

	private T GetAction<T>() where T : AC.Action
	{
		// Returns the first action of type T in list order, or null.
		for (int i = 0; i < settings.defaultActionList.actions.Count; i++)
		{
			AC.Action action = settings.defaultActionList.actions[i];
			if (action is T)
			{
				return (action as T);
			}
		}
		return null;
	}

	public void StartInterrogatory()
	{
		if (CameraKeyManager.instance != null)
		{
			CameraKeyManager.instance.Pause();
		}

		cam = KickStarter.mainCamera.attachedCamera;

		// Returns with isActive false, but CameraKeyManager stays paused until EndInterrogatory
		// resumes it.
		if (cam == null)
		{
			Log.Error("Cannot start interrogatory, Camera component missing");
			return;
		}
		camTransform = cam.transform;
		CamOriginPos = camTransform.position;
		CamOriginRot = camTransform.rotation;
		CamOriginFov = cam._camera.fieldOfView;
		if (interrogatory.textSpawner == null)
		{
			Log.Info("No TextSpawner defined, cannot spawn emotions");
		}

		isActive = true;
		currentCut = interrogatory.startAtCut;
		SetCameraAt(currentCut);

		lerp_active = false;
		lerp_length = interrogatory.lerpLength;

		// Only with pad input is the cursor hidden and locked; EndInterrogatory undoes the same
		// pair.
		if (StateHandler.instance && PlayerInput.instance &&  StateHandler.PadInput)
		{
			StateHandler.instance.cursorIsOff = true;
			PlayerInput.instance.cursorIsLocked = true;
		}
	}

	/// <summary>
	/// Runs only when Init succeeded. The sounds prefab is optional, and a failed load leaves
	/// interrogatorySounds null.
	/// </summary>
	protected override void SetupChild ()
	{
		if ( readyToActivate )
		{
			Prepare();
			var soRes = LoadFreezeChecker.ResourcesLoad("MUS/Interro_MFX/InterrogatorySounds");
			GameObject so = soRes != null ? (GameObject)Instantiate( soRes ) : null;
			if(so != null)
			{
				interrogatorySounds = so.GetComponent<InterrogatorySounds>();
			}
		}
	}

	public void EndInterrogatory()
	{
		// Clearing interrogatory below makes repeat calls return here.
		if (interrogatory == null) return;

		if (CameraKeyManager.instance != null)
		{
			CameraKeyManager.instance.Resume();
		}

		for (int i = 0; interrogatory.listTextSpawners != null && i < interrogatory.listTextSpawners.Count; i++)
		{
			TextSpawner textSpawner = interrogatory.listTextSpawners[i];
			textSpawner.Stop(true);						// allow fade out (if available)
		}
		interrogatory = null;
		isActive = false;
		readyToActivate = false;

		// The camera is put back only if StartInterrogatory found one.
		if (cam != null)
		{
			cam.transform.position = CamOriginPos;
			cam.transform.rotation = CamOriginRot;

			cam._camera.fieldOfView = CamOriginFov;
		}

		if (StateHandler.instance && PlayerInput.instance && StateHandler.PadInput)
		{
			StateHandler.instance.cursorIsOff = false;
			PlayerInput.instance.cursorIsLocked = false;
		}

		if (interrogatorySounds != null)
			Destroy(interrogatorySounds.gameObject);
	}
	
	private void SetCameraAt(int cutIdx)
	{
		if (!isActive) return;

		// Maps a cut to 0..1. With totalCuts 5, cut 2 gives 0.5.
		float globalProgress = cutIdx / (interrogatory.totalCuts - 1f);
		// Uses the cut's own position, while GlobalLerp blends only between the first and last cut
		// positions.
		camTransform.position = interrogatory.GetCutPosition(cutIdx);
		camTransform.rotation = Quaternion.Slerp(interrogatory.startQuat, interrogatory.endQuat, globalProgress);
		cam._camera.fieldOfView = Mathf.Lerp(interrogatory.startFOV, interrogatory.endFOV, globalProgress);
		
		currentCut = cutIdx;
	}

	private void BindPreparationList(int idx, ActionList actionList)
	{
		if (interrogatory == null) return;

		// Inserts into the settings asset's list itself, so the list is changed for later runs as
		// well.
		ActionRunActionList actionRunActionList = ScriptableObject.CreateInstance<ActionRunActionList>();
		actionRunActionList.actionList = interrogatory.preparationActionList;
		settings.defaultActionList.actions.Insert(idx, actionRunActionList);
	}
	
	public void PlayEmotions(int emotionID)
	{
		if (!isActive) return;
		// emotionID indexes the emotion table directly.
		EmotionData emoData = EmotionTable.Get.table[emotionID];
		for (int i = 0; interrogatory.listTextSpawners != null && i < interrogatory.listTextSpawners.Count; i++)
		{
			TextSpawner textSpawner = interrogatory.listTextSpawners[i];
			textSpawner.emotion = emoData;
			// Stopping before Play restarts each spawner with the new emotion.
			textSpawner.Stop(true);						// allow fade in / out
			textSpawner.Play();
			if (interrogatorySounds != null)
				interrogatorySounds.Emotion = (int) emoData.category;
		}
	}

	public void ApplyCuts(int cutCount)
	{
		// Zero cuts, or no active interrogatory, changes nothing.
		if (cutCount == 0 || !isActive) return;

		if (!lerp_active)
		{
			// A request clamped back onto the current cut (for example, past the last cut) starts
			// no lerp.
			if (currentCut == Mathf.Clamp(currentCut + cutCount, 0, interrogatory.totalCuts - 1))
				return;
			lerp_active = true;
			lerp_cutTime = 0;
			lerp_cutEnd = Mathf.Clamp(currentCut + cutCount, 0, interrogatory.totalCuts - 1);
			lerp_start = currentCut / (interrogatory.totalCuts - 1f);
			lerp_end = lerp_cutEnd / (interrogatory.totalCuts - 1f);
			// With currentCut 1, cutCount +2 and totalCuts 5, the target is 3, progress goes from
			// 0.25 to 0.75, and length is 2 × lerpLength.
			lerp_length = interrogatory.lerpLength * Mathf.Abs(currentCut - lerp_cutEnd);
			lerp_forward = currentCut < lerp_cutEnd;
		}
		else
		{
			int oldCutEnd = lerp_cutEnd;
			lerp_cutEnd = Mathf.Clamp(lerp_cutEnd + cutCount, 0, interrogatory.totalCuts - 1);
			if (oldCutEnd == lerp_cutEnd) return;
			bool newLerpForward = oldCutEnd < lerp_cutEnd;
			if (lerp_forward == newLerpForward)
			{
				// Extending in the same direction adds one lerpLength, whatever the size of
				// cutCount.
				lerp_length += interrogatory.lerpLength;
			}
			else
			{
				// Reversing restarts from the current eased position, so the camera does not jump;
				// the length stays unchanged.
				lerp_start = lerp_start + CosLerp(0, 1, lerp_cutTime / lerp_length) * (lerp_end - lerp_start);
				lerp_cutTime = 0;
			}
			lerp_end = lerp_cutEnd / (interrogatory.totalCuts - 1f);
			lerp_forward = newLerpForward;
		}
	}

	private void GlobalLerp(float globalProgress)
	{
		globalProgress = Mathf.Clamp(globalProgress, 0, 1);
		camTransform.position = Vector3.Lerp(interrogatory.GetCutPosition(0), interrogatory.GetCutPosition(interrogatory.totalCuts-1), globalProgress);
		camTransform.rotation = Quaternion.Slerp(interrogatory.startQuat, interrogatory.endQuat, globalProgress);
		cam._camera.fieldOfView = Mathf.Lerp(interrogatory.startFOV, interrogatory.endFOV, globalProgress);
	}

	private float CosLerp(float a, float b, float t)
    {
        // Cosine easing: t 0.25 gives about 0.146, t 0.5 gives 0.5, and t 1 gives 1.
        float newT = (1 - Mathf.Cos(t * Mathf.PI)) / 2;
        return a * (1 - newT) + b * newT;
    }

	protected override void ChangePlayerStatus()
	{
		mGameMode.SetPlayerStatus(true, true);
	}
	
	public override void FadeTerminated(FADE fade)
	{
		base.FadeTerminated(fade);
	}

	public void EnableDOFHandlerComponent( bool Add )
	{
		AC.MainCamera mainCamera =  AC.KickStarter.mainCamera;
		depthOfFieldHandler depthOfFieldHandlerTmp = mainCamera != null ? mainCamera.GetComponent<depthOfFieldHandler>() : null;

		//we do not have another reference on it ==> lets it the keep in case 
		if( dofHandlerSc == null )
		{
			dofHandlerSc = depthOfFieldHandlerTmp;
		}

		if( Add && dofHandlerSc != null )
		{
			dofHandlerSc.AddDofComponent( true );
			dofHandlerSc.EnableDOFAndHandler();
			dofHandlerSc.SetDofMode(3);
		}
		else if( !Add && dofHandlerSc != null && dofHandlerSc.enabled)
		{
			// Disabling happens only when the cached handler is currently enabled.
			dofHandlerSc.DisableDOFAndHandler();
			dofHandlerSc.desactivation = true;
		}
	}

	public void AddBlurTextComponent( bool Add)
	{
		AC.MainCamera mainCamera =  AC.KickStarter.mainCamera;
		blurText blurTextTmp = mainCamera != null ? mainCamera.GetComponent<blurText>() : null;
		// A new blurText is added only if the camera has none. Removal destroys only the instance
		// this state added.
		if( Add && blurTextTmp == null)
		{
			blurTextSc = (( Component )AC.KickStarter.mainCamera ).gameObject.AddComponent<blurText>(); 
			blurTextSc.iterations = 1;
		}
		else
		{
			if( !Add && blurTextSc )
			{
				Destroy( blurTextSc );
			}
		}
	}
}
