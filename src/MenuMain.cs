using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Galnovo;

public class MenuMain : MenuBehaviour
{
    public enum SUB_MENU
	{
        OPTIONS,
		ACHIEVEMENTS,
		EPISODES,
		FACEBOOK,
        DEBUG,
        SHOP,
	};

    private static MenuMain s_Instance = null;

    public static MenuMain instance
    {
        get
        {
            return s_Instance;
        }
    }

    private bool autoPlayLaunched = false;
	
    public GameObject[] mainMenuElements;
    public GameObject socialElement;

    public UILabel profileName;
    public UILabel profileProgression;
    public UILabel profileEgoScore;

    public GameObject[] mobileElements;
    public GameObject androidGameCenter;
    public GameObject iOSGameCenter;
    public GameObject timelineNotification;

    public GameObject shopButton;
    public GameObject xboxHelp; // Will be turned off by default

    public GameObject facebookEndGame;

	public MenuNodes subMenu { get { return m_subMenus; } }
    private MenuNodes m_subMenus = null;

    private UIRoot                      m_uiRoot        = null;

    private UILabel m_egoLabel  = null;
    private UILabel m_egoScore  = null;

    private MenuMainButton		        m_buttonPlay;
    private MenuMainButton	            m_buttonProfil;
    private MenuMainButton		        m_buttonAchievements;
    private MenuMainButton	            m_buttonEpisodes;
    private MenuMainButton	            m_buttonLog;
    private MenuMainButton	            m_buttonOptions;
    private MenuMainButton	            m_buttonFacebook;
    private MenuMainButton	            m_buttonQuit;
    private MenuMainButton              m_buttonDebug;
    private MenuMainButton              m_buttonRateNow;
    private MenuMainButton              m_buttonShop;

    private NavigationInput             navigationInput;
    public List<GameObject>             navigationButtons;

    private string[] padNames;
    bool isPadConnected = true;

    private bool menuSelected = false;

    public bool firstUpdate = true;

    private MobileNativeRateUs mobileRate;

    private static Action<string> bkp;
		
	public void Start()
	{
        if (facebookEndGame)
            facebookEndGame.SetActive(false);

		if( m_subMenus == null )
		{
			m_subMenus = new MenuNodes( gameObject,
				new MenuNode.Desc( (int)SUB_MENU.OPTIONS, "Options" ),
				new MenuNode.Desc( (int)SUB_MENU.ACHIEVEMENTS, "Achievements" ),
				new MenuNode.Desc( (int)SUB_MENU.EPISODES, "Episodes" ),
				new MenuNode.Desc( (int)SUB_MENU.FACEBOOK, "Facebook" ),
				new MenuNode.Desc( (int)SUB_MENU.DEBUG, "Debug" ) );
		}

		m_subMenus.HideAll();
        ABCGameConfigurator.Instance.fromDebugMenu = false;
        UpdateButtonsControllers();
        ShowMainMenuElements(true);
        xboxHelp.SetActive(false);

        if (androidGameCenter) androidGameCenter.SetActive(true);
        if (iOSGameCenter) iOSGameCenter.SetActive(false);

        if (Profils.Instance != null)
            Profils.Instance.mode = Profils.MODE.NORMAL;

        UpdateProfileData();

        AddNavigationInput();
	}

    private static bool firstMenuDisplay = true;
    public void Update()
    {
        selectedVButton = navigationInput.GetSelectedButton();

        //Update Pad
        if (AC.StateHandler.PadInput)
        {
            //Detect disconnection/reconnection of the pad
            padNames = Input.GetJoystickNames();
            if ((!IsOnePadConnected()) && isPadConnected)
            {
                OnPadDisconnected();
                return;
            }
            else if (IsOnePadConnected() && !isPadConnected)
            {
                OnPadReconnected();
            }

            UICamera.Notify(navigationButtons[selectedVButton], "OnHover", true);    
        }
        
        if (navigationInput != null)
        {
         
            if (!menuSelected)
                navigationInput.Update();
        }
        else AddNavigationInput();

        if (!autoPlayLaunched && !Application.isEditor && Config<GameConfiguration>.Instance.autoPlayMode)
        {
            autoPlayLaunched = true;
            StartCoroutine(AutoPlayLaunch());
        }

        if (firstMenuDisplay && !ABCOptions.Get().abcOptions.alreadyRated && !ABCOptions.Get().abcOptions.declinedRate && ABCOptions.Get().abcOptions.numLaunch % 3 == 0)
            OnButtonRateNow();

        firstMenuDisplay = false;
        firstUpdate = false;
    }

