/*
 * Runs a close-up on a CloseUpController and leaves through the back button once all of its
 * hotspots are done. On entry it counts the controller's child hotspots and how many are
 * completed. The automatic exit comes either from HotspotCompleted followed by the end of an
 * action list, or from re-entering after the count has risen to the total. Exit stores the count
 * for the next entry and stops any pending ForceQuit. Setup runs the controller's enter list and
 * sets its camera, and Terminate runs its exit list unless the next state is a puzzle.
 */
using UnityEngine;
using System.Collections;
using AC;
using Galnovo;
using Type = System.Type;

public class CloseUpState : ObservationState
{
	#region Attributes

	private int m_iNbElements;
	private int m_iProgression;
	/// <summary>
	/// Count stored at the last Exit; -1 after Init means there was no earlier visit.
	/// </summary>
	private int m_iPreviousProgression = -1;
	public int nbElements
	{
		get {
			return m_iNbElements;
		}
		set {
			m_iNbElements = value;
		}
	}
	public int progression
	{
		get {
			return m_iProgression;
		}
		set {
			m_iProgression = value;
		}
	}
	private Hotspot[] childs;
	private bool m_bNeedToExit;
	/// <summary>
	/// Null when the observed object is not a CloseUpController.
	/// </summary>
	public CloseUpController Controller
	{
		get {
			return objectToObserve as CloseUpController;
		}
	}

    public GameObject closeUpCamera
    {
        get { return Controller.CameraReference.gameObject; }
    }
	#endregion

	#region Init

	protected override void Enter(FSMState stateFrom)
	{
		base.Enter(stateFrom);

        HUDManager.mainHUDScript.ShowBackButton(true, true);

		m_bNeedToExit = false;

		if (Controller)
		{
			GameObject gameObject = Controller.gameObject;
			childs = gameObject.GetComponentsInChildren<Hotspot>(true);
			nbElements = childs.Length;
			progression = 0;
			for (int i = 0; i < childs.Length; i++)
			{
				if ( childs[i].Completed == true)
				{
					progression++;
				}
			}

			// Quits on entry only when everything is done and the count rose since the last visit.
			// For example, previous 2 and now 3 of 3 quits, while previous -1 or 3 does not.
			if (progression == nbElements && m_iPreviousProgression < progression && m_iPreviousProgression >= 0)
            {
				// Started by name so StopCoroutine("ForceQuit") can stop it.
				StartCoroutine("ForceQuit");
            }
		}

		if (PlayerInput.instance) {
			PlayerInput.instance.cursorIsLocked = false;
		}
	}

	protected override void Exit( FSMState stateTo )
	{
		base.Exit( stateTo );

        if (PlayerInput.instance)
        {
			PlayerInput.instance.cursorIsLocked = false;
			StateHandler.instance.cursorIsOff = false;
		}
		if (Controller.AutoHelp && Singleton<AutomaticHelp>.Instance.CurrentState != AutomaticHelp.State.Idle)
		{
			Controller.AutoHelp.OnStateTransitionFinished();
		}
        GameUI ui = Singleton<Galnovo.UIManager>.Instance.GetMenu<GameUI>(UIGameDescExt.Val(UIGameDesc.Menu.CLOSEUP));
        if (ui != null)
        {
            ui.Pop(false);
        }
        m_bNeedToExit = false;

        // Remembered for the progression check in the next Enter.
        m_iPreviousProgression = m_iProgression;

        StopCoroutine ("ForceQuit");
    }

    protected override void OnReady()
    {
        base.OnReady();

        Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.CLOSEUP), true);
    }

    protected override bool Init( params object[] a_userdata )
	{
		bool returnValue = base.Init(a_userdata);
		
		hideGameObjects		= false;
		displayObservationUI = true;
		
		// Trackball rotation is off and the main UI stays visible.
		trackballEnabled	= false;
		trackballInverted	= false;

		keepMainUI = true;
        m_iPreviousProgression = -1;
        return returnValue;
	}
	#endregion

	#region Progression

	public void HotspotCompleted(Hotspot hot)
	{
		for (int i = 0; i < childs.Length; i++)
		{
			// Only hotspots under this controller count, and each call adds one.
			if (childs[i] == hot)
			{
				progression++;
				m_bNeedToExit = true;
				return;
			}
		}
	}

	#endregion



	#region Actionlist

	protected override void OnListPlayed(ActionList list, AC.OP op)
	{
		base.OnListPlayed(list, op);

        // Quits only after an action list ends, once a tracked hotspot was completed this visit,
        // all are complete and gameplay is not blocked.
        if(op == AC.OP.END && m_bNeedToExit && progression == nbElements && !ActionListManager.instance.IsGameplayBlocked())
        {
			StartCoroutine("ForceQuit");
		}
	}

	IEnumerator ForceQuit()
	{
		// Real-time wait, so setting timeScale to 0 does not delay it.
		yield return StartCoroutine( CoroutineUtil.WaitForRealSeconds( 1.5f ) );

		// Retries the back button each frame until it reports success.
		while (!HUDManager.mainHUDScript.OnButton_Back())
		{
			yield return new WaitForEndOfFrame();
		}
		ExitInProgress = true;


		// Unfolds the HUD on leaving if it was folded.
		if (MainHUD.instance.Folded)
			MainHUD.instance.ToggleFold();
	}
	#endregion

	#region Setup & Cleanup

	protected override void SetupChild()
	{
		// there is not really an enter event per se, allow something to be played on state setup - visuals, etc

		if (Controller.EnterActionList != null)
        {
			AdvGame.RunActionListAsset(Controller.EnterActionList);
		}

		SetCamera(Controller.CameraReference);
	}

	protected override void SetLastNavCam()
	{
        // no last cam saved yet - let's use the last one from the navigation state
        Galnovo.GameState gs = Singleton<GameManager>.Instance.GameMode.CurrentState;

        // Coming from navigation, the base saves the camera. Coming from another observation
        // state, its saved camera is inherited only when none is stored yet.
        if (gs is NavigationState) 
        {
            base.SetLastNavCam();
        } 
        else if (mLastNavCam == null && gs is ObservationState) 
        {
            mLastNavCam = ((ObservationState)gs).lastNavCam;
        }
	}


	public override void Terminate(FSMState stateTo)
	{
		base.Terminate(stateTo);
		// Skipped when moving into a puzzle or when stateTo is null.
		if (stateTo != null && stateTo.GetType() != typeof(PuzzleState) && Controller.ExitActionList != null)
        {
			AdvGame.RunActionListAsset(Controller.ExitActionList);
		}
	}
	#endregion


	#region Update

    protected override void UpdateState()
	{
		base.UpdateState();

		// use button to skip to result 
        if ((QASettings.platformType == PLATFORM_TYPE.PC && Input.GetMouseButtonUp(1)) || Input.GetAxis("Mouse ScrollWheel") < 0 || InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight))
		{
			// Right click on PC, scroll wheel down or the mapped right button goes back, provided
			// interaction is allowed, nothing is dragged, the HUD is unfolded and timeScale is
			// nonzero. A pending ForceQuit is stopped first so the back action does not run twice.
			if (ABC_InGame_GameMode.CanInteract() && MainHUD.instance.DraggedItem == null && !MainHUD.instance.Folded && Time.timeScale != 0.0f)
			{
                StopCoroutine( "ForceQuit" );
				HUDManager.mainHUDScript.OnButton_Back();
			}
		}
	}
	
	#endregion
}
