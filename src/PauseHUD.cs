/*
 * Runs a pause overlay with two option pages, one for audio volumes and one for controls, above a
 * bottom row of action buttons whose entry 3 is the auto-help button. Awake creates a vertical and
 * a horizontal NavigationInput. OnEnable calls Init, which opens the volume page; each page copies
 * its own vertical list and installs its own pair of handlers, and each vertical move rebuilds the
 * horizontal list from the selected row. Sliders and toggles write straight into ABCOptions, which
 * OnButton_Pause saves before closing the menu. Update shows the stored options once after
 * enabling, watches for close inputs, pad loss and page switches, and refreshes the auto-help
 * cooldown display.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AC;
using Galnovo;

public class PauseHUD : GameUI
{
	/// <summary>
	/// Language toggles in the same order as the LANG values; a toggle's index is passed to the
	/// language setters as is.
	/// </summary>
	[HideInInspector]
	public List<UIToggle>	languages		= new List<UIToggle>();
	public UIToggle 		subOn			= null;
	public UIToggle 		subOff			= null;
	public GameObject		SkipButton		= null;
	public UISlider			musicSlider		= null;
	public UISlider 		speechSlider	= null;
	public UISlider 		sfxSlider		= null;
	public UISlider 		sensitivitySlider		= null;
    private UILabel timerLabel;
    /// <summary>
    /// Filled in Awake and used by the volume setters, ReflectOptions and OnButton_Pause; it and
    /// m_gameOptions are both taken from ABCOptions.Get().
    /// </summary>
    private ABCOptions		mGameOptions	= null;
	/// <summary>
	/// Set in OnEnable and cleared after the first Update has run ReflectOptions; while it is true,
	/// the volume and subtitle handlers return at once, so no slider or toggle callback can write
	/// values back into the options.
	/// </summary>
	private bool			bSetup			= false;

	#region Controller Navigation

	public NavigationInput				navigationInputV = null;
	/// <summary>
	/// Rows of the active page, top to bottom; indices 0 to 2 are page rows and index 3 is the
	/// bottom row. This list is always a copy of navigationVVolume or navigationVControls, so
	/// trimming it leaves the source lists intact.
	/// </summary>
	public List<GameObject>				navigationButtonsV;
	public NavigationInput				navigationInputH = null;
	/// <summary>
	/// Entries of the row currently selected vertically; rebuilt by the vertical handlers on each
	/// move.
	/// </summary>
	public List<GameObject>				navigationButtonsH;
	public List<GameObject> navigationVVolume;
	/// <summary>
	/// Volume-page row elements at 0 to 2 (music, speech, sfx sliders) followed by the bottom-row
	/// entries at 3 and up.
	/// </summary>
	public List<GameObject> navigationButtonsVolume;
	public List<GameObject> navigationVControls;
	/// <summary>
	/// Control-page row elements: 0 is the invert-Y toggle, 1 the invert-X toggle and 2 the
	/// sensitivity slider.
	/// </summary>
	public List<GameObject> navigationButtonControls;
	/// <summary>
	/// Filled lazily by Init and the control handlers; OnSensibilityChanged writes nothing until
	/// one of them has run.
	/// </summary>
	private ABCOptions m_gameOptions = null;

	public Color normalTextColor = new Color(1, 1, 1, 1);
	public Color highlightedTextColor = new Color(1, 0, 0, 1);
	private bool currentPageIsVolumePage = true;

	public GameObject ButtonControls;
	public GameObject autoHelpTimer;

	private List<string> padNames = new List<string> ();
	public bool isPadConnected = true;

	/// <summary>
	/// Last known vertical index; 3 means the bottom row, and Update clears hover on bottom-row
	/// buttons whenever this is not 3.
	/// </summary>
	public int selectedVButton = 0;
	public int selectedHButton = 0;

	public GameObject volumePage;
	public GameObject controlPage;

	private ABC_Cinematic_GameMode gameMode;
	private UIButton autoHelpButton;
	
	private void OnButtonHVolume(AnimationOrTween.Trigger trigger, GameObject button)
	{
		// All four navigation handlers return at once under mouse input, so mouse clicks go
		// straight to the widgets' own callbacks.
		if (!StateHandler.PadInput)
		{return;}
		if (button == null)
		{return;}
		UISlider slider = button.GetComponent<UISlider>();
		
		// Read before the switch because it picks which volume the slider drives; case 0 is music,
		// 1 speech, 2 sfx.
		selectedVButton = navigationInputV.GetSelectedButton();
		
		if (trigger == AnimationOrTween.Trigger.OnActivateTrue && slider != null)
		{
			// Each pad press steps the slider by 0.1 and clamps it to 0..1, so 0.95 becomes 1.0
			// rather than 1.05.
			slider.value = Mathf.Clamp01(slider.value + 0.1f);
			
			switch (selectedVButton)
			{
			case 0:
				SetMusicVolume(slider.value);
				break;
			case 1:
				SetSpeechVolume(slider.value);
				break;
			case 2:
				SetSfxVolume(slider.value);
				break;
			}
		}
		else if (trigger == AnimationOrTween.Trigger.OnActivateFalse && slider != null)
		{
			slider.value = Mathf.Clamp01(slider.value - 0.1f);
			
			switch (selectedVButton)
			{
			case 0:
				SetMusicVolume(slider.value);
				break;
			case 1:
				SetSpeechVolume(slider.value);
				break;
			case 2:
				SetSfxVolume(slider.value);
				break;
			}
		}
		
		selectedHButton = navigationInputH.GetSelectedButton();
	}

	private void OnButtonVVolume(AnimationOrTween.Trigger trigger, GameObject button)
	{
		if (!StateHandler.PadInput)
		{return;}
		if (navigationInputV == null || navigationButtonsV.Count == 0)
		{return;}
		// Rebuilds the horizontal row from the newly selected vertical entry: rows 0 to 2 each
		// hold one slider, and row 3 holds the bottom-row buttons.
		int state = navigationInputV.GetSelectedButton();

		if (state >= 0 && state <= 2)
		{
			navigationButtonsH.Clear();
			navigationButtonsH.Add(navigationButtonsVolume[state]);
			
			// The horizontal navigator is rebuilt only when the vertical selection really changed,
			// so repeated hover or activate events on one row keep the horizontal selection.
			if (state != selectedVButton)
			{UpdateHNavigationInputs(-1);}
		}
		else if (state == 3)
		{
			navigationButtonsH.Clear();
			// In cinematic mode the bottom row takes entries 4, 5 and 6; otherwise entries 4 and
			// 5, led by the auto-help entry 3 only when it is off cooldown and available.
			if (gameMode)
			{
				navigationButtonsH.Add(navigationButtonsVolume[4]);
				navigationButtonsH.Add(navigationButtonsVolume[5]);
				navigationButtonsH.Add(navigationButtonsVolume[6]);
			}
			else
			{
				if (!AutoHelpIsOnCooldown() && AutomaticHelp.Instance.IsAvailable())
				{
					navigationButtonsH.Add(navigationButtonsVolume[3]);
				}
				navigationButtonsH.Add(navigationButtonsVolume[4]);
				navigationButtonsH.Add(navigationButtonsVolume[5]);
			}

			if (state != selectedVButton)
			{UpdateHNavigationInputs(-1);}
		}
		
		selectedVButton = navigationInputV.GetSelectedButton();
		
		UILabel buttonLabel = null;
		if (button != null) { buttonLabel = button.GetComponent<UILabel>();	}
		
		// Labels that carry a UIButton are left alone; only plain text rows get the hover colours.
		bool isButton = (button != null && button.GetComponentInChildren<UIButton>() != null);
		
		if (!isButton && buttonLabel != null)
		{
			if (trigger == AnimationOrTween.Trigger.OnHoverTrue || trigger == AnimationOrTween.Trigger.OnHoverFalse)
				buttonLabel.color = trigger == AnimationOrTween.Trigger.OnHoverTrue ? highlightedTextColor : normalTextColor;
		}
	}

	private void OnButtonHControls(AnimationOrTween.Trigger trigger, GameObject button)
	{
		if (!StateHandler.PadInput)
		{return;}
		if (button == null)
		{return;}
		UISlider slider = button.GetComponent<UISlider>();
		
		// On the control page only row 2 (sensitivity) is a slider, so pad presses on the invert
		// toggles of rows 0 and 1 move no option.
		selectedVButton = navigationInputV.GetSelectedButton();
		
		if (trigger == AnimationOrTween.Trigger.OnActivateTrue && slider != null)
		{
			slider.value = Mathf.Clamp01(slider.value + 0.1f);
			
			switch (selectedVButton)
			{
			case 2:
				SetSensitivity(slider.value);
				break;
			}
		}
		else if (trigger == AnimationOrTween.Trigger.OnActivateFalse && slider != null)
		{
			slider.value = Mathf.Clamp01(slider.value - 0.1f);
			
			switch (selectedVButton)
			{	
			case 2:
				SetSensitivity(slider.value);
				break;
			}
		}
		
		selectedHButton = navigationInputH.GetSelectedButton();
	}
	
	private void OnButtonVControls(AnimationOrTween.Trigger trigger, GameObject button)
	{
		if (!StateHandler.PadInput)
		{return;}
		int state = navigationInputV.GetSelectedButton();
		
		UILabel buttonLabel = null;
		// Unlike the volume handler, this colours a label found in the button's children and does
		// so before the null checks below.
		if (button != null) { buttonLabel = button.GetComponentInChildren<UILabel>();	}

		bool isButton = (button != null && button.GetComponentInChildren<UIButton>() != null);

		if (!isButton && buttonLabel != null)
		{
			if (trigger == AnimationOrTween.Trigger.OnHoverTrue || trigger == AnimationOrTween.Trigger.OnHoverFalse)
				buttonLabel.color = trigger == AnimationOrTween.Trigger.OnHoverTrue ? highlightedTextColor : normalTextColor;
		}

		if (navigationInputV == null || navigationButtonsV.Count == 0)
		{return;}

		if (state >= 0 && state <= 2)
		{
			navigationButtonsH.Clear();
			// The row's single horizontal entry comes from navigationButtonControls, while the
			// bottom row still uses the volume list's entries 3 to 6.
			navigationButtonsH.Add(navigationButtonControls[state]);

			if (state != selectedVButton)
			{UpdateHNavigationInputs(-1);}
		}
		else if (state == 3)
		{
			navigationButtonsH.Clear();
			if (gameMode)
			{
				navigationButtonsH.Add(navigationButtonsVolume[4]);
				navigationButtonsH.Add(navigationButtonsVolume[5]);
				navigationButtonsH.Add(navigationButtonsVolume[6]);
			}
			else
			{
				if (!AutoHelpIsOnCooldown() && AutomaticHelp.Instance.IsAvailable())
				{
					navigationButtonsH.Add(navigationButtonsVolume[3]);
				}
				navigationButtonsH.Add(navigationButtonsVolume[4]);
				navigationButtonsH.Add(navigationButtonsVolume[5]);
			}

			if (state != selectedVButton)
			{UpdateHNavigationInputs(-1);}
		}
		
		selectedVButton = navigationInputV.GetSelectedButton();
	}
	
	private void SwapNavigationV()
	{
		// Exchanges the first three entries between the volume and control lists, both vertical
		// and row lists; every one of the four lists needs at least three entries.
		for (int i = 0; i < 3; ++i)
		{
			GameObject tmp = navigationButtonsV[i];
			navigationButtonsV[i] = navigationVControls[i];
			navigationVControls[i] = tmp;
			
			tmp = navigationButtonsVolume[i];
			navigationButtonsVolume[i] = navigationButtonControls[i];
			navigationButtonControls[i] = tmp;
		}
	}
	
	public void OnShowVolumePage()
	{
		controlPage.SetActive(false);
		volumePage.SetActive(true);
		
		// Works on a copy so that the RemoveAt below never shrinks navigationVVolume itself.
		navigationButtonsV = CopyButtonList(navigationVVolume);

		// When auto-help cannot be used (cinematic or cutscene state, cooldown, or unavailable)
		// the button is disabled and vertical entry 3 is swapped for bottom-row entry 4, so the
		// pad lands on a usable button; UpdateAutoHelpTimer swaps them back once help becomes
		// usable.
		if (isCinematicAndReconstitution || AutoHelpIsOnCooldown() || !AutomaticHelp.Instance.IsAvailable())
		{
            SetAutoHelpButtonGrey(false);
			navigationButtonsV.RemoveAt(3);
			navigationButtonsV.Add(navigationButtonsVolume[4]);
		}
        else
        {
            SetAutoHelpButtonGrey(true);
        }

		// Swapping delegates makes the same two navigators drive whichever page is shown.
		navigationInputV.@delegate = new NavigationInput.OnButton(OnButtonVVolume);
		navigationInputH.@delegate = new NavigationInput.OnButton(OnButtonHVolume);
		
		UpdateVNavigationInputs(0);
		UpdateHNavigationInputs(-1);
		
        navigationInputV.DisableButtonHighlight();
        navigationInputH.DisableButtonHighlight();

		// With a pad the first row is selected at once; without one the highlight is left to the
		// mouse.
		if (isPadConnected)
		{
            navigationInputV.SetSelectedButton(0, true);
		}
		else
		{
			navigationInputV.EnableButtonHighlight();
		}
	}

	public void OnShowControlPage()
	{
		controlPage.SetActive(true);
		volumePage.SetActive(false);

		// Same sequence as OnShowVolumePage, but with the control rows and the control handlers.
		navigationButtonsV = CopyButtonList(navigationVControls);

		if (isCinematicAndReconstitution || AutoHelpIsOnCooldown() || !AutomaticHelp.Instance.IsAvailable())
		{
            SetAutoHelpButtonGrey(false);
			navigationButtonsV.RemoveAt(3);
			navigationButtonsV.Add(navigationButtonsVolume[4]);
		}
        else
        {
            SetAutoHelpButtonGrey(true);
        }
		
		navigationInputV.@delegate = new NavigationInput.OnButton(OnButtonVControls);
		navigationInputH.@delegate = new NavigationInput.OnButton(OnButtonHControls);
		
		UpdateVNavigationInputs(0);
		UpdateHNavigationInputs(-1);
		
        navigationInputV.DisableButtonHighlight();
        navigationInputH.DisableButtonHighlight();

		if (isPadConnected)
		{
            navigationInputV.SetSelectedButton(0, true);
		}
		else
		{
			navigationInputV.EnableButtonHighlight();
		}
	}

	private void Init()
	{
		if (!isCinematicAndReconstitution)
		{
			// Outside cinematic and cutscene states a list of exactly six entries loses its last
			// entry; a list of any other length is left as it is.
			if (navigationButtonsVolume.Count == 6)
				navigationButtonsVolume.RemoveAt(navigationButtonsVolume.Count - 1);
		}
		// enable the mouse in ABC_Cinematic_GameMode if needed
		else if (!StateHandler.PadInput)
		{
			PlayerInput.instance.cursorIsLocked = false;
			StateHandler.instance.cursorIsOff = false;
		}

		GetPadNames();

        // A pad lost since the last check has its highlights cleared; a pad found again only sets
        // the flag.
        if(padNames.Count < 1 && isPadConnected == true)
		{
            navigationInputH.DisableButtonHighlight();
            navigationInputV.DisableButtonHighlight();

			DisableButtonHighlight();

            isPadConnected = false;
        }
		else if (padNames.Count >= 1 && isPadConnected == false)
		{
			isPadConnected = true;
		}
		
		// The horizontal navigator is recreated here, starting with just the music slider, before
		// OnShowVolumePage installs its delegate.
		navigationInputH = new NavigationInput ();
		navigationButtonsH = new List<GameObject>();
		navigationButtonsH.Add(navigationButtonsVolume[0]);

        navigationInputV.DisableButtonHighlight();
        navigationInputH.DisableButtonHighlight();

		UpdateVNavigationInputs(0);
		UpdateHNavigationInputs(-1);
		
		currentPageIsVolumePage = true;
		OnShowVolumePage();

		if (m_gameOptions == null) { m_gameOptions = ABCOptions.Get(); }

		// The toggles' starting states mirror the stored invert options; index 1 is invert X and
		// index 0 invert Y.
		UIToggle invertXToggle = navigationButtonControls[1].GetComponent<UIToggle>();
		UIToggle invertYToggle = navigationButtonControls[0].GetComponent<UIToggle>();

		invertXToggle.startsActive = m_gameOptions.abcOptions.invertX;
		invertYToggle.startsActive = m_gameOptions.abcOptions.invertY;
	}
	
	private void	SetSfxVolume(float _volume)
	{
		AudioSourceManager.SetVolume(AudioSourceCategory.SFX, _volume);
		mGameOptions.optionsData.sfxVolume = _volume;
		// Music and sfx are also pushed through mGameOptions.SetVolume; speech is only applied to
		// the Voice category and stored.
		mGameOptions.SetVolume(SoundType.SFX);
	}
	
	private void	SetMusicVolume(float _volume)
	{
		AudioSourceManager.SetVolume(AudioSourceCategory.Music, _volume);
		mGameOptions.optionsData.musicVolume = _volume;
		mGameOptions.SetVolume(SoundType.Music);
	}
	
	private void	SetSpeechVolume(float _volume)
	{
		AudioSourceManager.SetVolume(AudioSourceCategory.Voice, _volume);
		mGameOptions.optionsData.speechVolume = _volume; 
	}
	
	private void	SetSensitivity(float _sensitivity)
	{
		mGameOptions.abcOptions.sensitivity = _sensitivity;
	}

	#endregion controller navigation
	
	private bool isCutscene
	{
		// Matches CutsceneState and any type derived from it.
		get { return (GameManager.Instance.GameMode.CurrentState is CutsceneState);	}
	}
	private bool isCinematicAndReconstitution
	{
		// Uses `is`, so derived states also count, unlike isCinematic below, which compares exact
		// types.
		get { return ((GameManager.Instance.GameMode.CurrentState is CinematicState) || (GameManager.Instance.GameMode.CurrentState is CutsceneState));	}
	}

    private bool isCinematic
    {
        // Exact type comparison: a state derived from CinematicState or CutsceneState does not
        // match.
        get { return ((GameManager.Instance.GameMode.CurrentState.GetType() == typeof(CinematicState)) || (GameManager.Instance.GameMode.CurrentState.GetType() == typeof(CutsceneState))); }
    }

	protected override void OnEnable()
	{
		// Must be set before Init and the slider callbacks run, so that values set during setup
		// are not written back; Update clears it after ReflectOptions.
		bSetup = true;
		base.OnEnable();

	    // Fetched before Init because OnShowVolumePage, reached from Init, calls
	    // SetAutoHelpButtonGrey on it.
	    autoHelpButton = navigationButtonsVolume[3].GetComponent<UIButton>();


        gameMode = GameManager.Instance.GameMode as ABC_Cinematic_GameMode;
		
		// While paused in a SyntheState its elements are hidden; OnDisable shows them again.
		SyntheState syntheState = GameManager.Instance.GameMode.CurrentState as SyntheState;
		if (syntheState && syntheState.SyntheReference)
		{
			syntheState.SyntheReference.ShowSyntheElements(false);
		}

		Init();

        autoHelpTimer.SetActive(true);

		// The pad control hints are shown only under pad input.
		if (StateHandler.PadInput)
		{
			ButtonControls.SetActive(true);
		}
		else
		{
			ButtonControls.SetActive(false);
		}

	}
	
	/// <summary>
	/// Copies the stored options into the four sliders; runs once, in the first Update after
	/// OnEnable.
	/// </summary>
	private void 	ReflectOptions()
	{
		musicSlider.value = mGameOptions.optionsData.musicVolume;
		speechSlider.value = mGameOptions.optionsData.speechVolume;
		sfxSlider.value = mGameOptions.optionsData.sfxVolume;
		sensitivitySlider.value = mGameOptions.abcOptions.sensitivity;
	}
	protected override void OnDisable()
	{
		base.OnDisable();

		SyntheState syntheState = GameManager.Instance.GameMode.CurrentState as SyntheState;
		if (syntheState && syntheState.SyntheReference)
			syntheState.SyntheReference.ShowSyntheElements(true);
	}


	protected override void	Awake()
	{
		base.Awake();
		mGameOptions = ABCOptions.Get();

		// Both navigators exist before OnEnable; the vertical one starts from navigationButtonsV
		// as set in the scene.
		navigationInputV = new NavigationInput ();
		navigationInputH = new NavigationInput ();
		navigationButtonsH = new List<GameObject>();
		navigationButtonsH.Add(navigationButtonsVolume[0]);

		UpdateVNavigationInputs(0);
		UpdateHNavigationInputs(-1);
	}
	
	private void UpdateVNavigationInputs(int buttonIndex)
	{
		// The navigator gets its own list, so later edits to navigationButtonsV do not reach it
		// until this is called again.
		List<GameObject> verticalButtons = new List<GameObject>();
		
		foreach (GameObject button in navigationButtonsV)
		{
			verticalButtons.Add(button);
		}
		
		navigationInputV.Init(verticalButtons, true, 17);
		
		// An index of -1 rebuilds the navigator without choosing a button.
		if (buttonIndex != -1)
		{
			navigationInputV.SetSelectedButton(buttonIndex, true);
		}
	}
	
	private void UpdateHNavigationInputs(int buttonIndex)
	{
		List<GameObject> horizontalButtons = new List<GameObject>();
		
		foreach (GameObject button in navigationButtonsH)
		{
			horizontalButtons.Add(button);
		}
		
		// Same copy-then-Init pattern as the vertical navigator, with its own Init arguments.
		navigationInputH.Init(horizontalButtons, true, 34);

		if (buttonIndex != -1)
		{navigationInputH.SetSelectedButton(buttonIndex, true);}
	}


    protected void Start()
    {
        if (SkipButton)
        {
            // Exact type check: the skip button appears only when the game mode is exactly
            // ABC_Cinematic_GameMode, while the gameMode field also accepts derived modes.
            if (GameManager.Instance.GameMode.GetType() == typeof(ABC_Cinematic_GameMode))
            {
                SkipButton.SetActive(true);
            }
            else
            {
                SkipButton.SetActive(false);
            }
        }
        // Fetched here, after OnEnable, so UpdateAutoHelpTimer skips the percentage text until
        // Start has run.
        timerLabel = autoHelpTimer.GetComponentInChildren<UILabel>();
    }

	public void		ResumeGameplay()
	{
		Pop(false);
	}
	
	public void		QuitGame()
	{
		// Logs a quit event before any choice is made.
		EventHitBuilder eventHit = new EventHitBuilder().SetEventCategory("HUD").SetEventAction("Pause").SetEventLabel("Quit");
		
		ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);

		ABC_Reconstitution_GameMode rGameMode = GameManager.Instance.GameMode as ABC_Reconstitution_GameMode;
		if (rGameMode)
		{
			ReconstitutionState state = rGameMode.CurrentState as ReconstitutionState;
			// An autoplay reconstitution quits straight to the quest log in the Menus scene, with
			// no prompt.
			if (state.isAutoPlay)
			{
				MenuMode.Menus.SwitchTo(MenuMode.MENU.QUESTLOG);
				ABCGameConfigurator.Instance.menuWhereToGo = 1;
				LoadingManager.LoadLevel("Menus", GameModeForLevel.Instance.GetGameModeForScene("Menus"), "LoadingScreen");
				return;
			}
		}

		GameUI ui = this;

		// The prompt is pushed from the topmost UI when there is one.
		if (topUI != null)
		{
			ui = topUI;	// we need the top ui to have the good parent in the UIManager
		}

		ui.PushUI(UIGameDesc.Menu.PROMPT, false);
		PopupYesNo prompt = Galnovo.UIManager.Instance.GetMenu<PopupYesNo>(UIGameDesc.Menu.PROMPT.Val());
		prompt.@delegate = new PopupYesNo.OnButton(OnConfirmationPopup);
		prompt.text = LocalizationManager.GetTranslationByKey("menu_main_pup_quit_pc");

		// In a cinematic under mouse input the cursor is freed so the prompt can be clicked;
		// OnButton_Pause locks it again.
		if (isCinematic && !StateHandler.PadInput)
		{
			StateHandler.instance.cursorIsOff = false;
			PlayerInput.instance.cursorIsLocked = false;
		}
	}
	
	private void		OnConfirmationPopup(PopupYesNo popup, PopupYesNo.BUTTON button)
	{
		if (button == PopupYesNo.BUTTON.YES)
		{
			ABC_GameMode iGameMode = GameManager.Instance.GameMode as ABC_GameMode;
			if (iGameMode)
			{
				if (Profils.current != null)
				{
					// Queued notifications are cleared before leaving the game, when a profile
					// exists.
					Profils.current.datas.ResetNotificationQueues();
				}

				iGameMode.QuitGame(MenuMode.MENU.MAIN);
			}
		}
		else
		{
			// "No" pops the topmost UI, which is the prompt pushed by QuitGame.
			topUI.Pop(false);
		}
	}

    public void OnButtonHelp()
    {
        PushUI(UIGameDesc.Menu.HELP, false);

		EventHitBuilder eventHit = new EventHitBuilder().SetEventCategory("HUD").SetEventAction("Pause").SetEventLabel("Help");
		
		ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);
    }

	public void		Skip()
	{
		EventHitBuilder eventHit = new EventHitBuilder().SetEventCategory("HUD").SetEventAction("Pause").SetEventLabel("Skip");
		
		ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);

		// Logging happens even when the mode has no skip; gameMode is null outside
		// ABC_Cinematic_GameMode and its derived types.
		if (gameMode != null)
		{
			gameMode.Skip();
		}
	}
	
	/// <summary>
	/// Closes the pause menu: saves preferences, pops the PAUSE menu, resumes the cutscene and all
	/// three audio categories, and in cinematics under mouse input locks the cursor again.
	/// </summary>
	public void		OnButton_Pause()
	{
		mGameOptions.SavePrefs();
        Galnovo.UIManager.Instance.GetMenu<GameUI>(UIGameDesc.Menu.PAUSE.Val()).Pop(false);

		if (gameMode != null)
		{
			gameMode.PauseCutScene(false);
		}
		
		AudioSourceManager.Pause(AudioSourceCategory.Voice, false);
		AudioSourceManager.Pause(AudioSourceCategory.Music, false);
		AudioSourceManager.Pause(AudioSourceCategory.SFX, false);

		if (isCinematic && !StateHandler.PadInput)
		{
			StateHandler.instance.cursorIsOff = true;
			PlayerInput.instance.cursorIsLocked = true;
		}
	}
	
	private void	Update()
	{
		// The platform check applies only to the right mouse button; scroll down, ButtonRight and
		// ButtonStart close the menu on every platform.
		if (Input.GetButtonDown("Menu") || Input.GetKeyDown(KeyCode.Escape) ||
		    ((QASettings.platformType == PLATFORM_TYPE.DESKTOP) && Input.GetMouseButtonUp(1) ||
		 Input.GetAxis("Mouse ScrollWheel") < 0 || InputMatching.GetButtonUp(InputMatching.InputKey.ButtonRight) || InputMatching.GetButtonDown(InputMatching.InputKey.ButtonStart)))
		{
			OnButton_Pause();
		}

		if (bSetup)
		{
			ReflectOptions();
			bSetup = false;
		}

		// Pad connection is polled each frame under pad input; losing the pad returns early, so
		// navigation and the auto-help timer skip that frame.
		if (StateHandler.PadInput)
		{
			GetPadNames();
			
            if(padNames.Count < 1 && isPadConnected == true)
			{
                navigationInputH.DisableButtonHighlight();
                navigationInputV.DisableButtonHighlight();
				
				DisableButtonHighlight();
				
                isPadConnected = false;
                return;
            }
			else if (padNames.Count >= 1 && isPadConnected == false)
			{
				isPadConnected = true;
			}
			
			GetNavigationTabInput();
			navigationInputH.Update();
			navigationInputV.Update();
			
			// Away from the bottom row, hover is cleared from its buttons each frame, so a hidden
			// mouse cursor cannot leave one highlighted.
			if (selectedVButton != 3)
			{
				if (isPadConnected)
				{
					DisableButtonHighlight();
				}
			}
		}

        UpdateAutoHelpTimer();
	}
	
	private void	GetNavigationTabInput()
	{
		if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonTriggerLU) || InputMatching.GetButtonDown(InputMatching.InputKey.ButtonTriggerRU))
		{
			if (StateHandler.PadInput)
			{
				// Either shoulder button flips between the two pages; the flag flips after the new
				// page is shown.
				if (currentPageIsVolumePage)
				{
					OnShowControlPage();
				}
				else
				{
					OnShowVolumePage();
				}
				
				currentPageIsVolumePage = !currentPageIsVolumePage;
			}
		}
	}
	
	/// <summary>
	/// Sends an OnHover false notice to bottom-row entries 3 to 5, and to entry 6 in cinematic
	/// mode.
	/// </summary>
	private void	DisableButtonHighlight()
	{
		// Prevent the Mouse from highlighting buttons when hidden
		UICamera.Notify(navigationButtonsVolume[3], "OnHover", false);
		UICamera.Notify(navigationButtonsVolume[4], "OnHover", false);
		UICamera.Notify(navigationButtonsVolume[5], "OnHover", false);
		if (gameMode)
			UICamera.Notify(navigationButtonsVolume[6], "OnHover", false);
	}

	//=============================================//

	public void		OnLangSelect()
	{
		// The first toggle that is on wins; its index is used as the LANG value, and every
		// localized widget is told to refresh.
		for (int index = 0; index < languages.Count; ++index)
		{
			UIToggle lang = languages[index] != null ? languages[index] : null;
			
			if (lang != null && lang.value)
			{
				Options.SetLanguage(index);
				LocalizationManager.Instance.ChangeLang((LANG)index);
				UIRoot.Broadcast("OnLocalize");
				break ;
			}
		}
	}
	
	public void OnToggleSubtitlesOn()
	{
		SetSubtitles(true);
	}
	public void OnToggleSubtitlesOff()
	{
		SetSubtitles(false);
	}
	private void SetSubtitles(bool _enabled)
	{
		// Ignored during setup so the initial toggle states are not saved back.
		if (bSetup)
			return ;
		
		mGameOptions.optionsData.showSubtitles = _enabled;
	}
	
	public void		OnSfxVolumeChanged()
	{
		if (bSetup)
			return ;

		// UIProgressBar.current is the slider whose change fired this callback.
		float volume = UIProgressBar.current.value;
		AudioSourceManager.SetVolume(AudioSourceCategory.SFX, volume);
		mGameOptions.optionsData.sfxVolume = volume;
		mGameOptions.SetVolume(AC.SoundType.SFX);
	}
	
	public void		OnMusicVolumeChanged()
	{
		if (bSetup)
			return ;
		
		float volume = UIProgressBar.current.value;
		AudioSourceManager.SetVolume(AudioSourceCategory.Music, volume);
		mGameOptions.optionsData.musicVolume = volume;
		mGameOptions.SetVolume(AC.SoundType.Music);
	}
	
	public void		OnSpeechVolumeChanged()
	{
		if (bSetup)
			return ;
		
		float volume = UIProgressBar.current.value;
		AudioSourceManager.SetVolume(AudioSourceCategory.Voice, volume);
		mGameOptions.optionsData.speechVolume = volume; 
	}
	
	public void		OnSelectPadInput()
	{
		if (m_gameOptions == null) { m_gameOptions = ABCOptions.Get(); }
		// Switches the game to pad input and stores that choice, then selects the first row with
		// the pad highlight.
		StateHandler.instance.ChangeInputMethod(true);
		m_gameOptions.abcOptions.pad = true;
		navigationInputV.DisableButtonHighlight();
		navigationInputV.SetSelectedButton(0, true);
	}

	public void		OnSelectMouseInput()
	{
		if (m_gameOptions == null) { m_gameOptions = ABCOptions.Get(); }
		StateHandler.instance.ChangeInputMethod(false);
		m_gameOptions.abcOptions.pad = false;
		navigationInputV.EnableButtonHighlight();
	}

    public void OnAideAutoButton()
    {
       	// The pause menu is closed before the auto-solve starts.
       	OnButton_Pause();
		MainHUD iMainHUD = FindObjectOfType<MainHUD>();
		if (iMainHUD != null)
		{
			iMainHUD.OnButton_AutoSolve();
		}
    }

	public void		OnInvertYAxis(bool state)
	{
		if (m_gameOptions == null) { m_gameOptions = ABCOptions.Get(); }

		// The stored value comes from the toggle's own state, not from the state parameter.
		UIToggle invertYToggle = navigationButtonControls[0].GetComponent<UIToggle>();
		if (m_gameOptions != null && m_gameOptions.abcOptions != null) { m_gameOptions.abcOptions.invertY = invertYToggle.value; }

		ObservationState observationState = GameManager.Instance.GameMode.CurrentState as ObservationState;
		// When observation is active its last mouse position is cleared after the axis flips.
		if (observationState != null) { observationState.ClearLastMousePosition(); }
	}
	
	public void		OnInvertXAxis(bool state)
	{
		if (m_gameOptions == null) { m_gameOptions = ABCOptions.Get(); }
		
		UIToggle invertXToggle = navigationButtonControls[1].GetComponent<UIToggle>();
		if (m_gameOptions != null && m_gameOptions.abcOptions != null) { m_gameOptions.abcOptions.invertX = invertXToggle.value; }

		ObservationState observationState = GameManager.Instance.GameMode.CurrentState as ObservationState;
		if (observationState != null) { observationState.ClearLastMousePosition(); }
	}

	public void		OnSensibilityChanged()
	{
		// No bSetup guard here; m_gameOptions stays null, and the change is dropped, until Init or
		// a control handler has filled it.
		if (m_gameOptions != null)
		{ m_gameOptions.abcOptions.sensitivity = UIProgressBar.current.value; }
	}

	private List<GameObject> CopyButtonList(List<GameObject> sourceButtons)
	{
		List<GameObject> copyButtons = new List<GameObject>();
		
		// Shallow copy: the GameObjects are shared, only the list is new.
		foreach (GameObject button in sourceButtons)
		{
			copyButtons.Add(button);
		}
		return copyButtons;
	}

	private void GetPadNames()
	{
		padNames.Clear();
		
		string[] joysticks = Input.GetJoystickNames();
		
		for (int i = 0; i < joysticks.Length; ++i)
		{
			// Empty or null joystick names are skipped, so only named devices count as connected
			// pads.
			if (joysticks[i] != string.Empty && joysticks[i] != null)
			{padNames.Add(joysticks[i]);}
		}
	}

    private void SetAutoHelpButtonGrey(bool unset)
    {
        // false disables the auto-help button and true enables it.
        if (!unset)
        {
            autoHelpButton.isEnabled = false;
        }
        else
        {
            autoHelpButton.isEnabled = true;
        }
    }

    private bool AutoHelpIsOnCooldown()
    {
        // autoHelp below 1 means still charging; with no profile help is never on cooldown.
        if (Profils.current != null)
            return Profils.current.datas.autoHelp < 1;
        else
            return false;
    }

    private void UpdateAutoHelpTimer()
    {
        if (autoHelpTimer == null)
        {
            return;
        }

		// Usable auto-help hides the timer; the first frame it becomes usable re-enables the
		// button and restores entry 3 in both navigators in place of entry 4.
		if (!isCinematicAndReconstitution && !AutoHelpIsOnCooldown() && AutomaticHelp.Instance.IsAvailable())
        {
            autoHelpTimer.SetActive(false);
            if (autoHelpButton.isEnabled == false)
            {
                SetAutoHelpButtonGrey(true);
                navigationInputV.RemoveButton(navigationButtonsVolume[4]);
                navigationInputV.AddButton(navigationButtonsVolume[3]);
                navigationInputH.AddButton(navigationButtonsVolume[3]);
            }
        }
        else
        {
            if(Profils.current != null && Profils.current.datas != null && timerLabel != null)
            {
                SetAutoHelpButtonGrey(false);
                // Shows the charge as a rounded percentage: an autoHelp of 0.374 gives 37.4, which
                // rounds to 37 and shows as "37%".
                float pourcent = Profils.current.datas.autoHelp * 100;
                pourcent = Mathf.Round(pourcent);
                timerLabel.text = pourcent.ToString() + "%";
            }
        }
    }
}