    public int selectedVButton;

    private IEnumerator AutoPlayLaunch()
    {
        yield return new WaitForSeconds(5f);
        
        if (Profils.current.datas.progression >= 1f)
        {
            Application.Quit();
        }
        else
        {
            OnButtonPlay();
        }
    }

    bool IsOnePadConnected()
    {
        if (padNames.Length == 0)
            return false;
        else if (padNames.Length == 1 && padNames[0] == String.Empty)
            return false;

        for (int i = 0; i < padNames.Length; ++i)
        {
            if (padNames[i] != String.Empty)
                return true;
        }

        return false;
    }

    void OnPadDisconnected()
    {
        Debug.LogError("Pad Disconnected!");
        isPadConnected = false;
    }

    void OnPadReconnected()
    {
        Debug.LogError("Pad Reconnected!");
        isPadConnected = true;
    }

    void AddNavigationInput()
    {
        navigationInput = new NavigationInput();
        navigationInput.highlightButtonOnNavigation = false;

        List<GameObject> copy = CopyButtonList(navigationButtons);
        copy.RemoveAt(copy.Count - 1);
        navigationButtons[4].SetActive(false);

        navigationInput.Init(copy, true, 17);

        navigationInput.highlightButtonOnNavigation = true;
        navigationInput.@delegate = OnButton;
    }

    //by default, all buttons' hover is false, unless it has to be selected
    private void HideAllUnderline()
    {
        if (navigationButtons != null)
        {
            for (int i = 0; i < navigationButtons.Count; ++i)
            {
                if (navigationButtons[i])
                {
                    UISprite underline = navigationButtons[i].GetComponentInChildren<UISprite>();

                    if (underline != null)
                        underline.enabled = false;
                }
            }
        }
    }

    private void ShowButtonUnderline(GameObject go, bool show)
    {
        if (!AC.StateHandler.PadInput)
        {
            HideAllUnderline();
            
            return;
        }
        
        HideAllUnderline();

        UISprite underline = go.GetComponentInChildren<UISprite>();
        if (underline != null)
        {
            underline.enabled = show;
        }
    }

    void OnButton(AnimationOrTween.Trigger trigger, GameObject button)
    {
        if (trigger == AnimationOrTween.Trigger.OnHoverTrue)
        {
            ShowButtonUnderline(button, true);
        }
        else if (trigger == AnimationOrTween.Trigger.OnHoverFalse)
        {
            ShowButtonUnderline(button, false);
        }

        if (trigger == AnimationOrTween.Trigger.OnClick)
        {
            HideAllUnderline();
        }
    }

	void Awake()
	{
        s_Instance = this;
	}
	
	void OnDestroy()
	{
		if( s_Instance == this )
		{
			s_Instance = null;
		}
	}
    public void OnEnable()
    {
               
        menuSelected = false;
        if (m_buttonPlay != null && m_buttonPlay.button != null)
            m_buttonPlay.button.isEnabled = true;
         
        UpdateProfileData();
        
        if (realOpenning)
        {
            ABC_Menus_GameMode mode = GameManager.Instance.GameMode as ABC_Menus_GameMode;
            if (mode)
                mode.ControlMainMusic(true);

            ABCChartboostManager.Instance.CacheMoreApps();
        }

        HideAllUnderline();

        if (navigationInput == null)
            AddNavigationInput();

        if (navigationInput != null)
        {
            navigationInput.SetSelectedButton(0, AC.StateHandler.PadInput);
            selectedVButton = 0;
            ShowButtonUnderline(navigationButtons[0], true);
            navigationInput.@delegate = OnButton;
        }

        bool showNotification = IsNewVignetteUnlocked();

        DisplayTimelineNotification(showNotification);

        firstUpdate = true;
    }

    void OnDisable()
    {
        base.OnDisable();
    }

    bool IsNewVignetteUnlocked()
    {
        if (Profils.current != null)
        {
            return Profils.current.datas.vignettes.list.Count > 0;
        }

        return false;
    }

    bool IsNewAchievementUnlocked()
    {
        if (Profils.current != null)
        {
            return Profils.current.datas.achievements.list.Count > 0;
        }

        return false;
    }

    bool IsNewReconstitutionUnlocked()
    {
        for (int i = 0; i < 3; i++)
        {
            if (Profils.current != null && Profils.current.datas.IsUnseenReconstitution(i))
            { 
                return true;
            }
        }

        return false;
    }
    
