using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using AC;

namespace SOLMEREN
{
public class GameState : Galnovo.GameState
{
    #region Fields (5) 

    protected QuestEntry m_objective = null;
    protected FSMState _stateFrom;
    private PlayerCursor mCursor;
    private StateHandler mStateHandler;
	private bool m_bWaitingFadeIn = false;	// Specifies if the game fade in is waiting or has finished
	protected bool m_bContextCursor = true;
    protected bool m_bExit = false;
	public EABCUIStateFlags uiFlags;
    #endregion Fields 

    #region Properties (9) 

	public static Listeners<FADE_STATUS> listeners = new Listeners<FADE_STATUS>();

	public bool ContextCursor
	{
		get { return m_bContextCursor; }
	}

    public virtual string titleLoc
    {
        get { return null; }
    }

    /// <summary>
    /// This is for set/get an indicator that another state has requisted our return to NavigationState
    /// Allows us to stop any input processing while we're fading out
    /// </summary>
    public bool ExitInProgress
    {
        get { return m_bExit; }
        set
        {
            m_bExit = value;
            if (value)
			{
				// Deactivation directe des elements d'UI. Si on attend le Hashtable dans ChangeProgress cela vient
				// se surimposer avec le fade.
				MainHUD.instance.ManageButtonActivation(false);
			}
        }
	}
	
    public QuestEntry objective
	{
		get { return m_objective; }
	}

    public FSMState stateFrom
    {
        get { return _stateFrom; }
    }

	public bool WaitingFadeIn
	{
		get { return m_bWaitingFadeIn; }
	}
	
    public GameStateConfig config
	{
        get { PlatformConfig platformConfig = GameConfiguration.platformSpecific;
        return platformConfig != null ? platformConfig[this] : null; }
    }
	
	#endregion Properties 


	private bool HasTitle()
	{
		return titleLoc != null;
	}

    protected void CallbackAction()
    {
	}

	public virtual bool OnButtonBack()
	{
		ABC_GameMode _gamemode = Singleton<GameManager>.Instance.GameMode as ABC_GameMode;
		if (_gamemode)
		{
			_gamemode.PrepareStateTransition(Galnovo.GameMode.StateAction.Change, typeof(NavigationState));
		}
		return true;
	}
	
    /// <summary>
    /// Init the state 
    /// </summary>
    /// <param name="userdata"> All the params needed [target GameObject;...]</param>
    /// <returns>true if all the params are correct, else false and log an error</returns>
    protected override bool Init(params object[] userdata)
    {
		_stateFrom = null;
        mCursor = GameObject.FindObjectOfType(typeof(PlayerCursor)) as PlayerCursor;
        mStateHandler = GameObject.FindObjectOfType(typeof(StateHandler)) as StateHandler;

        return base.Init(userdata);
    }

    /// <summary>
    /// Sets ExitInProgress flag so interface events are no longer processed
    /// </summary>
	public virtual void PrepareExit()
    {
		ExitInProgress = true;
        mStateHandler.interactionIsOff = true; // Pour obliger à quitter les puzzles
    }

    protected virtual void OnReady()
    {
		ExitInProgress = false;
    }
    
	protected override void Enter(FSMState stateFrom)
    {
		Singleton<ABCGameConfigurator>.Instance.quitPuzzleByPause = false;
		
        base.Enter(stateFrom);
		
		Singleton<UIManager>.Instance.ShowMenu(UIGameDesc.Menu.PAUSE_BUTTON.Val(), true);
		_stateFrom = stateFrom;
		
		StartCoroutine(Setup());
		
        ExitInProgress = false;

		// Affichage des BrainChallenge via le HUD
		if (stateFrom is BrainState)
		{
			if ((Singleton<BrainMgr>.Instance.GetCurrentQuestion().state != BrainQuestion.State.Finished) || (Singleton<BrainMgr>.Instance.GetCurrentQuestion().prevState == BrainQuestion.State.Finished) || (Singleton<BrainMgr>.Instance.GetCurrentQuestion().EndBehaviour == BrainQuestion.Behaviour.GOTO_GAME))
			{
				Singleton<UIManager>.Instance.ShowMenu(UIGameDesc.Menu.BRAIN_QUESTION.Val(), true);
			}
			else
			{
				if (MainHUD.instance.Folded)	// If hud folded, unfold for brain challenge
					MainHUD.instance.ToggleFold();
			}
			if (Singleton<BrainMgr>.Instance.GetCurrentQuestion().state == BrainQuestion.State.Finished)
				Singleton<BrainMgr>.Instance.GetCurrentQuestion().prevState = BrainQuestion.State.Finished;
		}
    }

