/*
 * Drives the profile-selection menu. Four ProfilButton wrappers show each save slot's name and
 * clamped progress. Clicks or pad input send a slot to one of four actions: selection, creation
 * through a text-field popup, deletion through a yes/no popup, or a cloud download. m_selectedSlot
 * and inputEnable are the shared guards: a slot other than -1 marks an action in progress, and
 * inputEnable false suspends pad handling while a popup or cloud operation runs. OnEnable resets
 * both and refreshes the widgets, and the first Update after it starts a cloud refresh when cloud
 * saving is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Galnovo;
using AC;

public class MenuProfils : MenuBehaviour
{
	/// <summary>
	/// One wrapper per slot index 0 to 3, created lazily in CacheDependencies;
	/// UpdateProfilButtonWidgets ignores any slot of 4 or above.
	/// </summary>
	private ProfilButton[] m_buttons = new ProfilButton[4];

	/// <summary>
	/// Slot currently being acted on, or -1 when idle. OnButton_Profil returns early and Update
	/// skips pad buttons and navigation while it is not -1, so each path that ends an action has to
	/// set it back to -1.
	/// </summary>
	private int m_selectedSlot = -1;

	public GameObject exitGameObject;
	public GameObject BandInfosBack;
	public GameObject BandInfosNoBack;
    public GameObject m_XBox;
    public GameObject m_XBoxBack;

	private Loc m_locConfirmSupression;

	/// <summary>
	/// Indexed by slot number: UpdateCloudButtons shows button i only when cloud saving is enabled
	/// and slot i is newer on the cloud.
	/// </summary>
	public UIButton[] m_CloudButtons;
	
	private Loc m_locEnterProfilName;
	
	private UILabel m_title;
	
	private UIInput m_input;

	private NavigationInput navigationInput;
	public List<GameObject> navigationButtons;

	/// <summary>
	/// Cleared while a cloud transfer or a delete confirmation is pending; the cloud coroutines
	/// also poll it as their completion signal.
	/// </summary>
	private bool inputEnable = true;	
	
	/// <summary>
	/// Refreshed every frame from Input.GetJoystickNames while pad input is active and enabled.
	/// </summary>
	private string[] padNames;
	/// <summary>
	/// Last known pad state, so the disconnect and reconnect handlers run only on a change, not
	/// every frame.
	/// </summary>
	private bool isPadConnected = true;
	
	private UILabel m_Title;
    private UILabel m_XboxOneTitle;

    /// <summary>
    /// Armed by OnEnable so the next Update starts at most one cloud refresh per enable.
    /// </summary>
    private bool firstDisplay = true;

    /// <summary>
    /// Unity Awake
    /// </summary>
    void Awake()
    {
        // The prompt text is also used by IsValidProfilName to reject a name that was never
        // edited.
        m_locConfirmSupression = new Loc("MENU_PROFILE_SUPP");
        m_locEnterProfilName = new Loc("MENU_PROFILE_ENTER_PROFILE_NAME");
    }
	
	/// <summary>
	/// Unity Start
	/// </summary>
	void Start()
	{
		// Cloud buttons start hidden; UpdateCloudButtons reveals them after a cloud refresh or
		// download.
		foreach(UIButton button in m_CloudButtons)
		{
			button.gameObject.SetActive(false);
		}
		// Widgets must be looked up before UpdateProfilsWidgets writes to them.
		CacheDependencies();
		UpdateTitle();
		UpdateProfilsWidgets();
	}
	
	
	
	/// <summary>
	/// Get cached dependencies
	/// </summary>
	private void CacheDependencies()
	{
		// Every lookup is guarded by a null check, so repeated calls only fill what is still
		// missing.
		if(m_title == null)
		{
			m_title = WidgetUtility.GetWidget<UILabel>(gameObject, "Title");
		}
		
		// Count is 0 if the array is null; each index i becomes a ProfilButton whose widgets are
		// searched under this menu's GameObject.
		for(int i=0, count = m_buttons != null ? m_buttons.Length : 0; i < count; ++i)
		{
			if(m_buttons[i] == null)
			{
				m_buttons[i] = new ProfilButton(i, gameObject);
			}
		}

		if(m_Title == null)
		{
			m_Title = WidgetUtility.GetWidget<UILabel>(gameObject, "LeftTitle");
		}
        if (m_XboxOneTitle == null)
        {
            m_XboxOneTitle = WidgetUtility.GetWidget<UILabel>(gameObject, "LeftTitle_xone");
        }
	}
	
	/// <summary>
	/// Update all title widgets
	/// </summary>
	private void UpdateTitle()
	{
        // Only when both titles were found is the alternative title hidden, leaving "LeftTitle" as
        // the visible one.
        if (m_Title != null && m_XboxOneTitle != null)
        {
            m_XboxOneTitle.gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Update all profil widget component (name + progression)
	/// </summary>
	private void UpdateProfilButtonWidgets(int slot)
	{
		// An empty slot gives a null profil, which below turns into a blank name, "0 %" and the
		// create label.
		Profil profil = Profils.Get((int)slot);
		ProfilDatas datas_ = profil != null ? profil.datas : null;
		ProfilButton button = slot < 4 ? m_buttons[slot] : null;
		
		if(button == null)
		{
			return;
		}
		
		button.name = datas_ != null ? datas_.name : string.Empty;
		
		// Example: progression 0.456 gives 45.6, and the int cast truncates it to 45, shown as "45
		// %". Values above 1 clamp to 100 and negative values to 0.
		int pct = datas_ != null ? (int)Mathf.Clamp(datas_.progression * 100, 0, 100) : 0;
		
		button.progression = string.Format("{0} %", pct);

		button.ShowCreateLabel(profil == null);
	}
	
	/// <summary>
	/// Update all profil widget component (name + progression)
	/// </summary>
	private void UpdateProfilsWidgets()
	{
		for(int i=0, count = m_buttons != null ? m_buttons.Length : 0; i < count; ++i)
		{
            UpdateProfilButtonWidgets(i);
        }
	}
	
	/// <summary>
	/// Unity OnEnable
	/// </summary>
	void OnEnable()
	{
		// Forget any text input left from an earlier creation popup so ActivateInputValidation
		// cannot act on it.
		m_input = null;
		SetBlur(false);
        
        inputEnable = true;
		
		CheckBack();

        // Each enable starts idle with the first navigation button selected and highlighted.
        m_selectedSlot = -1;

        if (navigationInput != null)
        {
            navigationInput.SetSelectedButton(0, true);
            navigationInput.HighlightSelectedButton(true);
        }

		UpdateTitle();
		UpdateProfilsWidgets();

        firstDisplay = true;
	}

    public void Update()
    {
        if (firstDisplay)
        {
            firstDisplay = false;

            if (GenericCloudSave.Instance.IsCloudEnabled())
                StartCoroutine(UpdateCloud());
        }

        if (AC.StateHandler.PadInput)
		{  
            if (inputEnable)
            {
                padNames = Input.GetJoystickNames();
                // On the frame the last pad disappears, record it and skip the rest of this frame;
                // a later frame with a pad runs the reconnect branch.
                if (!IsOnePadConnected() && isPadConnected == true)
                {
                    OnPadDisconnected();
                    return;
                }
                else if (IsOnePadConnected() && isPadConnected == false)
                {
                    OnPadReconnected();
                }

                // While a slot action is in progress, pad buttons and navigation are ignored.
                if (m_selectedSlot != -1)
                {
                    return;
                }

                GetButtonInput();

                // Navigation
                if (navigationInput != null)
                {
                    navigationInput.Update();
                    navigationInput.HighlightSelectedButton(true);
                }
                else
                {
                    // Navigation is created on the first enabled pad frame; that frame only
                    // creates it, and later frames update it.
                    AddNavigationInput();
                }
            }
		}

#pragma warning disable 0162
        // Outside the editor with autoplay mode on, AutoPlayLaunch starts once, since nothing in
        // this class resets autoPlayLaunched.
        if (Application.isEditor == false && Config<GameConfiguration>.Instance.autoPlayMode && autoPlayLaunched == false)
        {
            this.autoPlayLaunched = true;
            StartCoroutine(AutoPlayLaunch());
        }
#pragma warning restore 0162
    }


    /// <summary>
    /// Shows a cancellable popup and asks SaveManager to refresh from the cloud. It waits until a
    /// callback turns input back on or the user cancels, then keeps the popup up until one second
    /// has passed since the start.
    /// </summary>
    IEnumerator UpdateCloud()
    {
        Debug.Log("[Cloud] Request Update Cloud");

        inputEnable = false;

        // Captured by the popup delegate and the loops below; the popup's NO button sets it.
        bool needCancel = false;

        float startTime = Time.realtimeSinceStartup;

        PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.CANCEL, true);
        if (popup != null)
        {
            popup.style = PopupYesNo.STYLE.CANCEL;
            popup.text = LocalizationManager.GetTranslationByKey("menu_profil_cloud_retrieving");
            popup.@delegate = delegate(PopupYesNo miniPopup, PopupYesNo.BUTTON button)
            {
                switch (button)
                {
                    case PopupYesNo.BUTTON.NO:
                        Debug.Log("[Cloud] Cancel UpdateCloud");
                        needCancel = true;
                        break;
                }
            };
        }
        
        // The first delegate is the error path and the second the success path. Both set
        // inputEnable, which ends the wait loop; a success that arrives after a cancel skips
        // refreshing the cloud buttons.
        Singleton<SaveManager>.Instance.UpdateDataFromCloud(delegate(){ // can error
            inputEnable = true;
            }, delegate() { // ok
            if (needCancel)
            {
                Debug.Log("[Cloud] CheckAndRestoreFromCloudDone canceled");
                inputEnable = true;
                return;
            }

            Debug.Log("[Cloud] CheckAndRestoreFromCloudDone, reload");   

            UpdateCloudButtons();
            inputEnable = true;
        });


        while (!inputEnable && !needCancel)
        {
            yield return null;
        }
            // Example: a refresh that took 0.3 s leaves 0.7 s, counted down by frame deltaTime;
            // one that took 1.2 s gives -0.2, so the loop is skipped. Cancelling zeroes the
            // remaining time.
            float displayTime = 1.0f - (Time.realtimeSinceStartup - startTime);
                while (displayTime > 0.0f)
                {
                    yield return null;
        if(needCancel)
        {
            displayTime = 0.0f;
        }
                    displayTime -= Time.deltaTime;
                }

        MenuMode.Menus.ShowPopup(MenuMode.POPUP.CANCEL, false);
    }

    /// <summary>
    /// Follows the same popup, wait and one-second pattern as UpdateCloud to restore one slot from
    /// the cloud. It then reselects, by slot number, the profile that was active before and
    /// refreshes the cloud buttons.
    /// </summary>
    IEnumerator DownloadProfileFromMCloud(int slot)
    {
        // Remembered by slot number so the profile can be looked up again after the restore.
        int activeProfilSlot = Profils.current != null ? Profils.current.slot : -1;

        Debug.Log("[Cloud] Request Download Cloud");

        inputEnable = false;

        bool needCancel = false;

        float startTime = Time.realtimeSinceStartup;

        PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.CANCEL, true);
        if (popup != null)
        {
            popup.style = PopupYesNo.STYLE.CANCEL;
            popup.text = LocalizationManager.GetTranslationByKey("menu_profil_cloud_download");
            popup.@delegate = delegate(PopupYesNo miniPopup, PopupYesNo.BUTTON button)
            {
                switch (button)
                {
                    case PopupYesNo.BUTTON.NO:
                        Debug.Log("[Cloud] Cancel UpdateCloud");
                        needCancel = true;
                        break;
                }
            };
        }

        // On success, a GameObject that survives scene loads is given a SaveHelper. Its callbacks
        // refresh the widgets and turn input back on, so the wait loop below ends when the helper
        // reports back, not when the restore returns.
        Singleton<SaveManager>.Instance.RestoreFromCloud(slot, delegate(){ // can error
            inputEnable = true;
        }, delegate() { // ok

            GameObject obj = new GameObject();
            DontDestroyOnLoad(obj);
            SaveHelper helper = obj.AddComponent<SaveHelper>();
            helper.m_callback += delegate() { 
                UpdateProfilsWidgets();
                inputEnable = true;
            };
            helper.m_errorCallback += delegate() { 
                UpdateProfilsWidgets();
                inputEnable = true;
            };
            helper.m_willLoadProfiles = true;
            });

        while(!inputEnable && !needCancel) {
            yield return null;
        }

        float displayTime = 1.0f - (Time.realtimeSinceStartup - startTime);
        while (displayTime > 0.0f)
        {
            yield return null;
            if (needCancel)
            {
                displayTime = 0.0f;
            }
            displayTime -= Time.deltaTime;
        }
                
        MenuMode.Menus.ShowPopup(MenuMode.POPUP.CANCEL, false);

        // A value of -1 means no profile was active, so none is reassigned.
        if (activeProfilSlot != -1)
            Singleton<Profils>.Instance.activeProfil = Profils.Get(activeProfilSlot);

        UpdateCloudButtons();
    }

    void UpdateCloudButtons()
    {
        // Visibility is recomputed for every button from the current cloud state, using index i as
        // the slot number.
        for (int i = 0; i < m_CloudButtons.Length; i++)
            m_CloudButtons[i].gameObject.SetActive(GenericCloudSave.Instance.IsCloudEnabled() && Singleton<SaveManager>.Instance.IsNewerOnCloud(i));
    }

    /// <summary>
    /// With pad input, shows the back-hint band only when a current profile exists and hides the
    /// exit object and the two other objects. Without pad input, shows exit only once a profile has
    /// been loaded and hides both bands.
    /// </summary>
    void CheckBack()
    {
        Profil profil_ = Profils.current;
        
        if (StateHandler.PadInput)
        {
            NGUITools.SetActive(BandInfosBack, profil_ != null);
            NGUITools.SetActive(BandInfosNoBack, profil_ == null);
            if (m_XBox != null && m_XBoxBack != null)
            {
                NGUITools.SetActive(m_XBoxBack, false);
                NGUITools.SetActive(m_XBox, false);
            }
            NGUITools.SetActive(exitGameObject, false);
		}
		else 
		{
			NGUITools.SetActive(exitGameObject,Singleton<ABCGameConfigurator>.Instance.LoadedProfile);
			NGUITools.SetActive(BandInfosBack, false);
			NGUITools.SetActive(BandInfosNoBack, false);
		}
    }

    /// <summary>
    /// Unity OnDisable
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
    }
	
	#region Events callback	
	#pragma warning disable 0162
    bool autoPlayLaunched = false;
    /// <summary>
    /// Claims slot 2 so other actions are blocked. After 2 s it removes an existing profile there
    /// through OnButton_DeleteProfilC, which confirms at once in autoplay. After 2 more s it
    /// creates, activates and saves an "Autoplay" profile in slot 2, then opens the main menu.
    /// </summary>
    IEnumerator AutoPlayLaunch()
    {
        this.m_selectedSlot = 2;
        yield return new WaitForSeconds(2.0f);
        Profil profil = Profils.Get(2);
        if (profil != null)
        {
            OnButton_DeleteProfilC();
        }
        yield return new WaitForSeconds(2.0f);
        Profils container = Singleton<Profils>.Instance;
        if (container != null)
        {
            Profil profil1 = container.CreateNew("Autoplay", 2);
            if (profil1 != null)
            {
                container.activeProfil = profil1;
                container.SaveActiveProfil();
                UpdateProfilsWidgets();
                MenuMode.Menus.SwitchTo(MenuMode.MENU.MAIN);
                Singleton<ABCGameConfigurator>.Instance.LoadedProfile = true;
            }
        }
    }
#pragma warning restore 0162
	
	/// <summary>
	/// Launch profil selection/creation
	/// </summary>
	public void OnButton_Profil(int slot)
	{
		// Only one slot action at a time.
		if (m_selectedSlot != -1)
		{
			return;
		}
        Profil profil = Profils.Get((int)slot);
		
		// Kept after a successful load; only OnLoadError clears it. For an empty slot it tells
		// OnCreateProfilConfirmation which slot to create in.
		m_selectedSlot = slot;
		
		if(profil != null)
		{
			Singleton<Profils>.Instance.activeProfil = profil;

	        // On a load failure, OnLoadError releases the slot so another one can be picked.
	        Singleton<SaveManager>.Instance.LoadData(OnLoadError);

			Singleton<ABCGameConfigurator>.Instance.LoadedProfile = true;
		}
		else
		{
            // Empty slot: open the name popup and hide this menu until creation is confirmed or
            // cancelled.
            PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.TEXT_FIELD, true);
            if (popup != null)
            {
                popup.style = PopupYesNo.STYLE.CANCEL_VALIDATE;
                popup.text = (string)m_locEnterProfilName;
                popup.@delegate = OnCreateProfilConfirmation;
                m_input = popup.input;

                if(m_input != null)
                {
					// The first edit switches in per-character validation; see
					// ActivateInputValidation.
					m_input.onChange.Add(new EventDelegate(ActivateInputValidation));
                }

                MenuMode.Menus.Show(MenuMode.MENU.PROFILS, false);

                popup.input.isSelected = true;
            }
		}
	}

    void OnLoadError()
    {
        m_selectedSlot = -1;
    }
	
	/// <summary>
	/// True when any reported joystick name is non-empty; an empty list or only empty names count
	/// as no pad.
	/// </summary>
	private bool IsOnePadConnected()
	{
		if (padNames.Length == 0)
			return false;
		if (padNames.Length == 1 && padNames[0] == string.Empty)
			return false;		
		
		for (int i = 0; i < padNames.Length; i++)
		{
			if (padNames[i] != string.Empty)
			return true;
		}	
		return false;
	}

	private void OnPadDisconnected()
	{
		isPadConnected = false;
	}
	
	private void OnPadReconnected()
	{
		isPadConnected = true;
	}

	/// <summary>
	/// Launch profil A selection/creation
	/// </summary>
	public void OnButton_ProfilA()
	{
		OnButton_Profil(Profil.SLOT_FIRST);
	}
	
	/// <summary>
	/// Launch profil B selection/creation
	/// </summary>
	public void OnButton_ProfilB()
	{
		OnButton_Profil(Profil.SLOT_SECOND);
	}

	/// <summary>
	/// Launch profil C selection/creation
	/// </summary>
	public void OnButton_ProfilC()
	{
		OnButton_Profil(Profil.SLOT_THIRD);
	}
	
	/// <summary>
	/// Delete profil
	/// </summary>
	public void OnButton_DeleteProfil(int slot)
	{
		// Only slots that hold a profile can be deleted; others do nothing.
		Profil profil = Profils.Get((int)slot);
		
		if(profil != null)
		{                
            inputEnable = false;
			m_selectedSlot = slot;

			#pragma warning disable 0162
			// In autoplay outside the editor, deletion is confirmed at once without a popup.
			if (Application.isEditor == false && Config<GameConfiguration>.Instance.autoPlayMode == true)
			{
				OnDeleteProfilConfirmation(null, PopupYesNo.BUTTON.YES);
			}
			else
			{
				PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.YES_NO, true);
				if(popup)
				{
					popup.style = PopupYesNo.STYLE.YES_NO;
					popup.text = (string)m_locConfirmSupression;            
					popup.@delegate = OnDeleteProfilConfirmation;
					popup.DoubleRender(false);                                        
				}
			}
			#pragma warning restore 0162

		}		
	}
	
	/// <summary>
	/// Delete profil A
	/// </summary>
	public void OnButton_DeleteProfilA()
	{
		OnButton_DeleteProfil(Profil.SLOT_FIRST);
	}
	
	/// <summary>
	/// Delete profil B
	/// </summary>
	public void OnButton_DeleteProfilB()
	{
		OnButton_DeleteProfil(Profil.SLOT_SECOND);
	}
	
	/// <summary>
	/// Delete profil C
	/// </summary>
	public void OnButton_DeleteProfilC()
	{
		OnButton_DeleteProfil(Profil.SLOT_THIRD);
	}

	public void OnButton_GetCloudProfil(int slot)
	{
		PopupYesNo popup = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.YES_NO, true);
		if(popup)
		{
            popup.style = PopupYesNo.STYLE.YES_NO;
			
			DateTime date = DateTime.Now;
			GenericCloudSave.Instance.GetModificationDate(Profil.GetCloudSaveName(slot), out date);
			
			// The cloud save's modification date is shown in year/month/day order with a 24-hour
			// time.
			popup.text = String.Format(LocalizationManager.GetTranslationByKey("menu_profil_cloud_confirm"), date.ToString("yyyy/MM/dd HH:mm:ss")); 
            popup.@delegate = delegate(PopupYesNo inPopup, PopupYesNo.BUTTON button)
            {
				// The popup is closed for either answer; only YES starts the download.
				MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.YES_NO, false);
				switch (button)
				{
				case PopupYesNo.BUTTON.YES:
					StartCoroutine(DownloadProfileFromMCloud(slot));
					break;
				}
			};
            popup.DoubleRender(false);                                        
		}
	}

	public void OnButton_GetCloudProfilA()
	{
		OnButton_GetCloudProfil(Profil.SLOT_FIRST);
	}
	
	/// <summary>
	/// Get cloud profil B
	/// </summary>
	public void OnButton_GetCloudProfilB()
	{
        OnButton_GetCloudProfil(Profil.SLOT_SECOND);
	}
	
	/// <summary>
	/// Get cloud profil C
	/// </summary>
	public void OnButton_GetCloudProfilC()
	{
        OnButton_GetCloudProfil(Profil.SLOT_THIRD);
	}
	
	/// <summary>
	/// Runs on the first change to the field. It removes its own handler so it runs once, installs
	/// InputValidation and makes Return submit. Clearing m_input makes later calls do nothing.
	/// </summary>
	private void ActivateInputValidation()
	{
		if(m_input != null)
		{
			m_input.onChange.Remove(new EventDelegate(ActivateInputValidation));
			m_input.onValidate = InputValidation;
			m_input.onReturnKey = UIInput.OnReturnKey.Submit;
			m_input = null;
		}
	}

	/// <summary>
	/// Rejects an empty name and the untouched prompt text.
	/// </summary>
	private bool IsValidProfilName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}

		if (name == (string)m_locEnterProfilName)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Returning '\0' rejects the typed character. Nothing is accepted once text reaches
	/// MAX_NAME_LEN. Letters and digits pass, and whitespace passes only when it is neither first
	/// nor after another whitespace. Example: a space at index 3 after "Ann" is kept, but a second
	/// space at index 4 is rejected because text[3] is whitespace.
	/// </summary>
	private char InputValidation(string text, int charIndex, char addedChar)
	{
		if(text != null && text.Length >= Profils.MAX_NAME_LEN)
		{
			return '\0';
		}
		
		if(!char.IsLetter(addedChar))
		{
			if(char.IsWhiteSpace(addedChar))
			{
				if(charIndex <= 0)
				{
					return '\0';
				}
				
				if(char.IsWhiteSpace(text[charIndex - 1]))
				{
					return '\0';
				}
			}
			else if(!char.IsNumber(addedChar))
			{				
				return '\0';
			}
		}
		
		return addedChar;
	}

	private void OnCreateProfilConfirmation(PopupYesNo popup, PopupYesNo.BUTTON button)
	{
		if(button == PopupYesNo.BUTTON.YES)
		{
			// Trimming removes the trailing space the validator allows.
			string name = popup.text.Trim();
			if(IsValidProfilName(name))
			{
                Profils container = Singleton<Profils>.Instance;
                if (container != null)
                {
                    Profil profil = container.CreateNew(name, m_selectedSlot);
                    if(profil != null)
                    {     
						EventHitBuilder eventBuilder = new EventHitBuilder().SetEventCategory("Main Menu").SetEventAction("New Profile");

						ABCEntryPoint.GoogleAnalytics.LogEvent(eventBuilder);
						
						container.activeProfil = profil;
                        container.SaveActiveProfil();
						
						// The new slot is backed up to the cloud after the local save.
						Singleton<SaveManager>.Instance.BackupOnCloud(m_selectedSlot);
						
                        UpdateProfilsWidgets();
                        MenuMode.Menus.SwitchTo(MenuMode.MENU.MAIN);
                        Singleton<ABCGameConfigurator>.Instance.LoadedProfile = true;
                    }
                }
			}
			else
			{
				MenuMode.Menus.Show(MenuMode.MENU.PROFILS, true);
			}
		}
		else
		{
			MenuMode.Menus.Show(MenuMode.MENU.PROFILS, true);			
		}

        // The text-field popup is closed for every answer.
        MenuMode.Menus.ShowPopup(MenuMode.POPUP.TEXT_FIELD, false);
	}
	
	private void OnDeleteProfilConfirmation(PopupYesNo popup, PopupYesNo.BUTTON button)
	{
        switch (button)
		{
	        case PopupYesNo.BUTTON.YES:
				// Only YES deletes; any other answer just closes the popup and releases the
				// guards.
				Singleton<Profils>.Instance.Delete(Singleton<Profils>.Instance[m_selectedSlot]);

		        UpdateProfilsWidgets();
		        break;
		}

        // The back hint depends on whether a current profile still exists after the deletion.
        CheckBack();

        MenuMode.Menus.ShowPopup(MenuMode.POPUP.YES_NO, false);

        inputEnable = true;

        m_selectedSlot = -1;
    }

	/// <summary>
	/// Unregisters the slot's profile and clears it if it was active. It then deletes its three
	/// save files one at a time, waiting while SaveManager.isSaving before each next delete.
	/// Widgets are refreshed and the guards released whether or not unregistering succeeded.
	/// </summary>
	IEnumerator DeleteProfileAsync(int selectedSlot)
	{
		Profil profil = Singleton<Profils>.Instance[selectedSlot];

		if (Singleton<Profils>.Instance.UnregisterProfil(profil))
		{
			if (Singleton<Profils>.Instance.activeProfil == profil)
			{
				Singleton<Profils>.Instance.activeProfil = null;
			}

			Singleton<SaveManager>.Instance.DeleteSave(profil.fullPath);
			
			while(Singleton<SaveManager>.Instance.isSaving)
			{
				yield return null;
			}
			
			Singleton<SaveManager>.Instance.DeleteSave(Profil.GetSaveFilePath(profil.slot));
			
			while(Singleton<SaveManager>.Instance.isSaving)
			{
				yield return null;
			}
			
			Singleton<SaveManager>.Instance.DeleteSave(Profil.GetQuestLogFilePath(profil.slot));
			
			while(Singleton<SaveManager>.Instance.isSaving)
			{
				yield return null;
			}
		}

        UpdateProfilsWidgets();
        MenuMode.Menus.ShowPopup(MenuMode.POPUP.YES_NO, false);

        inputEnable = true;
		m_selectedSlot = -1;        
    }

    /// <summary>
    /// Back to previous menu
    /// </summary>
    public override bool OnButtonBack()
    {
        // Leaves for the main menu only when a profile is active; returns true in every case.
        if (Singleton<Profils>.Instance.activeProfil != null)
        {
            MenuMode.Menus.SwitchTo(MenuMode.MENU.MAIN);
        }
		return true;
    }
	#endregion Events callback

	#region PAD 

	private void AddNavigationInput()
	{
		navigationInput = new NavigationInput();
		navigationInput.Init(navigationButtons,true,17);
		navigationInput.SetSelectedButton(0,true);
		navigationInput.HighlightSelectedButton(true);
	}

	private void GetButtonInput()
	{
       
		// Pad buttons are ignored while a fade is pending.
		if(Fade.pending)
		{
			return;
		}
		
		if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonTriggerLU))
		{
			// The highlighted navigation index is used directly as the slot to delete.
			if(navigationInput.GetSelectedButton() != -1)
				OnButton_DeleteProfil(navigationInput.GetSelectedButton());
		}
		else if(InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight))
		{
			// Back works only when a current profile exists and its slot is not 3.
			if(Profils.current != null && Profils.current.slot != 3)
			{
				OnButtonBack();
			}
		}
		
	}
	
	public void AddVirtualKeyboard(bool Add)
	{
	}

	/// <summary>
	/// Cancelling the name entry restores input, releases the slot and shows this menu again.
	/// </summary>
	public void OnGotDialogRerouteCancel()
	{
        inputEnable = true;

        m_selectedSlot = -1;
        MenuMode.Menus.Show(MenuMode.MENU.PROFILS, true);
		AddVirtualKeyboard(false);
	}

    /// <summary>
    /// Runs the same creation steps as OnCreateProfilConfirmation but on text passed in, with no
    /// cloud backup; an invalid name releases the slot and shows the menu again.
    /// </summary>
    public void OnGotDialogReroute(string inputText)
    {
        inputEnable = true;
		AddVirtualKeyboard(false);
        string name = inputText.Trim();
		if(IsValidProfilName(name))
        {
			Profils container = Singleton<Profils>.Instance;
			if (container != null)
			{
				Profil profil = container.CreateNew(name, m_selectedSlot);
				if(profil != null)
				{
					EventHitBuilder eventBuilder = new EventHitBuilder().SetEventCategory("Main Menu").SetEventAction("New Profile");
					
					ABCEntryPoint.GoogleAnalytics.LogEvent(eventBuilder);
					
					container.activeProfil = profil;
					container.SaveActiveProfil();
					UpdateProfilsWidgets();
					MenuMode.Menus.SwitchTo(MenuMode.MENU.MAIN);
					Singleton<ABCGameConfigurator>.Instance.LoadedProfile = true;
				}
			}
		}
		else
		{
			m_selectedSlot = -1;
			MenuMode.Menus.Show(MenuMode.MENU.PROFILS, true);
		}
    }
	#endregion PAD
}