    private void UpdateProfileData()
    {
        if (Profils.current != null)
        {
            Profil currentProfil = Profils.current;

            profileName.text = currentProfil.datas.name;
            int progression = (int)Mathf.Clamp(currentProfil.datas.progression * 100f, 0, 100);
            profileProgression.text = progression + "%";
            profileEgoScore.text = currentProfil.datas.ego.ToString();
            if (progression == 100f && !currentProfil.m_ShareEndDisplayed)
            {
                PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.YES_NO, true);
                if (popup != null)
                {
                    currentProfil.m_ShareEndDisplayed = true;
                    SaveManager.Instance.SaveProfile();
                    popup.style = PopupYesNo.STYLE.YES_NO;
                    popup.text = LocalizationManager.GetTranslationByKey("menu_share_facebookgame");
                    popup.@delegate = OnEndGameShare;
                    popup.DoubleRender(false);
                }
            }
        }
    }

    private void OnEndGameShare(PopupYesNo popup, PopupYesNo.BUTTON button)
    {
        MenuMode.Menus.ShowPopup(MenuMode.POPUP.YES_NO, false);
        if (button == PopupYesNo.BUTTON.NO)
        {
            return;
        }

        OnFacebookEndGame();
    }

    public override void CacheWidgetsDependencies()
    {
        var active = true;
        if (m_uiRoot == null)
        {
            m_uiRoot = WidgetUtility.GetUIRoot(gameObject);
        }
        
		if( m_egoLabel == null )
		{
			m_egoLabel = WidgetUtility.GetWidget<UILabel>( gameObject, "EgoLabel" );
		}

        if (m_egoScore == null)
		{
            m_egoScore = WidgetUtility.GetWidget<UILabel>(gameObject, "EgoScore");
		}

        if (m_buttonPlay == null)
        {
            m_buttonPlay = new MenuMainButton(gameObject, "Button_Play");
        }

        if (m_buttonProfil == null)
        {
            m_buttonProfil = new MenuMainButton(gameObject, "Button_profil");
        }

        if (m_buttonAchievements == null)
        {
            m_buttonAchievements = new MenuMainButton(gameObject, "Button_Achievements");
        }
        
        if (m_buttonEpisodes == null)
        {
            m_buttonEpisodes = new MenuMainButton(gameObject, "Button_Episodes");
        }

        if (m_buttonLog == null)
        {
            m_buttonLog = new MenuMainButton(gameObject, "Button_Log");
        }
        
        if (m_buttonOptions == null)
        {
            m_buttonOptions = new MenuMainButton(gameObject, "Button_Options");
        }

        if (m_buttonFacebook == null)
        {
            m_buttonFacebook = new MenuMainButton(gameObject, "Button_Facebook");
        }

        if (m_buttonQuit == null)
        {
            m_buttonQuit = new MenuMainButton(gameObject, "Button_Exit");
        }

        if (m_buttonDebug == null)
        {
            m_buttonDebug = new MenuMainButton(gameObject, "Button_Debug");
        }

        if (m_buttonRateNow == null)
        {
            m_buttonRateNow = new MenuMainButton(gameObject, "Button_RateNow");
        }
        
        if (m_buttonShop == null)
        {
            m_buttonShop = new MenuMainButton(gameObject, "Button_Shop");
        }

        if (m_buttonQuit != null)
        {
            m_buttonQuit.Show( QASettings.platformType == PLATFORM_TYPE.DESKTOP );
        }

        if (m_buttonShop != null)
        {
            m_buttonShop.Show(QASettings.IsHandHeldDevice() == active);
        }
        
        if (m_buttonRateNow != null)
        {
            m_buttonRateNow.Show( !ABCOptions.Get().abcOptions.alreadyRated );
        }

        if (m_egoScore != null)
		{
            Profil profil = Profils.Instance.activeProfil;

            //Make sure that the object will always display the right number of EGO
            m_egoScore.text = (profil != null ? profil.datas.ego : 0) + " / " + ABCGameConfigurator.MaxEgoPoints;
		}

        CreateLocalizations();
    }

    public void CreateLocalizations()
    {
        MenuLoc.Create(m_buttonPlay, "MENU_MAIN_PLAY");
        MenuLoc.Create(m_buttonProfil, "MENU_PROFILE");
        MenuLoc.Create(m_buttonAchievements, "MENU_MAIN_TROPHY");
        MenuLoc.Create(m_buttonEpisodes, "MENU_MAIN_EPISODE");
        MenuLoc.Create(m_buttonLog, "MENU_MAIN_CARNET");
        MenuLoc.Create(m_buttonOptions, "MENU_MAIN_OPTIONS");
        MenuLoc.Create(m_buttonFacebook, "MENU_MAIN_FACEBOOK");
        MenuLoc.Create(m_buttonQuit, "MENU_PAUSE_QUIT");
        MenuLoc.Create(m_buttonRateNow, "MENU_ASE_RATE_RATENOW");
        
        MenuLoc.Create(m_egoLabel, "MENU_COMMON_EGO"); 
    }
	
	// ------------------------------------------------------------------------------
	// BUTTONS
	// ------------------------------------------------------------------------------
	
	public void OnButtonPlay()
	{
        SelectMenu();
		HideAllUnderline();
        
        if (m_buttonPlay != null && m_buttonPlay.button != null)
            m_buttonPlay.button.isEnabled = false;
		MenuMode.Menus.StartGame();
	}

    public void OnButtonRateNow()
    {
        if (mobileRate == null)
        {
            mobileRate = new MobileNativeRateUs(
                LocalizationManager.GetTranslationByKey("MENU_ASE_RATE_RATENOW"),
                LocalizationManager.GetTranslationByKey("MENU_ASE_RATE_TITLE"),
                LocalizationManager.GetTranslationByKey("MENU_ASE_RATE_YES"),
                LocalizationManager.GetTranslationByKey("MENU_ASE_RATE_LATER"),
                LocalizationManager.GetTranslationByKey("MENU_ASE_RATE_NO"));
        }
        
        mobileRate.SetAppleId(ApiIdentifiers.rateNowID);
        mobileRate.SetAndroidAppUrl(ApiIdentifiers.rateNowID);
        mobileRate.Start();
        mobileRate.OnComplete -= OnRateComplete;
        mobileRate.OnComplete += OnRateComplete;
    }

    private void OnRateComplete(MNDialogResult result)
    {
        if (result == MNDialogResult.YES || result == MNDialogResult.RATED)
        {
            ABCOptions.Get().abcOptions.alreadyRated = true;
            ABCOptions.Get().SavePrefs();
            m_buttonRateNow.Show(false);
        }
        else if (result == MNDialogResult.NO || result == MNDialogResult.DECLINED)
        {
            ABCOptions.Get().abcOptions.declinedRate = true;
            ABCOptions.Get().SavePrefs();
        }
    }
	
	public void OnButtonProfil()
	{
        SelectMenu();
		HideAllUnderline();
		MenuMode.Menus.SwitchTo( MenuMode.MENU.PROFILS );
	}

	public void OnButtonQuestLog()
	{
        SelectMenu();
		HideAllUnderline();
		MenuMode.Menus.SwitchTo(MenuMode.MENU.QUESTLOG);
	}

	public void OnButtonCredits()
	{
        SelectMenu();
		HideAllUnderline();
		MenuMode.Menus.SwitchTo( MenuMode.MENU.CREDITS );
	}

	public void OnButtonAchievements()
	{
        HideAllUnderline();
		m_subMenus.ToggleNode( (int)SUB_MENU.ACHIEVEMENTS );
        UpdateButtonsControllers();
	}

    public void OnButtonChartboost()
    {
        ABCChartboostManager.Instance.ShowMoreApps();
    }
    
    public void OnButtonShop()
	{
		SelectMenu();
        HideAllUnderline();
		MenuMode.Menus.SwitchTo(MenuMode.MENU.SHOP);
	}

	public void OnButtonEpisodes()
	{
        HideAllUnderline();
		m_subMenus.ToggleNode( (int)SUB_MENU.EPISODES );
        UpdateButtonsControllers();
	}
	
	public void OnButtonOptions()
	{
        HideAllUnderline();
		OnToggleSubMenu( SUB_MENU.OPTIONS );
	}

	public void OnButtonFacebook()
	{
        HideAllUnderline();
		OnToggleSubMenu( SUB_MENU.FACEBOOK );
	}

	public void OnButtonDebug()
	{
        HideAllUnderline();
		m_subMenus.ToggleNode( (int)SUB_MENU.DEBUG );
        UpdateButtonsControllers();
	}

	public void OnButtonQuit()
	{
        SelectMenu();
		HideAllUnderline();
        
        if (!QASettings.IsHandHeldDevice())
            Application.Quit();
	}
    
    private void SelectMenu()
    {
        menuSelected = true;
    }

	// ------------------------------------------------------------------------------
	// PUBLIC INTERFACE MAIN MENU
	// ------------------------------------------------------------------------------
	public void OnToggleSubMenu( SUB_MENU subMenu )
	{
		int index = (int)subMenu;
		bool nodeVisible = m_subMenus.ToggleNode( index );
		ShowMainMenuElements( !nodeVisible );

        if (AC.StateHandler.PadInput)
            navigationInput.SetSelectedButton(0, true);
	}

	public bool IsSubMenuVisible( SUB_MENU subMenu )
	{
		int index = (int)subMenu;
		if( m_subMenus != null )
		{
			return m_subMenus.IsNodeVisible( index );
		}
		return false;
	}
	
	// ------------------------------------------------------------------------------
	// PRIVATE INTERFACE MAIN MENU
	// ------------------------------------------------------------------------------
	private void ShowMainMenuElements( bool show )
	{
		for( int i = 0; mainMenuElements != null && i < mainMenuElements.Length; ++i )
		{
            NGUITools.SetActive( mainMenuElements[i], show );
		}
		SetBlur( show );

        if (socialElement)
        {
            if (QASettings.platformType == PLATFORM_TYPE.HANDHELD)
            {
                NGUITools.SetActive(socialElement, show);
            }
            else
            {
                NGUITools.SetActive(socialElement, false);
            }
        }

        bool showNotification = IsNewVignetteUnlocked() || IsNewAchievementUnlocked() || IsNewReconstitutionUnlocked();

        DisplayTimelineNotification(showNotification);
	}
	
	private void UpdateButtonsControllers()
	{
		if( m_buttonAchievements != null )
		{
			m_buttonAchievements.controller.StayHighlighted( m_subMenus.IsNodeVisible( (int)SUB_MENU.ACHIEVEMENTS ) );
		}
		
		if( m_buttonEpisodes != null )
		{
			m_buttonEpisodes.controller.StayHighlighted( m_subMenus.IsNodeVisible( (int)SUB_MENU.EPISODES ) );
		}

		if( m_buttonOptions != null )
		{
			m_buttonOptions.controller.StayHighlighted( m_subMenus.IsNodeVisible( (int)SUB_MENU.OPTIONS ) );
		}

		if( m_buttonFacebook != null )
		{
			m_buttonFacebook.controller.StayHighlighted( m_subMenus.IsNodeVisible( (int)SUB_MENU.FACEBOOK ) );
		}

		if( m_buttonDebug != null )
		{
			m_buttonDebug.controller.StayHighlighted( m_subMenus.IsNodeVisible( (int)SUB_MENU.DEBUG ) );
		}

        if (m_buttonRateNow != null)
        {
            m_buttonRateNow.controller.StayHighlighted(false);
        }
	}
	
    private void DisplayTimelineNotification(bool show)
    {
        timelineNotification.active = show;
    }
    
    private List<GameObject> CopyButtonList(List<GameObject> sourceButtons)
    {
        List<GameObject> copy = new List<GameObject>();
        foreach (GameObject sourceButton in sourceButtons)
        {
            copy.Add(sourceButton);            
        }

        return copy;
    }
    
    #region Share
    #region Facebook

    public void OnFacebookEndGame()
    {
        ABCFacebookManager.Instance.ShareEndGame();
    }
    #endregion

