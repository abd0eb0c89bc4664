/*
 * Drives a log menu with three pages: timeline, reconstruction and trophy. Each page is shown by
 * activating one entry of sortedPages, whose index matches the enum value. Opening the menu can
 * jump to a page chosen by ABCGameConfigurator.menuWhereToGo, and the value 0 also makes Back
 * start the game. When pad input is on, Update follows pad connection each frame and turns the
 * triggers into tab changes and the right button into Back. Each page shown through its handler
 * sends an analytics event. The vertical navigation is rebuilt on every tab change, and the
 * horizontal navigation is rebuilt when the menu is enabled.
 */
using Galnovo;
using UnityEngine;
using System.Collections.Generic;
using AC;

public class MenuLog : MenuBehaviour
{
	/// <summary>
	/// Values are used as indexes into sortedPages, so the order of this enum must match the order
	/// of the page objects.
	/// </summary>
	public enum ELogPages
	{
		PageTimeline,
		PageReconstruction
		, PageTrophy
		,
	}

	public ELogPages currentPage;

	///////////////////////
	//	unchanged vars
	public GameObject[] sortedPages;

    public NavigationInput navigationInputH;
	public List<GameObject> navigationButtonsH;

	public NavigationInput navigationInputV;
	public List<GameObject> navigationButtonsV;

	public int selectedVButton;
	public int selectedHButton;

    private string[] padNames;
    private bool isPadConnected = true;
	//	end of: unchanged vars
	/////////////////////////

	//	implemented overriden funcs

	public override void CacheWidgetsDependencies()
	{
		currentPage = ELogPages.PageTimeline;
	}

    void OnEnable ()
	{
		currentPage = ELogPages.PageTimeline;

		// The timeline page at index 0 is reset on each enable, whichever page is shown next.
		MenuTimeLine timeline = sortedPages [0].GetComponent<MenuTimeLine> ();
		if (timeline != null) {
			timeline.ResetTimeLine ();
		}

		if (realOpenning) {
            
			// menuWhereToGo is cast to a page, so 0 to 2 select a page and -1 means none. Only 1
			// is cleared here. 0 stays set so that UI_ButtonBack can start the game.
			if (Singleton<ABCGameConfigurator>.Instance.menuWhereToGo != -1) 
			{
                SetActivePage((ELogPages)Singleton<ABCGameConfigurator>.Instance.menuWhereToGo);
				if(Singleton<ABCGameConfigurator>.Instance.menuWhereToGo == 1)
					Singleton<ABCGameConfigurator>.Instance.menuWhereToGo = -1;
            }
			else
			{
				SetActivePage (currentPage);
			}
			SetBlur (false);
		}
        Init();
    }

	void Init()
	{
		// Fresh navigation objects are made on each enable. The horizontal one is filled now with
		// no button selected, given by -1.
		navigationInputH = new NavigationInput ();
		navigationInputV = new NavigationInput ();
		UpdateHNavigationInputs (-1);
	}

	public void OnShowTimeline ()
	{
        SetActivePage (ELogPages.PageTimeline);
        EventHitBuilder hit = new EventHitBuilder ()
                .SetEventCategory ("Main Menu")
                .SetEventAction ("Timeline");

		ABCEntryPoint.GoogleAnalytics.LogEvent(hit);
    }

	public void OnShowReconstruction ()
	{
        SetActivePage (ELogPages.PageReconstruction);
        EventHitBuilder hit = new EventHitBuilder ()
                .SetEventCategory ("Main Menu")
                .SetEventAction ("Reconstitution");
		ABCEntryPoint.GoogleAnalytics.LogEvent(hit);
    }

	public void OnShowTrophy()
	{
		SetActivePage (ELogPages.PageTrophy);

		EventHitBuilder hit = new EventHitBuilder ()
			.SetEventCategory ("Main Menu")
			.SetEventAction ("Trophy");
		ABCEntryPoint.GoogleAnalytics.LogEvent(hit);
	}

	void SetActivePage (ELogPages page)
	{
		// Loops once per enum value, so sortedPages needs at least three entries. For
		// PageReconstruction (1), only sortedPages[1] is activated.
		for (int i = 0; i < System.Enum.GetValues (typeof(ELogPages)).Length; ++i) {
			NGUITools.SetActive (sortedPages [i], (int)page == i);
		}
		currentPage = page;
	}

