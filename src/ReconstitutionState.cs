/*
 * Runs a replayable animated reconstruction: a chain of plans, each playing one animation clip,
 * where some plans end in a slowdown and the player's option picks the next plan. After the fade
 * in and an optional tutorial, the title is shown and OnTitleDisplayed fades out into Begin, which
 * builds the scene on the first run and rewinds it on later ones. MakeEvents puts named events
 * such as OnClipEnd and OnClipCut on the clips; OnClipEnd advances plans and Update ramps clip
 * speed for slow motion. A bad ending replays from the first plan through Reset, while a good
 * ending calls Finish, and SceneFinish sets mSuccess so the next fade-out leaves the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using com.ootii.Helpers;
using com.ootii.Messages;
using com.ootii.Cameras;

public class ReconstitutionState : CinematicState {
	/// <summary>
	/// Name of the child object inside each animated part that the game camera is parented to when
	/// that part's clip plays.
	/// </summary>
	private const string cameraGameObjectName = "_cam";

	private ReconstitutionData mData;
	private ReconstitutionSceneData mSceneData;
	private ReconstitutionSettings mSettings;
	private ReconstitutionPlan mActivePlan;
	private int mActivePlanID;
	protected ReconstitutionUI mUIScript = null;
	protected GameModeTitleHUD mGameModeTitleUI = null;
	private int mCurrentChoice;
	private GameObject mInstance;
	/// <summary>
	/// When set, choices come from mData.rightPath and BeginSlowMotion does nothing, so the run
	/// plays straight through at full speed.
	/// </summary>
	private bool bAutoPlay;
	private bool bSlowMotion;
	/// <summary>
	/// bSlowing picks the ramp direction (down toward a stop, or back up to normal speed);
	/// slowValue is the seconds elapsed in the current ramp.
	/// </summary>
	private bool bSlowing;
	private float slowValue;
	/// <summary>
	/// Start transforms of each Animation in mControllers, stored by the same index, so Begin can
	/// rewind a replay.
	/// </summary>
	private Vector3[] mStartPositions;
	private Quaternion[] mStartRotations;
	/// <summary>
	/// Objects hidden or shown by PrepareActivePlan during a run, kept so Begin can undo those
	/// changes before replaying.
	/// </summary>
	private List<GameObject> mDeactivatedObjects;
	private List<GameObject> mActivatedObjects;
	/// <summary>
	/// Decides what the fade after an ending title leads to: false replays through Begin, true
	/// leaves the level.
	/// </summary>
	private bool mSuccess;

	public ReconstitutionData data 
	{ 
		get { return mData; }
	}
	
	public ReconstitutionPlan currentPlan
	{
		get { return mActivePlan; }
	}

	public bool isAutoPlay
	{
		get { return bAutoPlay; }
	}

	protected override bool Init(params object[] userdata)
	{
		bool success = base.Init(userdata);

		// The global auto-play setting wins; otherwise the one-shot configurator flag is read and
		// then cleared below, so it applies to this run only.
		if(Config<GameConfiguration>.Instance.autoPlayMode)
			bAutoPlay = true;
		else
			bAutoPlay = ABCGameConfigurator.Instance.autoPlayReconstitution;
		ABCGameConfigurator.Instance.autoPlayReconstitution = false;

		mDeactivatedObjects = new List<GameObject>();
		mActivatedObjects = new List<GameObject>();

		mSettings = ReconstitutionSettings.Get;
		// userdata[0] must be the ReconstitutionData; a missing item or one of another type leaves
		// mData null because of the as cast.
		mData = userdata[0] as ReconstitutionData;
		mSceneData = GameObject.FindObjectOfType<ReconstitutionSceneData>();

		// Missing settings fail Init at once, before the menus are looked up.
		if(mSettings == null)	
		{
			Log.Error("Missing Reconstitution Settings");
			return false;
		}

		mUIScript = UIManager.Instance.GetMenu<ReconstitutionUI>(UIGameDesc.Menu.RECONSTITUTION_MAIN.Val());
		mGameModeTitleUI = UIManager.Instance.GetMenu<GameModeTitleHUD>(UIGameDesc.Menu.GAMEMODE_TITLE.Val());
		return success;
	}

	protected override void Enter(FSMState stateFrom)
	{
		ABCGameConfigurator.Instance.ActionStateTransition = false;
		base.Enter(stateFrom);
		// The cursor is unlocked; with a pad it is also hidden, otherwise it stays visible.
		if(AC.PlayerInput.instance)
		{
			AC.PlayerInput.instance.cursorIsLocked = false;
			if(AC.StateHandler.PadInput)
				AC.StateHandler.instance.cursorIsOff = true;
			else
				AC.StateHandler.instance.cursorIsOff = false;
		}
	}

	private void OnTitleDisplayed()
	{
		Fade.Start(FADE.OUT, mSettings.fadeOutLength, new BaseFade.OnFinished(OnFadeTerminated));
	}

	/// <summary>
	/// Runs when the fade-out after a title ends. With mSuccess false (after the intro or a failed
	/// ending) the run starts again; with it true the level is left, to the quest log menu when
	/// auto-play came only from the one-shot flag, otherwise to the data's exit scene with its exit
	/// action list handed over.
	/// </summary>
	private void OnFadeTerminated(FADE fade)
	{
		if(mSuccess == false)
		{
			Begin();
		}
		else
		{
			if(bAutoPlay && !Config<GameConfiguration>.Instance.autoPlayMode)
			{
				MenuMode.Menus.SwitchTo(MenuMode.MENU.QUESTLOG);
				ABCGameConfigurator.Instance.menuWhereToGo = 1;

				LoadingManager.LoadLevel("Menus", GameModeForLevel.Instance.GetGameModeForScene("Menus"), "LoadingScreen");
			}
			else
			{
				ABCGameConfigurator.Instance.transitionActionList = mData.exitActionList;
				LoadingManager.LoadLevel(mData.exitScene, GameModeForLevel.Instance.GetGameModeForScene(mData.exitScene), "LoadingScreen");
			}
		}
	}
	
	IEnumerator SceneReset()
	{
		// Failed-ending title; its callback fades out, and since mSuccess is false that fade ends
		// in Begin, which replays from the first plan.
		mGameModeTitleUI.ShowEnding("state_reconstruction_title", false, new GameModeTitleHUD.AnimCallback(OnTitleDisplayed));

		mSuccess = false;

		yield return(null);
	}

	protected override IEnumerator SceneFinish()
	{
		Profil curProfil = Profils.current;
		// When a profile is selected, -1 is appended to its reconstitutionsToNotify list.
		if (curProfil != null) curProfil.datas.reconstitutionsToNotify.Add(-1);

		mSuccess = true;

		mGameModeTitleUI.ShowEnding("state_reconstruction_title", true, new GameModeTitleHUD.AnimCallback(OnTitleDisplayed));
		
		yield return(null);
	}

	public void FadeIn() {
		Fade.Start(FADE.IN, mSettings.fadeInLength);
	}

	public void FadeOut() {
		Fade.Start(FADE.OUT, mSettings.fadeOutLength);
	}

	public override void FadeTerminated(FADE fade)
	{
		base.FadeTerminated(fade);
		
		if(fade == FADE.IN)
		{
			StartCoroutine(BeginReconstitution());
		}
	}

	IEnumerator BeginReconstitution()
	{
		// If ShowTuto opens the tutorial, this stops here and the title waits for the TutoFinished
		// callback.
		if(HelpPages.ShowTuto(HelpPages.Ident.RECONSTITUTION, TutoFinished))	yield break;

		ShowGameModeTitle();
	}

	private void TutoFinished()
	{
		ShowGameModeTitle();
	}

	protected override void ShowGameModeTitle()
	{
		if(mGameModeTitleUI)
		{
			mSuccess = false;
			mGameModeTitleUI.ShowIntroduction("state_reconstruction_title", OnTitleDisplayed);
		}
	}

	/// <summary>
	/// Each run resets the fade, the slow-motion state and the auto-play choice index. The prefab
	/// is instantiated only once; on that first run every Animation under it gets a
	/// ReconstitutionController, its start transform is recorded and MakeEvents adds the clip
	/// events, so replays never add events twice.
	/// </summary>
	protected override void Begin()
	{
		int i = 0;

		Fade.Start(FADE.IN, mSettings.fadeInLength);
		
		bSlowMotion = false;
		bSlowing = false;
		slowValue = 0.0f;
		
		mCurrentChoice = 0;
		
		if(mInstance == null)
		{
			mInstance = GameObject.Instantiate(mData.prefab) as GameObject;
			mControllers = mInstance.GetComponentsInChildren<Animation>();

			mStartPositions = new Vector3[mControllers.Length];
			mStartRotations = new Quaternion[mControllers.Length];
			
			for(; i < mControllers.Length; ++i)
			{
				Animation anim = mControllers[i];
				anim.gameObject.AddComponent<ReconstitutionController>();
				
				mStartPositions[i] = mControllers[i].transform.position;
				mStartRotations[i] = mControllers[i].transform.rotation;
			}
			
			MakeEvents();
		}
		
		i = 0;
		
		// Undo the previous run's object changes before restarting from plan 0.
		for(int j = 0; j < mDeactivatedObjects.Count; ++j)
		{
			mDeactivatedObjects[j].SetActive(true);
		}
		
		mDeactivatedObjects.Clear();
		
		for(int j = 0; j < mActivatedObjects.Count; ++j)
		{
			mActivatedObjects[j].SetActive(false);
		}
		
		mActivatedObjects.Clear();
		
		//Activate the first animation in the list
		ReconstitutionPlan plan = mData.plans[0];
		AnimationClip startingAnimation = plan.clip;
		
		mActivePlanID = 0;
		mActivePlan = mData.plans[mActivePlanID];
		
		PrepareActivePlan();
		
		// Rewind every animated part and keep active only the ones whose clip is plan 0's clip;
		// ChangeClip then starts it and attaches the camera.
		for(; i < mControllers.Length; ++i)
		{
			Animation anim = mControllers[i];
			
			anim.transform.position = mStartPositions[i];
			anim.transform.rotation = mStartRotations[i];
			
			anim.gameObject.SetActive(anim.clip == startingAnimation);

			if(anim.clip == startingAnimation)
				ChangeClip(anim.clip, plan.fov);
		}
	}
	
	/// <summary>
	/// Returns the first Animation in mControllers whose default clip is this clip, or null when
	/// none matches.
	/// </summary>
	private Animation GetAnimation(AnimationClip clip)
	{
		for(int i = 0; i < mControllers.Length; ++i)
		{
			if(mControllers[i].clip == clip)
				return mControllers[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// The matching Animation is activated, rewound to time 0, played at speed 1, and the camera is
	/// parented to its _cam child with a -90 degree yaw; an fov of -1 keeps the current field of
	/// view. The previously active Animation is then stopped and deactivated, and a null clip only
	/// does that second part.
	/// </summary>
	private void ChangeClip(AnimationClip newClip, float fov)
	{
		Animation previousClip = mActiveClip;

		if(newClip != null)
		{
			Animation newAnim = GetAnimation(newClip);
			
			newAnim.gameObject.SetActive(true);
			
			newAnim[newClip.name].time = 0.0f;

			//Find the camera in the animation
			Transform camera = newAnim.transform.FindInHierarchy(cameraGameObjectName);
			
			if(camera != null)
			{
				mCamera.transform.parent = camera;
				mCamera.transform.localPosition = Vector3.zero;
				mCamera.transform.localRotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);

				if(fov != -1.0f)
					mCamera.fieldOfView = fov;
			}

			mActiveClip = GetAnimation(newClip);
			mActiveClip.Play();

			mActiveClip[newClip.name].speed = 1.0f;
		}
		
		if(previousClip != null)
		{
			previousClip.Stop();
			previousClip.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// OnBeginChoice sits slowMotionSpeed/2 before the end of each plan with options. A linear
	/// slowdown from speed 1 to 0 over slowMotionSpeed seconds advances the clip by half that time,
	/// so one started there halts on the last frame; a 4 s clip with slowMotionSpeed 2 gets the
	/// event at 3 s.
	/// </summary>
	private void MakeEvents()
	{
		//Make the time stop event
		int i = 0;
		for(; i < mData.plans.Count; ++i)
		{
			ReconstitutionPlan plan = mData.plans[i];
			
			if(plan.hasOptions && plan.options.Length > 0)
			{
				AnimationEvent timeStopEvent = new AnimationEvent();
				
				timeStopEvent.functionName = "OnBeginChoice";
				timeStopEvent.time = plan.clip.length - (mSettings.slowMotionSpeed * 0.5f);
				
				plan.clip.AddEvent(timeStopEvent);
			}
		}
		
		i = 0;
		for(; i < mData.clips.Count; ++i)
		{
			ReconstitutionClip clip = mData.clips[i];
			
			//Animation end
			AnimationEvent end = new AnimationEvent();
			end.functionName = "OnClipEnd";
			end.time = clip.clip.length;
			clip.clip.AddEvent(end);

			//Black hit
			if(clip.frameCut > 0)
			{
				AnimationEvent cut = new AnimationEvent();
				cut.functionName = "OnClipCut";
				// frameCut counts frames before the end: a 5 s clip at 30 fps with frameCut 6 cuts
				// to black at 4.8 s.
				cut.time = clip.clip.length - ((float)clip.frameCut / clip.clip.frameRate);
				clip.clip.AddEvent(cut);
			}

			if(clip.hasFadeOut)
			{
				AnimationEvent fadeOut = new AnimationEvent();
				fadeOut.functionName = "OnFadeOut";
				fadeOut.time = clip.clip.length - mSettings.fadeOutLength;
				clip.clip.AddEvent(fadeOut);
			}
			
			//Dialog event
			if(clip.startFrame > 0)
			{
				// A startFrame of 0 or less adds no dialog event; otherwise frames become seconds,
				// so frame 45 at 30 fps fires at 1.5 s.
				AnimationEvent dialog = new AnimationEvent();
				dialog.functionName = "OnDialog";
				// The payload is the loc ID, followed by a pipe and the speaker ID when a speaker
				// is set.
				dialog.stringParameter = clip.locID + (!string.IsNullOrEmpty(clip.speakerID) ? "|" + clip.speakerID : string.Empty);
				dialog.time = (float)clip.startFrame / clip.clip.frameRate;
				clip.clip.AddEvent(dialog);
			}
			
			if(clip.hasFadeIn)
			{
				AnimationEvent fadeIn = new AnimationEvent();
				fadeIn.functionName = "OnFadeIn";
				fadeIn.time = 0.1f;
				clip.clip.AddEvent(fadeIn);
			}
		}
	}

	public void Reset()
	{
		StartCoroutine(SceneReset());
	}

	public void Next()
	{
		// A nextPlanId of -1 marks the last plan, so Next stays put there.
		if(mActivePlan == null || mActivePlan.nextPlanId == -1) return;
		
		mActivePlanID = mActivePlan.nextPlanId;
		mActivePlan = mData.plans[mActivePlanID];
		
		PrepareActivePlan();
		
		ChangeClip(mActivePlan.clip, mActivePlan.fov);
	}
	
	ReconstitutionClip GetReconstitutionClip(AnimationClip clip)
	{
		for(int i = 0; i < mData.clips.Count; ++i)
		{
			ReconstitutionClip reconstClip = mData.clips[i];
			
			if(reconstClip.clip == clip)
				return reconstClip;
		}
		
		return null;
	}
	
	/// <summary>
	/// slow=true ramps clip speed from 1 down to 0, after which Update calls OnTimeStopped to show
	/// the options; false ramps it back from 0 up to 1.
	/// </summary>
	public void BeginSlowMotion(bool slow)
	{
		if(bAutoPlay)
			return;
		
		bSlowMotion = true;
		bSlowing = slow;
		slowValue = 0.0f;
	}
	
	/// <summary>
	/// choiceIdx indexes the active plan's options; that option's nextPlanId becomes the active
	/// plan, whose clip replaces the frozen one and ramps back up to full speed. For the three
	/// listed scenes the option text is first logged as an analytics event named after the scene.
	/// </summary>
	public void ProcessChoice(int choiceIdx)
	{
        //Log the selected option
        if(data && data.scene == "and_reconstitution")
        {
            EventHitBuilder eventHit = new EventHitBuilder().SetEventCategory("Reconstitution").SetEventAction("Andover").SetEventLabel(mActivePlan.options[choiceIdx].text);
            ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);
        }
        else if(data && data.scene == "bex_reconstitution")
        {
            EventHitBuilder eventHit = new EventHitBuilder().SetEventCategory("Reconstitution").SetEventAction("Bexhill").SetEventLabel(mActivePlan.options[choiceIdx].text);
            ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);
        }
        else if(data && data.scene == "chu_reconstitution")
        {
            EventHitBuilder eventHit = new EventHitBuilder().SetEventCategory("Reconstitution").SetEventAction("Churston").SetEventLabel(mActivePlan.options[choiceIdx].text);
            ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);
        }

		mActivePlanID = mActivePlan.options[choiceIdx].nextPlanId;
		mActivePlan = mData.plans[mActivePlanID];

        PrepareActivePlan();
        
        ChangeClip(mActivePlan.clip, mActivePlan.fov);
		
		BeginSlowMotion(false);
	}
	
	public void OnClipEnd()
	{
		bool hasOptions = mActivePlan.hasOptions;
		ReconstitutionClip reconstClip = GetReconstitutionClip(mActivePlan.clip);
		
		if(hasOptions)
		{
			if(bAutoPlay == true)
			{
				// Auto-play consumes rightPath in order, one entry per plan with options; without
				// auto-play nothing happens here and the choice is left to a later ProcessChoice
				// call.
				int optionToPick = mData.rightPath[mCurrentChoice++];
				ProcessChoice(optionToPick);
			}
		}
		else
		{
			// A plan without options either ends the run, finishing on a good end and replaying
			// through Reset otherwise, or follows nextPlanId.
			bool lastPlan = mActivePlan.nextPlanId == -1;
			
			if(lastPlan)
			{
				if(reconstClip.goodEnd)
					Finish();
				else
					Reset();
			}
			else
			{
				Next();
			}				
		}
	}
	
	public void OnClipCut()
	{
		Fade.StartInstant(FADE.OUT);
	}
	
	/// <summary>
	/// Puts one choice per option on the UI, placed at the option's target bone in screen space
	/// with the origin at screen centre. When a target cannot be found the previous position is
	/// reused with y raised by 200, so two unresolved targets land at (0,0) and (0,200).
	/// </summary>
	private void OnTimeStopped()
	{
		int i = 0;
		
		if(mActivePlan == null)
		{
			Debug.LogError("Error in reconstitution");
			return;
		}
		
		if(!mActivePlan.hasOptions || mActivePlan.options == null || mActivePlan.options.Length == 0)
		{
			Debug.LogError("Time has stopped, but plan " + mActivePlan.label + " has no options!");
			return;
		}
		
		Vector3 pos = Vector3.zero;
		
		for(; i < mActivePlan.options.Length; ++i)
		{
			ReconstitutionOption option = mActivePlan.options[i];
			
			string text = option.text;
			GameObject target = FindGameObject(option.bonesHierarchy);
			
			if(target != null)
				pos = GetGameObjectScreenPosition(target);
			
			mUIScript.SetChoice(i, text, (int)pos.x, (int)pos.y, option.direction);

			pos.y += 200.0f;
		}
	}
	
	/// <summary>
	/// The first name is looked up scene-wide with GameObject.Find, each later one under the
	/// current object; a name that cannot be found leaves the search where it was, so the result
	/// only counts when the final object carries the last name.
	/// </summary>
	private GameObject FindGameObject(List<string> hierarchy)
	{
		if(hierarchy == null || hierarchy.Count == 0)
			return null;
		
		int i = 0;
		GameObject currentGO = null;
		
		for(; i < hierarchy.Count; ++i)
		{
			string name = hierarchy[i];
			
			if(currentGO == null)
			{
				currentGO = GameObject.Find(name);
			}
			else
			{
				Transform t = currentGO.transform.FindInHierarchy(name);
				if(t != null)
					currentGO = t.gameObject;
			}
		}
		
		if(currentGO != null && currentGO.name == hierarchy[hierarchy.Count - 1])
			return currentGO;
		
		return null;
	}
	
	/// <summary>
	/// Needs scene data. Clips without their own fade-in get an instant fade in here; the plan's
	/// hidden and shown objects are toggled and recorded for Begin to undo, and a plan ID without a
	/// scene entry changes nothing.
	/// </summary>
	private void PrepareActivePlan()
	{
		if(mSceneData != null)
		{
			if(mActivePlan != null)
			{
				ReconstitutionClip reconstClip = GetReconstitutionClip(mActivePlan.clip);
				
				if(reconstClip != null && !reconstClip.hasFadeIn)
				{
					Fade.StartInstant(FADE.IN);
				}
				
				ReconstitutionScenePlan scenePlan = mSceneData.GetSceneData(mActivePlanID);
				
				if(scenePlan != null)
				{
					int i = 0;
					GameObject go = null;

					if(scenePlan.objectsToHide != null)
					{
						for(i = 0; i < scenePlan.objectsToHide.Length; ++i)
						{
							go = scenePlan.objectsToHide[i];
							
							mDeactivatedObjects.Add(go);
							go.SetActive(false);
						}
					}

					if(scenePlan.objectsToShow != null)
					{
						for(i = 0; i < scenePlan.objectsToShow.Length; ++i)
						{
							go = scenePlan.objectsToShow[i];
							
							mActivatedObjects.Add(go);
							go.SetActive(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// WorldToScreenPoint measures pixels from the bottom-left; subtracting half the screen size
	/// moves the origin to the centre, so pixel (960,540) on a 1920x1080 screen becomes (0,0).
	/// </summary>
	private Vector3 GetGameObjectScreenPosition(GameObject go)
	{
		Vector3 pos = mCamera.WorldToScreenPoint(go.transform.position);
		pos.x -= Screen.width / 2.0f;
		pos.y -= Screen.height / 2.0f;

		return(pos);
	}

	/// <summary>
	/// originalValue is the ramp fraction before this frame's time is added. Slowing sets speed to
	/// 1 minus it, speeding up sets it directly, so with slowMotionSpeed 2, one second in gives 0.5
	/// either way. Once the ramp ends the fraction is pinned to 1, leaving speed 0 or 1, and a
	/// finished slowdown shows the choices.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// While the game is paused the ramp does not advance.
		if(bGamePaused) return;

		if(bSlowMotion)
		{
			float originalValue = (slowValue / mSettings.slowMotionSpeed);
			slowValue += Time.deltaTime;
			
			if(slowValue > mSettings.slowMotionSpeed)
			{
				bSlowMotion = false;
				originalValue = 1.0f;				
				if(bSlowing)
					OnTimeStopped();
			}

			float finalValue = bSlowing ? 1.0f - originalValue : originalValue;
			mActiveClip[mActiveClip.clip.name].speed = finalValue;
		}
	}
}