    protected virtual IEnumerator Setup()
    {
		GameObject stateCamera = config != null? config.camera : null;

		if ((stateCamera != null) && (stateCamera.GetComponent<Camera>() != null))
		{
			CameraUtils.SetMainCam(stateCamera, this, CameraUtils.METHOD.REPLACE_COMPONENTS, CameraUtils.DEFFERED.YES);
		}
		// Initiate HUD
		SetupHUD(true);
		// Set cursor
		SetCursor(!uiFlags.HasProperty(EABCUIStateFlags.NoDynamicCursor));    // No cursor changing in navigation state

		if( Singleton<ABCGameConfigurator>.Instance.ExitPreparationFinished != null )
		{
			Singleton<ABCGameConfigurator>.Instance.ExitPreparationFinished();
			Singleton<ABCGameConfigurator>.Instance.ExitPreparationFinished = null;
		}

		// Now start fade in
		if( Singleton<ABCGameConfigurator>.Instance.ActionStateTransition == false )
		{
			StartFadeIn();
		}
		else
		{
			m_bWaitingFadeIn = true;
		}

		OnReady();
		
        yield return null;
    }

    public void SetupHUD(bool enabled)
    {
    	MainHUD mainHUD = HUDManager.mainHUDScript;
    	if (mainHUD != null)
    	{
    		bool enableFold = !uiFlags.HasProperty(EABCUIStateFlags.ForceInventory) && !uiFlags.HasProperty(EABCUIStateFlags.HideRightPanel); // uses to fold-unfold the hud
    		bool enableComponent = !uiFlags.HasProperty(EABCUIStateFlags.HideMainHUD);
    		bool forceInventory = uiFlags.HasProperty(EABCUIStateFlags.ForceInventory);
    		bool hideBottomRightMenu = uiFlags.HasProperty(EABCUIStateFlags.HideBottomRightMenu);
    		
    		if (enableComponent)
    			Singleton<UIManager>.Instance.ShowMenu(UIGameDesc.Menu.MAIN_HUD.Val(), true);
    		else
    			mainHUD.Close();
    		
    	if (uiFlags.HasProperty(EABCUIStateFlags.BandInfosZoom))
    		MainHUD.instance.ShowInfos(4);
		else if (uiFlags.HasProperty(EABCUIStateFlags.BandInfosPuzzle))
			MainHUD.instance.ShowInfos(1);
		else if ((MainHUD.instance.CurrentPadLeftButtonActivated == -1) || forceInventory || (MainHUD.instance.Folded == false))
			MainHUD.instance.ShowInfos(0);

		if (enableComponent)
		{
            NGUITools.SetActive(mainHUD.bottomRightMenu, !hideBottomRightMenu && enabled);
            NGUITools.SetActive(mainHUD.rightPanelContainer, !uiFlags.HasProperty(EABCUIStateFlags.HideRightPanel) && enabled);
            NGUITools.SetActive(mainHUD.foldButton.gameObject, enableFold && enabled);
    		NGUITools.SetActive(mainHUD.inventoryParent, (forceInventory || !hideBottomRightMenu) && enabled);

			mainHUD.LockInventory(forceInventory && enabled);
			MainHUD.instance.UpdateInventory();
		}
    	}
    }

    protected virtual void ShowGameModeTitle()
    {
        GameModeTitleHUD title = Singleton<UIManager>.Instance.GetMenu<GameModeTitleHUD>(UIGameDesc.Menu.GAMEMODE_TITLE.Val());
        title.ShowIntroduction(titleLoc);
    }

    
    private void SetCursor(bool allowContext)
    {
		// Set Player Cursor context state
		if (mCursor)
			mCursor.contextCursorEnabled = allowContext;
    }
    
    protected override void Exit(FSMState stateTo)
    {
		base.Exit(stateTo);
		Singleton<UIManager>.Instance.CloseAll();
    }
	
	// Call when fade is trigger first
	public void LoadingFadeTerminated(FADE fade)
	{
		FadeTerminated(fade);
	}
	
	// Called when fade effect is terminated
	public virtual void FadeTerminated(FADE fade)
	{
		if (fade == FADE.IN)
		{
			m_bWaitingFadeIn = false;
			// Allows user interactions once the game's been faded in
			if (mStateHandler)
			{
				mStateHandler.interactionIsOff = false;
			}
			if(HUDManager.mainHUDScript != null)
			{
				HUDManager.mainHUDScript.ManageButtonActivation(true);
			}
			if(Singleton<ABCGameConfigurator>.Instance.ExitFadeInPreparationFinished != null)
			{
				Singleton<ABCGameConfigurator>.Instance.ExitFadeInPreparationFinished();
				Singleton<ABCGameConfigurator>.Instance.ExitFadeInPreparationFinished = null;
			}
		}
	}

	protected virtual void StartFadeIn()
	{
		Fade.Start(FADE.IN, ABC_GameMode.FadeDuration, FadeTerminated);
	}

    public void FadeIn(float m_fadeInLevelDuration)
    {
        Fade.Start(FADE.IN, m_fadeInLevelDuration, LoadingFadeTerminated);
    }

}
} //namespace
