/*
 * Runs the in-game play session, wiring quest updates, saving, player movement and rendering,
 * automatic help and depth of field around a set of gameplay states. Awake subscribes to quest
 * changes and initialises the brain manager. Start shows the pause button and caches the state
 * handler, and Load registers UI, loads menus and creates the listed states, in that order. Each
 * frame Update refills the profile's auto-help charge, ticks the help and brain managers and may
 * launch automatic play, while FixedUpdate adds to the play timers. Quest changes fan out to every
 * registered InteractiveConditions so each can re-pick its interaction.
 */
using AC;
using Galnovo;
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ABC_InGame_GameMode : ABC_GameMode
{
	#region ACLess
	/// <summary>
	/// Cached in Start, so before Start runs SetNavigation cannot toggle movement and
	/// ACStateHandler returns null.
	/// </summary>
	private StateHandler mACStateHandler;
	/// <summary>
	/// Looked up lazily in SetNavigation whenever it is missing.
	/// </summary>
	private Player		 mPlayer;
	#endregion

	#region Save
	/// <summary>
	/// Pending callback run once after the next save finishes, and cleared before it is invoked.
	/// </summary>
	private SaveCallback mSaveCallback;
	#endregion

	#region Navigation Management
    /// <summary>
    /// True only while an AutoHelpRoutine is in its 0.3 second wait; Update starts a new routine
    /// only when it is false.
    /// </summary>
    private bool m_bAutoHelpWaiting;
	#endregion

	#region States



	/// <summary>
	/// Passed to CreateStates during Load; the trailing numbers record each type's position in this
	/// array.
	/// </summary>
	public static System.Type[] states =
	{
		typeof(NavigationState),		// 0
		typeof(CloseUpState),			// 1
        typeof(SyntheState),		    // 2
		typeof(PuzzleState),			// 3
        typeof(InterrogatoryState),		// 4
		typeof(CutsceneState),			// 5
        typeof(BrainState),             // 6
    };
	
	public StateHandler ACStateHandler {
		get { return mACStateHandler; }
	}
	#endregion

	#region Frame Update
    protected override void Awake()
    {
        base.Awake();

        QuestLog LogInstance = Config<QuestLog>.Instance;

        mPlayer = null;
        mSaveCallback = null;

        // The listener added here is removed in Dispose, and both sides check the quest log and
        // its quest list for null.
        if (LogInstance != null && LogInstance.quests != null)
        {
            LogInstance.quests.AddListener(OnQuestStateChanged);
            LogInstance.Init();
        }

        Singleton<BrainMgr>.Instance.Init();
    }


	protected override void Start()
	{
		base.Start();

		PlayerRenderer(true);
		
		Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDescExt.Val(UIGameDesc.Menu.PAUSE_BUTTON), true);

		Singleton<ABCGameConfigurator>.Instance.CurrentScene = Application.loadedLevelName;

		mACStateHandler = GameObject.FindObjectOfType<StateHandler>();
	}


    public override void Dispose()
    {
        base.Dispose();

        QuestLog LogInstance = Config<QuestLog>.Instance;
        if (LogInstance != null && LogInstance.quests != null)
        {
            // Detaches the handler subscribed in Awake so a disposed mode stops reacting to quest
            // changes.
            LogInstance.quests.RemoveListener(OnQuestStateChanged);
        }

        Singleton<Galnovo.UIManager>.DestroyInstance();
    }
	
	protected void OnLevelWasLoaded()
	{
		RunTransitionList();
    }

	private void RunTransitionList()
	{
		Type gameMode = GameModeForLevel.Instance.GetGameModeForScene(UnityEngine.Application.loadedLevelName);
		ABCGameConfigurator configurator = Singleton<ABCGameConfigurator>.Instance;
		
		// Only scenes mapped to this game mode run the stored transition list.
		if (gameMode != typeof(ABC_InGame_GameMode)) {
			return;
		}
		
		if (configurator.transitionActionList != null) {
			AdvGame.RunActionListAsset(configurator.transitionActionList);
			// Cleared after it is started, so each stored transition list plays once.
			configurator.transitionActionList = null;
		}
	}

    protected override IEnumerator Load()
	{
        // Each step waits for the previous one: menus load after UI descriptions are registered,
        // and states are created last.
        yield return StartCoroutine(HUDManager.RegisterUIGameDesc(this));
		yield return StartCoroutine(Singleton<Galnovo.UIManager>.Instance.LoadMenus());
		yield return StartCoroutine(CreateStates(states));
	}
	#endregion

	#region Save
	public delegate void SaveCallback();

	public void Save(SaveCallback callback)
	{
		// A null callback keeps any callback already pending instead of clearing it.
		if (callback != null)
			mSaveCallback = callback;

		Save();
	}

	public void Save()
	{
		// Without an active profile nothing is saved and the indicator is not shown, while a
		// pending callback stays queued.
		if ( Singleton<Profils >.Instance == null || Singleton<Profils>.Instance.activeProfil == null )
            return;

        StartCoroutine( SaveRoutine() );
        HUDManager.mainHUDScript.SetSaveIndicator(true); // display saving message
	}

	private IEnumerator SaveRoutine()
    {
        // The first yield hands control back to Save, which turns the indicator on before slot 0
        // is written on the next frame.
        yield return null;
		Singleton<SaveManager>.Instance.saveSystem.SaveSaveGame(0);

        // we need to give the game enough time to save
        yield return StartCoroutine( CoroutineUtil.WaitForRealSeconds( 1.0f ) );

        // The one-second wait uses real time, so it completes even when timeScale is 0.
        if ( HUDManager.mainHUDScript != null )
        {
            HUDManager.mainHUDScript.SetSaveIndicator( false );
        }
        // hack
        if ( mSaveCallback != null )
        {
            // The field is cleared before the call, so a callback that calls Save(callback) again
            // queues its new callback instead of losing it.
            SaveCallback callback = mSaveCallback;
            mSaveCallback = null;
            callback();
        }
    }
	#endregion
	
	#region Quest

    public void OnQuestStateChanged(List<QuestEntry> entries)
    {
		QuestChanged(entries);

		// Only the first completed objective found is passed to the objective UI, and the loop
		// stops after it.
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].isObjective && entries[i].state.cur == (int)Quests.STATE.COMPLETED)
			{
				ObjectiveUI objectiveUI = Singleton<Galnovo.UIManager>.Instance.GetMenu<ObjectiveUI>(UIGameDescExt.Val(UIGameDesc.Menu.OBJECTIVE));
				if ( objectiveUI )
                {
                    objectiveUI.ValidateObjective(entries[i]);
                    break;
                }
			}
		}
	}
	#endregion

    #region Game manager

    public override void StartScene()
    {
        base.StartScene();
    }
    #endregion

    #region Player

	public void SetPlayerStatus(bool navigation, bool view) {
		SetNavigation(navigation);
		
		// Navigation implies visibility, so SetPlayerStatus(true, false) still renders the player.
		if (navigation == true) {
			view = true;
		}
		
		PlayerRenderer(view);
	}
	
    public void SetNavigation(bool navStatus)
	{
		if (mACStateHandler) {
			// movementIsOff is the inverse of navStatus.
			mACStateHandler.movementIsOff = !navStatus;
		}

		if (!mPlayer) {
			mPlayer	= GameObject.FindObjectOfType<Player>();
		}
		
		// Disabling navigation clears the player's active path, so a walk already in progress does
		// not continue.
		if (mPlayer && !navStatus) {
			mPlayer.activePath = null;
		}
	}

	#endregion
	#region Interactive condition

    //store all the InteractiveCondition component in a list
    protected List<InteractiveConditions> interactiveConditions = new List<InteractiveConditions>();

    public void AddInteractiveCondition(InteractiveConditions interactiveCondition)
    {
        // Duplicates are ignored, so each condition is refreshed once per quest change.
        if (!interactiveConditions.Contains(interactiveCondition))
            interactiveConditions.Add(interactiveCondition);
    }

    public void RemoveHotspotCondition(InteractiveConditions interactiveCondition)
    {
        if (interactiveConditions.Contains(interactiveCondition))
            interactiveConditions.Remove(interactiveCondition);
    }

	/// <summary>
	/// The entries are not used; every registered condition is re-evaluated.
	/// </summary>
	public void QuestChanged(List<QuestEntry> entries) {
		QuestChanged();
	}

    private void QuestChanged()
    {
        for (int i = 0; i < interactiveConditions.Count; i++)
        {
            // Destroyed components left in the list fail the Unity null check and are skipped.
            if (interactiveConditions[i])
                interactiveConditions[i].CheckWichInteractionToUse();
        }
    }

    #endregion


    private void FixedUpdate()
    {
        // Timers stop while timeScale is 0; each physics step adds fixedDeltaTime, for example
        // 0.02 seconds.
        if ( Time.timeScale != 0.0f )
        {
            Profils.current.datas.m_timerPerObjective += Time.fixedDeltaTime;
            Profils.current.datas.m_timerPerChapter   += Time.fixedDeltaTime;
        }
    }

	protected override void Update() {
		base.Update();

        Profil current = Profils.current;
        if (current != null && GameConfiguration.autoHelpRefillDuration > 0)
        {
            // The charge grows by 1 / duration per second. With a 20 second duration it gains 0.05
            // per second, about 0.00083 per frame at 60 fps, and it is clamped to 0..1. Unscaled
            // time keeps it filling while timeScale is 0.
            float progress = 1.0f / GameConfiguration.autoHelpRefillDuration;
            float autoHelp = Profils.current.datas.autoHelp + progress * Time.unscaledDeltaTime;
            Profils.current.datas.autoHelp = Mathf.Clamp01(autoHelp);
        }

        Singleton<AutomaticHelp>.Instance.Update();
        Config<HelpPages>.Instance.Update();

        Singleton<BrainMgr>.Instance.Update();

        // A routine is started every frame while none is waiting; when the auto-play conditions
        // fail, that routine ends at once.
        if (m_bAutoHelpWaiting == false )
        {
            StartCoroutine( AutoHelpRoutine() );
        }
	}

    private IEnumerator AutoHelpRoutine()
    {
        // Automatic play acts only when auto-play mode is on, automatic help is idle and gameplay
        // is not blocked.
        if (Config<GameConfiguration>.Instance.autoPlayMode &&
            Singleton<AutomaticHelp>.Instance.CurrentState == AutomaticHelp.State.Idle &&
            !ActionListManager.instance.IsGameplayBlocked() )
        {
            // waiting to avoid an infinite loop when context cursor is not visible and player automaticaly clicked
            m_bAutoHelpWaiting = true;
            yield return new WaitForSeconds(0.3f);
            m_bAutoHelpWaiting = false;


            // re-test in case the player did something in between
            if (ActionListManager.instance.IsGameplayBlocked())
                yield break;



            ConversationUI conv = Singleton<Galnovo.UIManager>.Instance.GetMenu<ConversationUI>(UIGameDescExt.Val(UIGameDesc.Menu.CONVERSATION));
            // While the conversation menu is shown, the first option is picked each time, which
            // drives dialogues forward.
            if (conv && Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDescExt.Val(UIGameDesc.Menu.CONVERSATION)) == true)
            {
                // if dialogue active, always choose choice 1 => run always forward
                conv.OnOption1();
            } 
            else
            {
                // no more conversation to walk through, go for the interrogatory
                bool isInInterrogatoryState = CurrentState is InterrogatoryState;
                // Outside conversations, automatic help starts in every state except the
                // interrogatory state.
                if ( !isInInterrogatoryState )
                {
                    Singleton<AutomaticHelp>.Instance.Start();
                }
            }
        }

        yield return null;
    }

    public void AutoSolve()
    {
        Profil current = Singleton<Profils>.Instance.activeProfil;

        // A charge below 1 without free refill ignores the request; for example, 0.6 returns here.
        // With no active profile, help starts anyway.
        if (current != null && current.datas.autoHelp < 1 && Config<GameConfiguration>.Instance.freeAutoHelpRefill == false)
        {
            return;
        }

        Singleton<AutomaticHelp>.Instance.Start();
    }

    #region DOF
	public void AddDOFHandlerComponent(bool Add)
	{
		AC.MainCamera mainCam = AC.KickStarter.mainCamera;
		depthOfFieldHandler dofTempScript = (mainCam != null) ? mainCam.GetComponent<depthOfFieldHandler>() : null;
		// The first branch only re-collects audience objects, and only when a handler exists with
		// an enabled DOF component. Otherwise a present handler gets the component added, set to
		// close-up mode and enabled.
		if (Add & dofTempScript && dofTempScript.dofComponent != null && dofTempScript.dofComponent.enabled == true)
		{
			dofTempScript.getAudienceObjects();
		}
		// Recuperation du Script de DOF 
		else if (Add && (dofTempScript == null))
		{
			Debug.Log("No DOF Handler attached to camera");
		}
		// First Dof setup
		else if (Add && dofTempScript != null )
		{
			dofTempScript.AddDofComponent(true);
			dofTempScript.SetDofMode(Mode.CloseUep);
			dofTempScript.EnableDOFAndHandler();
		} // Need to quit the DOf mode
		else if (Add == false && dofTempScript == null)
		{
			Debug.Log("No DOF Handler attached to camera");
		}
		else if (Add == false && dofTempScript != null)
		{
			// Leaving DOF sets the deactivation flag before disabling the handler.
			dofTempScript.desactivation = true;
			dofTempScript.DisableDOFAndHandler();
		}
	}
    #endregion

    #region Blackstripes
	protected override void ActivateBlackStripes(bool enabled, bool dialog) {
		base.ActivateBlackStripes(enabled, dialog);
		
		//If this was done for an event coming from the engine (cutscene)
		if (dialog == false) {
			return;
		}
	}

	protected override void ActivateDepthOfFieldHandler(bool enabled, bool dialog) {
		base.ActivateDepthOfFieldHandler(enabled, dialog);

		//If this was done for an event coming from the engine (cutscene)
		if (dialog == false) {
			return;
		} else {
			// when there will be dialog mode, don't remove the focus
			bool useDoF = true;
		}
	}

	protected override void SetBlackstripes(bool _enabled,bool _skip)
	{
		
		base.SetBlackstripes(_enabled,_skip);
		// Every state other than PuzzleState gets its HUD set up as the inverse of the stripes, so
		// turning the stripes on hides the HUD.
		SOLMEREN.GameState gs = CurrentState as SOLMEREN.GameState;
		// fix strange bug where the blackstrip is forced to appear during puzzle
		if ( gs && !(gs is PuzzleState))
        {
            gs.SetupHUD(!_enabled);
		}


    }

    #endregion

    /// <summary>
    /// Interaction is refused while gameplay is blocked, the pause menu is shown, the current state
    /// is exiting or a fade is pending.
    /// </summary>
    public static bool CanInteract()
    {
        if (ActionListManager.instance.IsGameplayBlocked())
        {
            return false;
        }

        if (Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDescExt.Val(UIGameDesc.Menu.PAUSE)))
        {
            return false;
        }

        ABC_GameMode gm = Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_GameMode;
        if (gm)
        {
            SOLMEREN.GameState gs = gm.CurrentABCState;
            if (gs && gs.ExitInProgress)
            {
                return false;
            }
        }

		if (Fade.pending == true) {
			return false;
		}

        return true;
    }

}