#if UNITY_ANDROID
    public void OnTwitterFollow()
    {
        PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.YES_NO, true);
        if (popup != null)
        {
            popup.style = PopupYesNo.STYLE.YES_NO;
            popup.text = LocalizationManager.GetTranslationByKey("menu_twitter_follow") + (!ABCOptions.Get().abcOptions.alreadyFollow ?  " " + LocalizationManager.GetTranslationByKey("menu_twitter_follow_recomp") :  string.Empty);
            popup.@delegate = OnPopupTwitter;
            popup.DoubleRender(false);
        }
    }

    private void OnPopupTwitter(PopupYesNo popup, PopupYesNo.BUTTON button)
    {
        MenuMode.Menus.ShowPopup(MenuMode.POPUP.YES_NO, false);
        if (button == PopupYesNo.BUTTON.NO)
            return;

        TwitterHelper.Inst.Login(() =>
        {
            HttpStatusCode status = HttpStatusCode.Unused;
            if (!TwitterHelper.Inst.IsFollowing("game_account", out status))
            {
                if (status == HttpStatusCode.OK)
                {
                    TwitterHelper.Inst.FollowUsers("game_account", false, out status);
                    if (status == HttpStatusCode.OK)
                        GetTwitterClue();
                }
            }
            else
            {
                GetTwitterClue();
            }
        }, error => { });
    }

#endif
    #endregion

    private void GetTwitterClue()
    {
        if (!ABCOptions.Get().abcOptions.alreadyFollow)
        {
            ABCOptions.Get().abcOptions.alreadyFollow = true;
            ABCOptions.Get().RemainingClues += 10;
            ABCOptions.Get().SavePrefs();
        }
    }
}