	public override void UI_ButtonBack()
	{
		// When the menu was opened with the value 0, Back starts the game and resets the value to
		// -1, instead of the usual back action.
		if(Singleton<ABCGameConfigurator>.Instance.menuWhereToGo == 0)
		{
			MenuMode.Menus.StartGame ();
			Singleton<ABCGameConfigurator>.Instance.menuWhereToGo = -1;
		}
		else
		{
			base.UI_ButtonBack();
		}
	}

    void Update()
    {
		if (AC.StateHandler.PadInput) 
		{
			// Joystick names are read again each frame to find connect and disconnect transitions.
			padNames = Input.GetJoystickNames ();

			if (!IsOnePadConnected () && isPadConnected)
			{
				OnPadDisconnected ();
				// On the frame a pad disconnects, navigation input is skipped.
				return;
			}
			else if (IsOnePadConnected () && !isPadConnected) 
			{
				OnPadReconnected ();
			}
		}
        if (AC.StateHandler.PadInput)
		{
			GetNavigationTabInput();

			// While no vertical button is selected, the first one is selected again every frame.
			if (selectedVButton == -1)
			{
				navigationInputV.SetSelectedButton(0, true);
			}

			navigationInputV.Update();
			navigationInputH.Update();
		}
    }


    private void GetNavigationTabInput()
    {
        // Tab and back input are ignored while a fade is pending.
        if (Fade.pending)
            return;
		if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonTriggerLU))
        {
            PreviousTab();
        }
		if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonTriggerRU))
        {
            NextTab();
        }

		if (InputMatching.GetButtonDown (InputMatching.InputKey.ButtonRight)) 
		{
			UI_ButtonBack();
		}
    }

    private void NextTab()
    {
        // Tabs stop at the last page and the first page rather than wrapping around.
        if (currentPage < ELogPages.PageTrophy)
        {
            navigationInputV.DisableButtonHighlight();
            currentPage = (ELogPages)currentPage + 1;
            SetVisibleTab();
        }
    }

    private void PreviousTab()
    {
        if (currentPage > ELogPages.PageTimeline)
        {
            navigationInputV.DisableButtonHighlight();
            currentPage = (ELogPages)currentPage - 1;
            SetVisibleTab();
        }
    }

    /// <summary>
    /// Goes through the OnShow handlers, so switching tabs with the pad also logs analytics. The
    /// vertical navigation is then rebuilt and set to its first button.
    /// </summary>
    private void SetVisibleTab()
    {
        if (currentPage == ELogPages.PageReconstruction)
        {
            OnShowReconstruction();
        }
        else if (currentPage == ELogPages.PageTimeline)
        {
            OnShowTimeline();
        }
        else if (currentPage == ELogPages.PageTrophy)
        {
            OnShowTrophy();
        }


        UpdateVNavigationInputs(-1);
        navigationInputV.SetSelectedButton(0, true);
    }



    private void UpdateVNavigationInputs(int buttonIndex)
    {
        // NavigationInput receives its own copy of the list rather than the serialized field. A
        // buttonIndex of -1 leaves no button selected.
        List<GameObject> navigationButtonsVTemp = new List<GameObject>();
        foreach (GameObject button in navigationButtonsV)
            navigationButtonsVTemp.Add(button);

        navigationInputV.Init(navigationButtonsVTemp, true, 17);

        if (buttonIndex != -1)
        {
            navigationInputV.SetSelectedButton(buttonIndex, true);
        }

    }


    private void UpdateHNavigationInputs(int buttonIndex)
    {
        List<GameObject> navigationButtonsHTemp = new List<GameObject>();
        foreach (GameObject button in navigationButtonsH)
            navigationButtonsHTemp.Add(button);

        navigationInputH.Init(navigationButtonsHTemp, true, 34);

        if (buttonIndex != -1)
        {
            navigationInputH.SetSelectedButton(buttonIndex, true);
        }

    }

    List<GameObject> CopyButtonList(List<GameObject> sourceButtons)
    {
        List<GameObject> buttonCopies = new List<GameObject>();
        foreach (GameObject button in sourceButtons)
            buttonCopies.Add(button);
        return buttonCopies;
    }

    /// <summary>
    /// An empty name counts as no pad. It returns true only if at least one name is not empty, so
    /// an empty array or a single empty name gives false.
    /// </summary>
    bool IsOnePadConnected()
    {
        if (padNames.Length == 0)
        {
            return false;
        }
        else if (padNames.Length == 1 && padNames[0] == string.Empty)
        {
            return false;
        };
        for (int index = 0; index < padNames.Length; index++)
        {
            if (padNames[index] != string.Empty)
            {
                return true;
            };
        };
        return false;
    }

	#region Debugs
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
	#endregion
}
