/*
 * Runs an options menu with four pages (language, volume, video, controls), driven by mouse clicks
 * on NGUI widgets or by pad navigation. Pad navigation uses two NavigationInput objects: a
 * vertical one walks the rows of the visible page and a horizontal one walks the choices in the
 * selected row. Whenever the page or row changes, the horizontal list is rebuilt and per-page
 * callbacks are swapped in. The menu reads and writes the shared ABCOptions instance, and
 * m_editing and m_reflectOptions make NGUI change callbacks ignore values the menu sets itself. A
 * resolution change is applied at once and reverted unless a countdown popup is confirmed, and
 * options are saved whenever the menu is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Most public fields are wired in the inspector, and the index positions inside these lists
/// matter: several methods address rows and choices by fixed indices such as
/// navigationButtonsControlH[0..4] and navigationSliderVolume[0..2].
/// </summary>
public class MenuOptions : MenuBehaviour
{
    //---------------------------------------------

    public const string loc_resolution_confirm = "menu_options_confirm_resolution";
    
    /// <summary>
    /// Inspector references that Awake copies into the private m_*Slider fields; the Reflect
    /// methods write to those private copies.
    /// </summary>
    public UISlider soundSlider;
	public UISlider speechSlider;
	public UISlider musicSlider;
    public UISlider sensitivitySlider;

	public UILabel resolutionLabel;
	/// <summary>
	/// Hidden in Awake; OnButtonVVideo enables it only while the resolution row (vertical index 1)
	/// of the video page is selected. Code that sets its value wraps the write in
	/// BeginEditing/EndEditing so OnResolutionChanged ignores it.
	/// </summary>
	public UIScrollablePopupList resolutionPopupList;
	public UILabel replayKitLabel;
	public GameObject replayKitButton;
	
	/// <summary>
	/// Voice toggles are told apart only by the last two characters of their GameObject name,
	/// upper-cased, so every name must be at least two characters long. CacheWidgetsDependencies
	/// drops the last entry when only one language is configured.
	/// </summary>
	public UIToggle[] m_butVoice;
	public UIToggle buttonSubtitles;
	public UIToggle buttonReplayKit;

	/// <summary>
	/// Built once in CacheWidgetsDependencies with one entry per configured language. The list
	/// order defines the horizontal button index on the subtitle row, and
	/// FromLangIndexToButtonIndex converts a language value into that index.
	/// </summary>
	private List<UILang> m_uiLangs;

	/// <summary>
	/// Chooses which OnButton* callbacks UpdateVNavigationInputs and UpdateHNavigationInputs
	/// install, and gates several event handlers. It is changed by SetActivePage, NextTab and
	/// PreviousTab.
	/// </summary>
	public EOptionPages currentPage;
	/// <summary>
	/// Indexed by the integer value of EOptionPages, so it needs at least as many entries as the
	/// enum has values (four).
	/// </summary>
	public GameObject[] sortedPages;

	//---------------------------------------------------
	
	private ABCOptions m_gameOptions;
	
	/// <summary>
	/// Seconds before an unconfirmed resolution is reverted. The loop runs while secondElapsed
	/// &lt;= this value, so 10 shows 10 down to 0 over eleven one-second waits.
	/// </summary>
	public int resolutionConfirmationCountDown = 10;

	// Used when the player cancel his changement
	private string m_previous_resolution;
	
	//---------------------------------------------------
	// Texts

	private UILabel m_title;
	
	/// <summary>
	/// Reset to false each time a new resolution is applied and set to true once the popup is
	/// answered. This ends the countdown loop and skips the automatic revert.
	/// </summary>
	private bool bResolutionAccepted;
	/// <summary>
	/// Kept so that OnResolutionConfirmation can stop this exact coroutine instance.
	/// </summary>
	private IEnumerator m_resolutionTimer;
	
	private UILabel m_musicLabel;
	private UILabel m_voiceLabel;
	private UILabel m_soundLabel;
	
	private UILabel m_subTitlesLabel;
	private UILabel m_langLabel;
	private UILabel m_creditsLabel;

	// Sliders
	private UISlider m_soundVolSlider;
	private UISlider m_musicVolSlider;
	private UISlider m_voiceVolSlider;
    private UISlider m_sensitivitySlider;

	// Lang buttons
	private OptionsButton[] m_butLang;
    
	/// <summary>
	/// True while the menu itself writes widget values. acceptInputs is then false, so the change
	/// callbacks NGUI fires for those writes do not feed back into the options.
	/// </summary>
	private bool m_editing;
	/// <summary>
	/// Set in OnEnable and cleared by the next Update when it calls ReflectOptions. Until then
	/// acceptInputs is false, so toggles set during enabling do not change options.
	/// </summary>
	private bool m_reflectOptions;

	/// <summary>
	/// The label colour for rows that are not highlighted; highlightedTextColor is used on hover,
	/// and HighlightAll uses it for every row when no pad is in use.
	/// </summary>
	public Color normalTextColor = new Color(1, 1, 1, 1);
	public Color highlightedTextColor = new Color(1, 0, 0, 1);

	// Navigation
	public NavigationInput navigationInputH;
	/// <summary>
	/// Working list for the horizontal navigation. It is cleared and refilled constantly, so it
	/// must hold a copy (see CopyButtonList) and never alias one of the source lists below.
	/// </summary>
	public List<GameObject> navigationButtonsH;

	/// <summary>
	/// Replaced with a fresh instance in Awake, so the serialized value is not used.
	/// </summary>
	public NavigationInput navigationInputV;
	/// <summary>
	/// Working list for the vertical navigation. It holds a copy of the current page's rows, or the
	/// drop-down labels while the resolution list is open.
	/// </summary>
	public List<GameObject> navigationButtonsV;

    /// <summary>
    /// Source lists copied into the working lists. navigationSubtitlesLanguage is rebuilt in
    /// OnEnable from m_uiLangs, and navigationSpokenLanguage can lose its last entry in
    /// CacheWidgetsDependencies.
    /// </summary>
    public List<GameObject> navigationButtonsLanguages;
    public List<GameObject> navigationSpokenLanguage;
    public List<GameObject> navigationSubtitlesLanguage;
    public List<GameObject> navigationSubtitlesEnabler;
    public List<GameObject> navigationButtonsVolume;
    public List<GameObject> navigationSliderVolume;
    public List<GameObject> navigationButtonsVideo;
    
    // Video Quality Selection
	public List<GameObject> QualityChoiceButtons;
	/// <summary>
	/// Only index 0 is used, as the single horizontal target on the resolution row.
	/// </summary>
	public List<GameObject> ResolutionChoiceButtons;

	/// <summary>
	/// These four objects are switched in pairs by OnSelectLowQuality and OnSelectHighQuality, so
	/// exactly one highlight and one unselected marker are visible at a time.
	/// </summary>
	public GameObject lowQualityHighlight;
	public GameObject highQualityHighlight;
	public GameObject lowQualityUnselected;
	public GameObject highQualityUnselected;
	public GameObject QualityGroup;

	//gérer l'input de la manette
	public List<GameObject> navigationButtonsControlV;
	/// <summary>
	/// Per the reads in OnShowControls: index 0 is the pad toggle, 1 the keyboard/mouse toggle, 2
	/// the invert-Y toggle and 3 the invert-X toggle. On consoles Start removes the first two,
	/// which shifts every later index down by two.
	/// </summary>
	public List<GameObject> navigationButtonsControlH;

	/// <summary>
	/// Pad and mouse selection markers, switched in pairs by OnSelectPadInput and
	/// OnSelectMouseInput.
	/// </summary>
	public GameObject padInputHighlight;
	public GameObject mouseInputHighlight;
	public GameObject padInputUnselected;
	public GameObject mouseInputUnselected;

	/// <summary>
	/// Tab header objects. RemoveVideoTab reads the first three entries of both videoTabButton and
	/// controlsTabButton.
	/// </summary>
	public List<GameObject> volumeTabButton;
	public List<GameObject> videoTabButton;
	public List<GameObject> controlsTabButton;
	
	/// <summary>
	/// Shown only in pad mode, through ShowPadControls.
	/// </summary>
	public GameObject InvertXGO;
	public GameObject InvertYGO;
	public GameObject SensibilityGO;

	/// <summary>
	/// Found when the drop-down opens; OnButtonVVideo scrolls it to keep the highlighted entry
	/// visible.
	/// </summary>
	private UIScrollBar uiscrollbar;

	/// <summary>
	/// The vertical index seen on the previous callback. Handlers compare it with the navigation
	/// input's current index to detect a row change, and Update forces row 0 while it is -1.
	/// </summary>
	public int selectedVButton;
	/// <summary>
	/// The horizontal index stored at the end of the last horizontal callback; OnButtonBack resets
	/// it to -1.
	/// </summary>
	public int selectedHButton;

	/// <summary>
	/// While true, the vertical navigation walks the resolution list labels instead of the video
	/// rows, and this flag is also passed to navigationInputV.Init.
	/// </summary>
	private bool dropDownListOpened;

	// Invert X and Y Toggle
	private UIToggle invertX;
	/// <summary>
	/// Cached lazily in OnShowControls from the horizontal control list, and read by OnInvertXAxis
	/// and OnInvertYAxis.
	/// </summary>
	private UIToggle invertY;
	// Input Method Toggle
	private UIToggle keyboard;
	/// <summary>
	/// The keyboard and pad toggles are cached the same way, from navigationButtonsControlH[1] and
	/// [0].
	/// </summary>
	private UIToggle pad;

	//VOICES
	private GameObject FrenchVoice;

	public bool isPadEnable;

	/// <summary>
	/// Looked up by name in CacheWidgetsDependencies. m_grid is repositioned on every OnEnable so
	/// that cloned language items get laid out.
	/// </summary>
	private UIScrollView m_scrollView;
	private UIGrid m_grid;
	private UIPanel m_panel;

	//---------------------------------------------

	//==========================================
	// DROP DOWN LIST
	//==========================================
	void EnableDropDownList(bool activation)
	{
		// Opening swaps the vertical navigation to the popup's entry labels and turns looping off.
		// Closing empties the horizontal list and restores the video rows with looping on. Opening
		// needs the popup's UIScrollView to exist under this object.
		navigationButtonsV.Clear();

		dropDownListOpened = activation;
		
		if (activation)
		{
			navigationButtonsV.Clear();
			navigationButtonsV = CopyButtonList(GetDropDownListButtons());

			// Re-initialises the vertical input on the new list and selects the first entry, so
			// pad up/down now moves through resolutions.
			UpdateVNavigationInputs(0);
			navigationInputV.SetSelectedButton(0, true);

			navigationInputV.SetIsLooping(false);

			// Cached so that OnButtonVVideo can move the scroll bar along with the selection.
			UIScrollBar uiscrollbarChild = gameObject.GetComponentInChildren<UIScrollBar>();
			uiscrollbar = uiscrollbarChild;
		}
		else
		{
			navigationButtonsH.Clear();
			// -1 re-initialises the horizontal input on the empty list without selecting anything.
			UpdateHNavigationInputs(-1);

			navigationButtonsV.Clear();
			navigationButtonsV = CopyButtonList(navigationButtonsVideo);

			navigationInputV.SetIsLooping(true);
			// Row 1 is the resolution row, so the focus goes back to where the list was opened.
			UpdateVNavigationInputs(1);
		}
	}

	//============================
	//END DROP DOWN LIST
	//============================

#region Navigation


	void BeginEditing()
	{
		m_editing = true;
	}

	void EndEditing()
	{
		m_editing = false;
	}

	/// <summary>
	/// False while the menu writes widgets itself or while a reflect is pending; every change
	/// handler checks it before touching options.
	/// </summary>
	bool acceptInputs
	{
		get
		{
			return !m_editing && !m_reflectOptions;
		}
	}

	//==========================================
	// ON BUTTON H
	//==========================================
	void OnButtonHLanguage(AnimationOrTween.Trigger trigger, GameObject button)
	{
		if (button == null)
		{
			Debug.LogError("button == null");
			return;
		}

		UIButton uiButton = button.GetComponent<UIButton>();
		UIToggle uiToggle = button.GetComponent<UIToggle>();
		UISlider slider = button.GetComponent<UISlider>();
		UILabel label = button.GetComponent<UILabel>();

		// Retrieve children sprite to activate them
		GameObject Parent = button.transform.parent.gameObject;

		TweenScale ts = Parent.GetComponentInChildren<TweenScale>();
		UISprite[] spriteList = Parent.GetComponentsInChildren<UISprite>();

		// Highlight
		if (uiToggle != null)
		{
			// Language option selected
			if (navigationInputV.GetSelectedButton() == 0 || navigationInputV.GetSelectedButton() == 1)
			{				
				UISprite S = null;

				// With any other sprite count S stays null, so only the marker alpha is handled.
				if (spriteList.Length == 3)
				{
					S = spriteList[2];
				}

				Color clcolor = spriteList[1].color;

				if (trigger == AnimationOrTween.Trigger.OnHoverTrue)
				{
					// Scale Animation
					if (ts != null)
					{
						if (!HoveringButtonIsChosen(navigationInputH.GetSelectedButton()))
						{
							ts.enabled = true;
						}

						if (S != null)
						{
							clcolor.a = 1; 
							spriteList[1].color = clcolor;

							if (!HoveringButtonIsChosen(navigationInputH.GetSelectedButton()))
							{
								S.enabled = true;
							}
						}

						// On the subtitle row, hovering also centres the scroll view on that
						// language by simulating a click on its UICenterOnClick, but only when the
						// index lies inside m_uiLangs.
						if (navigationInputV.GetSelectedButton() == 1)
						{
							int selectedLanguage = SOLMEREN.OptionsCache.data.language;
							int indexSubtitlesLang = navigationInputH.GetSelectedButton();
							if (indexSubtitlesLang >= 0 && indexSubtitlesLang < m_uiLangs.Count)
							{
								Parent.GetComponent<UICenterOnClick>().OnClick();   
							}
						}
					}
				}
				//==============================
				else if (trigger == AnimationOrTween.Trigger.OnHoverFalse)
				{
					// Scale Animation
					if (ts != null)
					{
						ts.enabled = false;

						if (S != null)
						{
							// selectedHButton still holds the index stored at the end of the
							// previous call, so the chosen marker of the current choice keeps its
							// alpha when hover leaves.
							if (!HoveringButtonIsChosen(selectedHButton))
							{
								clcolor.a = 0;
								spriteList[1].color = clcolor;
							}

							S.enabled = false; 
						}
					}
				}

				//==============================
				if (trigger == AnimationOrTween.Trigger.OnClick)
				{
					if (ts != null)
					{
						// Clicking the button that is already chosen stops its scale animation and
						// hover sprite, since it now shows only the chosen marker.
						if (HoveringButtonIsChosen(navigationInputH.GetSelectedButton()))
						{
							if (S != null)
							{
								ts.enabled = false;
								S.enabled = false; 
							}
						}
					}
				}
				//==============================

			}
		}

		// Stored for the next callback, which reads it on OnHoverFalse.
		selectedHButton = navigationInputH.GetSelectedButton();
	}
	//==========================================
	// ON BUTTON V
	//==========================================
	void OnButtonVLanguage(AnimationOrTween.Trigger trigger, GameObject button)
	{
		UILabel label = button.GetComponent<UILabel>();
		
		if (label != null)
		{
			if (trigger == AnimationOrTween.Trigger.OnHoverTrue || trigger == AnimationOrTween.Trigger.OnHoverFalse)
			{
				label.color = trigger == AnimationOrTween.Trigger.OnHoverTrue ?  highlightedTextColor :  normalTextColor;
			}
		}

		if (navigationInputV == null || navigationButtonsV.Count == 0)
            return;

		int selectedButton = navigationInputV.GetSelectedButton();

		if (selectedVButton != selectedButton)
		{
			if (selectedButton == 0)
			{
				navigationButtonsH = CopyButtonList(navigationSpokenLanguage);
				navigationInputH.highlightButtonOnNavigation = true;
				// audioLang is used directly as a button index, so the order of
				// navigationSpokenLanguage must match the audio language values.
				UpdateHNavigationInputs(m_gameOptions.abcOptions.audioLang);
			}
			else if (selectedButton == 1)
			{
				navigationButtonsH = CopyButtonList(navigationSubtitlesLanguage);
				
				int selectedSubLanguage = SOLMEREN.OptionsCache.data.language;
				
				// If the subtitle language is not in m_uiLangs this gives -1, and
				// UpdateHNavigationInputs(-1) then selects no button.
				int buttonIndex = FromLangIndexToButtonIndex(selectedSubLanguage);
				
				navigationInputH.highlightButtonOnNavigation = true;
				UpdateHNavigationInputs(buttonIndex);
			}
            else if (selectedButton == 2)
            {
                navigationButtonsH = CopyButtonList(navigationSubtitlesEnabler);                                
                navigationInputH.highlightButtonOnNavigation = false;
                UpdateHNavigationInputs(-1);
            }

			// selectedVButton still holds the row that was left, so its hover effects are cleared
			// while its chosen marker is kept.
			if (selectedVButton == 0)
			{
				HideSelectionAnim(navigationSpokenLanguage, m_gameOptions.abcOptions.audioLang);
			}
			else if (selectedVButton == 1)
			{
				int selectedSubLanguage = SOLMEREN.OptionsCache.data.language;
				
				int buttonIndex = FromLangIndexToButtonIndex(selectedSubLanguage);
				
				HideSelectionAnim(navigationSubtitlesLanguage, buttonIndex);
			}
			
			selectedVButton = navigationInputV.GetSelectedButton();
		}
	}
	//==========================================
	// HIDE SELECTION ANIM
	//==========================================
	void HideSelectionAnim(List<GameObject> buttons, int selectedButtonIndex)
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			GameObject currentLang = buttons[i];
			GameObject Parent = currentLang.transform.parent.gameObject;

			TweenScale ts = Parent.GetComponentInChildren<TweenScale>();
			UISprite[] spriteList = Parent.GetComponentsInChildren<UISprite>();

			UISprite S = null;
			UISprite S2 = null;

			if (spriteList.Length == 3)
			{
				S = spriteList[1];
				S2 = spriteList[2];
			}

			if (S2 != null)
			{
				S2.enabled = false;
			}

			if (ts != null)
			{
				ts.enabled = false;
			}

			Color cl = new Color(1, 0, 0, 1);

			if (S != null)
			{
				cl = S.color;
			}

			if (i != selectedButtonIndex && S != null)
			{
				cl.a = 0;
				S.color = cl;
			}
		}
	}
	//==========================================
	// HOVEVERING BUTTON IS CHOSEN
	//==========================================
	bool HoveringButtonIsChosen(int buttonIndex)
	{
		if (currentPage != EOptionPages.PageLanguage)
			return false;

		if (navigationInputV.GetSelectedButton() == 0)
		{
			return IsSelectedButtonSelectedDialLang(buttonIndex);
		}
		else if (navigationInputV.GetSelectedButton() == 1)
		{
            int language = SOLMEREN.OptionsCache.data.language;
            if (buttonIndex >= 0 && buttonIndex < m_uiLangs.Count)
                return m_uiLangs[buttonIndex].lang == language;
		}

		return false;
	}
	//==========================================
	// IS SELECTED BUTTON SELECTED SUB LANG
	//==========================================
	bool IsSelectedButtonSelectedSubLang(int buttonIndex)
	{
        int selectedLanguage = SOLMEREN.OptionsCache.data.language;
		
		int indexButton = FromLangIndexToButtonIndex(selectedLanguage);
		
		return (buttonIndex == indexButton);
	}
	//==========================================
	// IS SELECTED BUTTON SELECTED DIAL LANG
	//==========================================
	bool IsSelectedButtonSelectedDialLang(int buttonIndex)
	{
		return (buttonIndex == m_gameOptions.abcOptions.audioLang);
	}

	//==========================================
	// ON BUTTON H VOLUME
	//==========================================
	void OnButtonHVolume(AnimationOrTween.Trigger trigger, GameObject button)
	{
		if (button == null)
		{
			Debug.LogError("button == null");
			return;
		}

		// Read first, so that the switch below targets the row that is currently selected.
		selectedVButton = navigationInputV.GetSelectedButton();

		// Sliders
		UISlider slider = button.GetComponent<UISlider>();

		if (trigger == AnimationOrTween.Trigger.OnActivateTrue && slider != null)
		{
			slider.sliderValue = Mathf.Clamp01(slider.sliderValue + 0.1f);

			switch (selectedVButton)
			{
				case 0:
					SetMusicVolume(slider.sliderValue);
					break;
				case 1:
					SetSpeechVolume(slider.sliderValue);
					break;
				case 2:
					SetSfxVolume(slider.sliderValue);
					break;
			}
		}
		else if (trigger == AnimationOrTween.Trigger.OnActivateFalse && slider != null)
		{
			slider.sliderValue = Mathf.Clamp01(slider.sliderValue - 0.1f);

			switch (selectedVButton)
			{
				case 0:
					SetMusicVolume(slider.sliderValue);
					break;
				case 1:
					SetSpeechVolume(slider.sliderValue);
					break;
				case 2:
					SetSfxVolume(slider.sliderValue);
					break;
			}
		}

		UISprite[] spriteList = button.GetComponentsInChildren<UISprite>();

		if (spriteList != null)
		{
			if (spriteList.Length >= 2)
			{
				if (slider != null)
				{
					if (trigger == AnimationOrTween.Trigger.OnHoverTrue)
					{
						// Hover tints sprite 1 of the slider to (1, 0.4, 0.4, 1); leaving restores
						// white.
						spriteList[1].color = new Color((float)255 / 255, 0.4f, 0.4f, (float)255 / 255);
					}
					else if (trigger == AnimationOrTween.Trigger.OnHoverFalse)
					{
						spriteList[1].color = new Color(1, 1, 1, 1);
					}
				}
			}
		}

		selectedHButton = navigationInputH.GetSelectedButton();
	}
	//==========================================
	// ON BUTTON V VOLUME
	// ==========================================
	void OnButtonVVolume(AnimationOrTween.Trigger trigger, GameObject button)
	{
		if (currentPage != EOptionPages.PageVolume)
			return;

		if (navigationInputV == null || navigationButtonsV.Count == 0 || currentPage != EOptionPages.PageVolume)
            return;

		int selectedButton = navigationInputV.GetSelectedButton();

		if (selectedButton == 0)
		{
			navigationButtonsH.Clear();
			navigationButtonsH.Add(navigationSliderVolume[0]);
			UpdateHNavigationInputs(-1);
		}
		else if (selectedButton == 1)
		{
			navigationButtonsH.Clear();
			navigationButtonsH.Add(navigationSliderVolume[1]);
			UpdateHNavigationInputs(-1);
		}
		else if (selectedButton == 2)
		{
			navigationButtonsH.Clear();
			navigationButtonsH.Add(navigationSliderVolume[2]);
			UpdateHNavigationInputs(-1);
		}
		else
		{
			navigationButtonsH.Clear();
			UpdateHNavigationInputs(-1);
		}

		UILabel label = button.GetComponent<UILabel>();
		
		if (label != null)
		{
			if (trigger == AnimationOrTween.Trigger.OnHoverTrue || trigger == AnimationOrTween.Trigger.OnHoverFalse)
			{
				label.color = trigger == AnimationOrTween.Trigger.OnHoverTrue ?  highlightedTextColor :  normalTextColor;
			}
		}
	}
	//==========================================
	// ON BUTTON H VIDEO
	//==========================================
	void OnButtonHVideo(AnimationOrTween.Trigger trigger, GameObject button)
    {
		selectedVButton = navigationInputV.GetSelectedButton();

		// Click on fullres list
		if (trigger == AnimationOrTween.Trigger.OnHoverTrue && selectedVButton == 0 && !dropDownListOpened)
		{
			// UICamera.Notify sends the named message to the object, which runs the same handler a
			// mouse click would.
			UICamera.Notify(button, "OnClick", true);
		}

		// we are on the fullscreen dropdown context then open/close the list
		if (trigger == AnimationOrTween.Trigger.OnClick && selectedVButton == 1)
        {
			if (dropDownListOpened)
			{
				EnableDropDownList(false);
				DestroyDropDownList();

				Debug.LogError("Close Drop Down List");
			}
			else if (selectedVButton == 1)
			{
				EnableDropDownList(true);
				navigationInputV.SetSelectedButton(0, true);
			}
        }

		selectedHButton = navigationInputH.GetSelectedButton();
    }
	//==========================================
	// ON VIDEO V BUTTON DowN
	// ==========================================
	void OnButtonVVideo(AnimationOrTween.Trigger trigger, GameObject button)
	{ 
		if (button == null)
		{
			return;
		}
		
		UILabel label = button.GetComponent<UILabel>();
		
		if (label != null)
		{
			if (trigger == AnimationOrTween.Trigger.OnHoverTrue || trigger == AnimationOrTween.Trigger.OnHoverFalse)
			{
				if (dropDownListOpened == false)
				label.color = trigger == AnimationOrTween.Trigger.OnHoverTrue ?  highlightedTextColor :  normalTextColor;
			}
		}

		int previousSelectedV = selectedVButton;
		selectedVButton = navigationInputV.GetSelectedButton();

		if (!dropDownListOpened)
		{
			if (selectedVButton == 0)
			{
				resolutionPopupList.enabled = false;

				navigationButtonsH = CopyButtonList(QualityChoiceButtons);

				EGameQuality quality = m_gameOptions.abcOptions.quality;
				
				// Quality choice 1 stands for Low and 0 for the other level, so
				// QualityChoiceButtons must be ordered to match.
				if (quality == EGameQuality.Low)
				{
					UpdateHNavigationInputs(1);
					navigationInputH.SetSelectedButton(1, true);
				}
				else
				{
					UpdateHNavigationInputs(0);
				}

			}
			else if (selectedVButton == 1)
			{
				resolutionPopupList.enabled = true;
				
				navigationButtonsH.Clear();
				navigationButtonsH.Add(ResolutionChoiceButtons[0]);
				UpdateHNavigationInputs(0);
			}
			else if (selectedVButton == 2)
			{
				resolutionPopupList.enabled = false;

				navigationButtonsH.Clear();
				UpdateHNavigationInputs(0);
			}
		}
		else
		{
			if (trigger == AnimationOrTween.Trigger.OnHoverTrue && selectedVButton != previousSelectedV && uiscrollbar != null)
			{
				// Scroll position is the entry index over the entry count: entry 3 of 12 gives
				// 0.25.
				uiscrollbar.value = ((float)selectedVButton / (float)navigationButtonsV.Count);
			}

			if (trigger == AnimationOrTween.Trigger.OnClick && dropDownListOpened)
			{
				UICamera.Notify(navigationButtonsV[selectedVButton], "OnPress", true);
			}
		}
	}

	float GetScrollBarValueFromSelectedResolution()
	{
		return 0;
	}
	//==========================================
	// ON BUTTON V CONTROLS
	// ==========================================
	void OnButtonVControls(AnimationOrTween.Trigger trigger, GameObject button)
	{
		if (button== null)
		{
			Debug.LogError("No button in navigation input");
			return;
		}

		int previousSelectedV = selectedVButton;
		selectedVButton = navigationInputV.GetSelectedButton();

		if (QASettings.platformType == PLATFORM_TYPE.CONSOLE)
			UpdateNavigationInputControlsConsole(previousSelectedV);
		else
			UpdateNavigationInputControlsStandalone(previousSelectedV);
		
		UILabel label = button.GetComponent<UILabel>();
		
		if (label != null)
		{
			if (trigger == AnimationOrTween.Trigger.OnHoverTrue || trigger == AnimationOrTween.Trigger.OnHoverFalse)
			{
				label.color = trigger == AnimationOrTween.Trigger.OnHoverTrue ?  highlightedTextColor :  normalTextColor;
			}
		}
	}
	//==========================================
	// ON BUTTON H CONTROLS
	// ==========================================
	void OnButtonHControls(AnimationOrTween.Trigger trigger, GameObject button)
	{
		// Get selected button index
		int selectedHButton = navigationInputH.GetSelectedButton();
		this.selectedHButton = navigationInputH.GetSelectedButton();

		// Click on interaction
		if (trigger == AnimationOrTween.Trigger.OnHoverTrue && selectedVButton == 0)
		{
			UICamera.Notify(button, "OnClick", true);
		}

		// -1 marks that no slider step happened; slider values stay within 0..1, so they can never
		// equal it.
		float sensitivity = -1.0f;

		// Sliders
		UISlider slider = button.GetComponent<UISlider>();
		
		if (trigger == AnimationOrTween.Trigger.OnActivateTrue && slider != null)
		{
			slider.value = Mathf.Clamp01(slider.value + 0.1f);
			sensitivity = slider.value;
		}
		else if (trigger == AnimationOrTween.Trigger.OnActivateFalse && slider != null)
		{
			slider.value = Mathf.Clamp01(slider.value - 0.1f);
			sensitivity = slider.value;
		}

		if (sensitivity != -1.0f)
		{
			m_gameOptions.abcOptions.sensitivity = sensitivity;
		}
	}

	/// <summary>
	/// Collects the GameObject of every UILabel under the first UIScrollView found among the
	/// children, in hierarchy order. Returns null when no scroll view is found.
	/// </summary>
	List<GameObject> GetDropDownListButtons()
	{
		List<GameObject> outButtons = new List<GameObject>();

		UIScrollView scrollview = gameObject.GetComponentInChildren<UIScrollView>();
		UILabel[] labels = scrollview != null ? scrollview.gameObject.GetComponentsInChildren<UILabel>() : null;

		if (labels == null)
			return null;

		for(int i = 0; i < labels.Length; i++)
		{
			outButtons.Add(labels[i].gameObject);
		}

		return outButtons;
	}

	/// <summary>
	/// Destroys the parent of the first UIDragScrollView found, which is the container of the
	/// popup's entries. Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	void DestroyDropDownList()
	{
		GameObject parent;
		
		UIDragScrollView uidragscrollview = gameObject.GetComponentInChildren<UIDragScrollView>();
		
		if (uidragscrollview != null)
		{
			parent = uidragscrollview.transform.parent.gameObject;
			
			if (parent != null)
			{
				Destroy(parent);	
			}
		}
	}

	/// <summary>
	/// Linear search for the position in m_uiLangs whose language equals langIndex; returns -1 when
	/// absent. With languages [2, 0, 1], an input of 0 gives 1.
	/// </summary>
	int FromLangIndexToButtonIndex(int langIndex)
	{
        for (int i = 0; i < m_uiLangs.Count; i++)
        {
            if (m_uiLangs[i].lang == langIndex)
            {
                return i;
            }
        }
		return -1;
	}



	//Input pad controls the screen
	//==========================================
	// UPDATE NAVIGATION INPUT CONTROLS STANDALONE
	// ==========================================
	void UpdateNavigationInputControlsStandalone(int previousSelectedV)
	{
		if (previousSelectedV != selectedVButton)
		{
			if (selectedVButton == 0)
			{
				navigationInputH.highlightButtonOnNavigation = true;

				navigationButtonsH.Clear();
				navigationButtonsH.Add(navigationButtonsControlH[0]);
				navigationButtonsH.Add(navigationButtonsControlH[1]);

				UpdateHNavigationInputs(0);
				
				if (AC.StateHandler.PadInput)
				{
					navigationInputH.DisableButtonHighlight();
					navigationInputH.SetSelectedButton(0, true);
				}
				else
				{
					navigationInputH.DisableButtonHighlight();
					navigationInputH.SetSelectedButton(1, true);
				}
			}
			else if (selectedVButton == 1)
			{
				if (AC.StateHandler.PadInput)
				{
					navigationInputH.highlightButtonOnNavigation = true;
					navigationButtonsH.Clear();
					navigationButtonsH.Add(navigationButtonsControlH[2]);
					UpdateHNavigationInputs(0);
				}
				else
				{
					navigationInputH.highlightButtonOnNavigation = true;
					navigationButtonsH.Clear();
					UpdateHNavigationInputs(0);
				}
			}
			else if (selectedVButton == 2)
			{
				navigationInputH.highlightButtonOnNavigation = true;
				
				navigationButtonsH.Clear();
				navigationButtonsH.Add(navigationButtonsControlH[3]);
				UpdateHNavigationInputs(0);
			}

			else if (selectedVButton == 3)
			{
				navigationInputH.highlightButtonOnNavigation = true;
				
				navigationButtonsH.Clear();
				navigationButtonsH.Add(navigationButtonsControlH[4]);
				UpdateHNavigationInputs(0);
			}
			else
			{
				navigationInputH.highlightButtonOnNavigation = true;

				navigationButtonsH.Clear();
				UpdateHNavigationInputs(0);
			}
		}
	}
	//==========================================
	// UPDATE NAVIGATION INPUT CONTROLS CONSOLE
	// ==========================================
	void UpdateNavigationInputControlsConsole(int previousSelectedV)
	{
		if (previousSelectedV != selectedVButton)
		{
			if (selectedVButton == 0)
			{
				navigationInputH.highlightButtonOnNavigation = false;

				navigationButtonsH.Clear();
				navigationButtonsH.Add(navigationButtonsControlH[0]);
				UpdateHNavigationInputs(0);
			}
			else if (selectedVButton == 1)
			{
				navigationInputH.highlightButtonOnNavigation = false;

				navigationButtonsH.Clear();
				navigationButtonsH.Add(navigationButtonsControlH[1]);
				UpdateHNavigationInputs(0);
			}
			else if (selectedVButton == 2)
			{
				navigationInputH.highlightButtonOnNavigation = false;

				navigationButtonsH.Clear();
				navigationButtonsH.Add(navigationButtonsControlH[2]);
				UpdateHNavigationInputs(0);
			}
			else
			{
				navigationInputH.highlightButtonOnNavigation = false;

				navigationButtonsH.Clear();
				UpdateHNavigationInputs(0);
			}

			navigationInputH.highlightButtonOnNavigation = false;
		}
	}

#endregion
	//==========================================
	// UPDATE
	// ==========================================
	void Update()
	{
		if (m_reflectOptions)
		{
			ReflectOptions();
		}

		if (AC.StateHandler.PadInput)
		{
			GetNavigationTabInput();

			if (selectedVButton == -1)
			{
				navigationInputV.SetSelectedButton(0, true);
			}

			navigationInputV.Update();
			navigationInputH.Update();
		}
		else
		{
			HighlightAll(true);
		}
	}


	//==========================================
	// 0N SHOW LANG
	// ==========================================
	public void OnShowLang() 
	{
		SetActivePage(EOptionPages.PageLanguage);
		
		navigationButtonsV = CopyButtonList(navigationButtonsLanguages);
		navigationButtonsH = CopyButtonList(navigationSpokenLanguage);
		UpdateVNavigationInputs(0);

		if (m_gameOptions != null)
		{
			UpdateHNavigationInputs(m_gameOptions.abcOptions.audioLang);
		}

		if (!AC.StateHandler.PadInput)
		{
			HighlightAll(true);
		}

		CenterOnSelectedLang();
	}
	//==========================================
	// ON SHOW VOLUME
	// ==========================================
	public void OnShowVolume()
	{
		SetActivePage(EOptionPages.PageVolume);
		
		navigationButtonsV = CopyButtonList(navigationButtonsVolume);
		List<GameObject> buttons = new List<GameObject>();
		buttons.Add(navigationSliderVolume[0]);
		navigationButtonsH = CopyButtonList(buttons);

		if (!AC.StateHandler.PadInput)
		{
			HighlightAll(true);
		}
	}
	//==========================================
	// ON SHOW VIDEO
	// ==========================================
	public void OnShowVideo()
	{
		SetActivePage(EOptionPages.PageVideo);
		
		navigationButtonsV = CopyButtonList(navigationButtonsVideo);
		navigationButtonsH = CopyButtonList(QualityChoiceButtons);

		navigationInputH.highlightButtonOnNavigation = false;
		// Highlighting is off during Init so that building the list does not flash a highlight,
		// then restored.
		UpdateHNavigationInputs(0);
		navigationInputH.highlightButtonOnNavigation = true;
		
		if (m_gameOptions.abcOptions.quality == EGameQuality.Low)
		{
			OnSelectLowQuality();
		}
		else
		{
			OnSelectHighQuality();
		}

		if (!AC.StateHandler.PadInput)
		{
			HighlightAll(true);
		}
	}
	//==========================================
	// ON SHOW CONTROLS
	// ==========================================
	public void OnShowControls()
	{
		SetActivePage(EOptionPages.PageControls);
		
		if (AC.StateHandler.PadInput)
		{
			navigationButtonsV = CopyButtonList(navigationButtonsControlV);
			ShowPadControls(true);
		}
		else
		{
			navigationButtonsV.Clear();
			navigationButtonsV.Add(navigationButtonsControlV[0]);
			navigationButtonsV.Add(navigationButtonsControlV[4]);
			ShowPadControls(false);
		}
		navigationButtonsH.Clear();
		navigationButtonsH.Add(navigationButtonsControlH[0]);
		navigationButtonsH.Add(navigationButtonsControlH[1]);
		isPadEnable = AC.StateHandler.PadInput;
		
		UpdateVNavigationInputs(0);
		navigationInputH.highlightButtonOnNavigation = false;
		UpdateHNavigationInputs(-1);
		
		if (isPadEnable)
		{
			OnSelectPadInput();
		}
		else
		{
			OnSelectMouseInput();
		}
		
		if (keyboard == null)
		{
			keyboard = navigationButtonsControlH[1].GetComponent<UIToggle>();
		}
		if (pad == null)
		{
			pad = navigationButtonsControlH[0].GetComponent<UIToggle>();
		}
		
		// Horizontal entry 2 holds the invert-Y toggle and entry 3 the invert-X toggle; each is
		// cached on first use.
		int i = 2;
		
		// Invert Y Axis
		UIToggle toggle;
		toggle = navigationButtonsControlH[i].GetComponent<UIToggle>();
		
		if (toggle)
		{
			if (invertY == null)
			{
				invertY = toggle;
			}
			toggle.value = m_gameOptions.abcOptions.invertY;
		}
		
		// Invert X Axis
		int w = 3;
		toggle = navigationButtonsControlH[w].GetComponent<UIToggle>();
		
		if (toggle)
		{
			if (invertX == null)
			{
				invertX = toggle;
			}
			toggle.value = m_gameOptions.abcOptions.invertX;
		}
		
		int y = 3;
		UISlider slider = navigationButtonsControlH[y].GetComponent<UISlider>();
		
		if (slider)
		{
			slider.value = m_gameOptions.abcOptions.sensitivity;
		}
	}

	//==========================================
	// SET ACTIVE PAGE
	//==========================================
	void SetActivePage(EOptionPages page)
	{
		int count = Enum.GetValues(typeof(EOptionPages)).Length;
		BeginEditing();
        for (int i = 0; i < count; i++) 
		{
			NGUITools.SetActive(sortedPages[i], (int)page == i);
		}
		EndEditing();
		currentPage = page;
	}


	#region Reflect
	//==========================================
	UIToggle GetLangButtonToggle(int language)
	{
        for (int i = 0; i < m_uiLangs.Count; i++)
        {
            if (m_uiLangs[i].lang == language)
            {
                return m_uiLangs[i].iconAlpha.GetComponent<UIToggle>();
            }
        }
        return null;
	}

	/// <summary>
	/// Converts the language value to a voice code and returns the voice toggle whose upper-cased
	/// two-character name suffix equals it. A button named "Button_ab" yields "AB". Returns null
	/// when none matches or m_butVoice is null.
	/// </summary>
	UIToggle GetVoiceButtonToggle(int language)
	{
		if (m_butVoice != null)
		{
			for (int i = 0; i < m_butVoice.Length; i++)
			{
				string NomDuBouton = m_butVoice[i].name.Substring(m_butVoice[i].name.Length - 2).ToUpper();
				string voiceCode = Lang.IntToVoiceCode(language);

				if (voiceCode == NomDuBouton)
				{
					return m_butVoice[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Matches the button's two-character name suffix against the LANG_CODE names and returns that
	/// enum's integer, or 0 when no name matches.
	/// </summary>
	int GetCodeForButton(UIToggle toggle)
	{
		string NomDuBouton = toggle.name.Substring(toggle.name.Length - 2).ToUpper();
		
		foreach (LANG_CODE v in Enum.GetValues(typeof(LANG_CODE)))
		{
			if (v.ToString() == NomDuBouton)
			{
				return (int)v;
			}
		}
		return 0;
	}

	/// <summary>
	/// Same lookup against VOICE_CODE; this is the value OnAudioLangSelect passes to SetAudioLang.
	/// </summary>
	int GetVoiceCodeForButton(UIToggle toggle)
	{
		string NomDuBouton = toggle.name.Substring(toggle.name.Length - 2).ToUpper();
		
		foreach (VOICE_CODE v in Enum.GetValues(typeof(VOICE_CODE)))
		{
			if (v.ToString() == NomDuBouton)
			{
				return (int)v;
			}
		}
		return 0;
	}

	/// <summary>
	/// The on-screen back button goes through the main menu's options handler.
	/// </summary>
	public override void UI_ButtonBack()
    {
        MenuMain.instance.OnButtonOptions();
	}

	/// <summary>
	/// Pad back toggles the options submenu and resets the stored horizontal index. Returning true
	/// reports the back press as handled.
	/// </summary>
	public override bool OnButtonBack()
    {
        MenuMain.instance.OnToggleSubMenu(MenuMain.SUB_MENU.OPTIONS);
		selectedHButton = -1;
        return true;
	}

	/// <summary>
	/// Caches labels by name on first call and builds m_uiLangs once. Each existing "Item_1" child
	/// of "LangGrid" gets availableLanguages[i], so there must be no more children than languages;
	/// languages beyond the children are covered by clones of the first item. Example: 3 children
	/// and 5 languages give 2 clones, for languages 3 and 4.
	/// </summary>
	public override void CacheWidgetsDependencies()
	{
		if (m_title == null)
		{
			m_title = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Pause");
		}
		if (m_musicLabel == null)
		{
			m_musicLabel = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Music");
		}
		if (m_voiceLabel == null)
		{
			m_voiceLabel = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Voice");
		}
		if (m_soundLabel == null)
		{
			m_soundLabel = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Sound");
		}
		if (m_subTitlesLabel == null)
		{
			m_subTitlesLabel = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Subs");
		}
		if (m_langLabel == null)
		{
			m_langLabel = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Subs_Langage");
		}
		if (m_creditsLabel == null)
		{
			m_creditsLabel = WidgetUtility.GetWidget<UILabel>(gameObject, "Label_Credits");
		}

        if (m_uiLangs == null)
        {
            m_uiLangs = new List<UILang>();
            List<GameObject> uilangsObj = WidgetUtility.GetWidgetChilds(gameObject, "LangGrid", "Item_1");
            int nbChilds = uilangsObj.Count;
            int nbLangs = Config<GameConfiguration>.Instance.availableLanguages.Count;
            int nbClones = nbLangs > nbChilds ? nbLangs - nbChilds : 0;
            for (int i = 0; i < nbChilds; i++)
            {
                UILang lang = new UILang(uilangsObj[i], this);
                lang.lang = Lang.CodeToInt(Config<GameConfiguration>.Instance.availableLanguages[i]);
                m_uiLangs.Add(lang);
                UILangCollider comp = uilangsObj[i].GetComponent<UILangCollider>();
                // The collider keeps a link back to its UILang model.
                if (comp != null) comp.m_uiLang = lang;
            }
            if (nbChilds > 0)
            {
                Clone(m_uiLangs[0], nbClones, nbChilds);
            }
        }

        if (m_scrollView == null)
        {
            m_scrollView = WidgetUtility.GetWidget<UIScrollView>(gameObject, "LangScrollView");
        }
        if (m_grid == null && m_scrollView != null)
        {
            m_grid = WidgetUtility.GetWidget<UIGrid>(m_scrollView.gameObject, "LangGrid");
        }
        if (m_panel == null && m_scrollView != null)
        {
            m_panel = m_scrollView.gameObject.GetComponent<UIPanel>();
        }

        // Runs on every call, so labels are re-bound and voice buttons are re-checked each time
        // the menu is enabled.
        CreateLocalizations();

		// Voice deactivation
		if (Config<GameConfiguration>.Instance.availableLanguages.Count == 1)
		{
			if (m_butVoice.Length > 1)
			{
				List<UIToggle> newVoices = new List<UIToggle>(m_butVoice);
				newVoices.RemoveAt(newVoices.Count - 1);
				m_butVoice = newVoices.ToArray();
			}

			if (navigationSpokenLanguage.Count > 1)
			{
				navigationSpokenLanguage.RemoveAt(navigationSpokenLanguage.Count - 1);
			}
		}
	}

	/// <summary>
	/// Binds each label to its localization key, then hides the parent of every voice toggle whose
	/// two-letter name suffix is not listed in availableVoices. The flag set inside the loop means
	/// a match was found.
	/// </summary>
	public void CreateLocalizations()
	{
		MenuLoc.Create(m_title, "MENU_PAUSE_TI");
		MenuLoc.Create(m_musicLabel, "MENU_OPTIONS_MUSIC");
		MenuLoc.Create(m_voiceLabel, "MENU_OPTIONS_LANGUAGEVOICE");
		MenuLoc.Create(m_soundLabel, "MENU_OPTIONS_SOUND");
		MenuLoc.Create(m_subTitlesLabel, "MENU_OPTIONS_LANGUAGESUB");
		MenuLoc.Create(m_langLabel, "MENU_OPTIONS_LANGUAGETITLE");
		MenuLoc.Create(m_creditsLabel, "MENU_MAIN_CREDITS");

		// Lang button deactivation
		if (m_butVoice != null)
		{
			for (int i = 0; i < m_butVoice.Length; i++)
			{
				bool missingVoice = false;
				string NomDuBouton = m_butVoice[i].name.Substring(m_butVoice[i].name.Length - 2).ToUpper();
				foreach (var item in Config<GameConfiguration>.Instance.availableVoices) 
				{
					if (item == NomDuBouton)
					{
						missingVoice = true;
						break;
					}
				}
				if (!missingVoice)
				{
					m_butVoice[i].transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Copies the stored sensitivity into the slider; the slider callback that follows is filtered
	/// by acceptInputs.
	/// </summary>
	void ReflectPadOptions() 
	{
		float sensitivity = (float)m_gameOptions.abcOptions.sensitivity;

		// Pad options
		if (m_sensitivitySlider != null)
			m_sensitivitySlider.value = sensitivity;
	}

	/// <summary>
	/// Each Reflect method copies stored values into widgets inside BeginEditing/EndEditing, so the
	/// change callbacks those writes trigger are ignored. Each one does nothing when options are
	/// not loaded.
	/// </summary>
	void ReflectSoundOptions() 
	{
		if (m_gameOptions == null)
			return;

		BeginEditing();

		float sfxVol = m_gameOptions.optionsData.sfxVolume;
		float musicVol = m_gameOptions.optionsData.musicVolume;
		float voiceVol = m_gameOptions.optionsData.speechVolume;

		if (m_soundVolSlider != null)
			m_soundVolSlider.value = sfxVol;

		if (m_musicVolSlider != null)
			m_musicVolSlider.value = musicVol;

		if (m_voiceVolSlider != null)
			m_voiceVolSlider.value = voiceVol;

		EndEditing();
	}

	void ReflectSubtitlesOptions() 
	{
		if (m_gameOptions == null)
			return;
		
		BeginEditing();

		buttonSubtitles.value = m_gameOptions.optionsData.showSubtitles;
		buttonReplayKit.value = m_gameOptions.abcOptions.enableReplayKit;

		EndEditing();
	}

	/// <summary>
	/// Unchecks the subtitle and voice toggles for language values 0..4 except the current ones,
	/// then checks the current ones. Languages with no toggle are skipped.
	/// </summary>
	void ReflectLanguagesOptions()
	{
		if (m_gameOptions == null)
			return;

		BeginEditing();

		UIToggle toggle = null;

		// Reflect Lang
        for (int i = 0; i < 5; i++)
        {
            toggle = GetLangButtonToggle(i);

            if (toggle != null && i != SOLMEREN.OptionsCache.data.language)
            {
                toggle.Set(false);
            }
        }

        toggle = GetLangButtonToggle(SOLMEREN.OptionsCache.data.language);

        if (toggle != null)
        {
            toggle.value = true;
        }

		// Reflect Audio Lang
		for (int i = 0; i < 5; i++)
		{
			toggle = GetVoiceButtonToggle(i);
			
			if (toggle != null && i != m_gameOptions.abcOptions.audioLang)
			{
				toggle.Set(false);
			}
		}
		
		toggle = GetVoiceButtonToggle(m_gameOptions.abcOptions.audioLang);
		
		if (toggle != null)
		{
			toggle.value = true;
		}

		EndEditing();
	}

	void ReflectScreenOptions() 
	{
		if (m_gameOptions == null)
			return;

		BeginEditing();
		resolutionPopupList.value = m_gameOptions.abcOptions.screenResolution;

		EndEditing();
	}

	/// <summary>
	/// The flag is cleared first, so this runs once per enable; from then on only m_editing blocks
	/// input during the individual writes.
	/// </summary>
	void ReflectOptions() 
	{
		m_reflectOptions = false;
		ReflectSoundOptions();
		ReflectSubtitlesOptions();
		ReflectLanguagesOptions();
		ReflectScreenOptions();
		ReflectPadOptions();
	}
#endregion

	/// <summary>
	/// Runs before OnEnable, so the navigation inputs and slider copies exist by the time OnEnable
	/// and OnShowLang use them. Resolution and replay kit widgets start hidden.
	/// </summary>
	void Awake()
	{
		m_soundVolSlider = soundSlider;
		m_voiceVolSlider = speechSlider;
		m_musicVolSlider = musicSlider;

		m_sensitivitySlider = sensitivitySlider;

		NGUITools.SetActive(resolutionPopupList.gameObject, false);
		
		NGUITools.SetActive(resolutionLabel.gameObject, false);
		NGUITools.SetActive(replayKitLabel.gameObject, false);
		NGUITools.SetActive(replayKitButton.gameObject, false);


		//---------------------------------------------------
		// Keyboard and Pad Navigation

		navigationInputV = new NavigationInput();
 		navigationInputH = new NavigationInput();
	}

    /// <summary>
    /// OnEnable is called when the object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
		// Must come before the loop below, because it builds m_uiLangs, whose iconAlpha objects
		// become the subtitle navigation targets.
		CacheWidgetsDependencies();

		// Initialize navigation
		navigationSubtitlesLanguage.Clear();
		for (int i = 0; i < m_uiLangs.Count; i++)
		{
			navigationSubtitlesLanguage.Add(m_uiLangs[i].iconAlpha.gameObject);
		}
		// Blocks option writes until the next Update reflects the stored values into the widgets.
		m_reflectOptions = true;

		// Fetched before OnShowLang, which reads audioLang.
		m_gameOptions = ABCOptions.Get();

		m_grid.Reposition();

		if (AC.StateHandler.PadInput)
			navigationInputV.DisableButtonHighlight();
		else
			navigationInputV.EnableButtonHighlight();

		OnShowLang();

		// Ticks the toggle of the current language; the callback this raises is ignored while
		// m_reflectOptions is still set.
		UIToggle toggle = GetLangButtonToggle(AC.Options.GetLanguage());
		if (toggle != null)
			toggle.value = true;


		isPadEnable = AC.StateHandler.PadInput;
    }

    /// <summary>
    /// OnDisable is called when the object gets disabled.
    /// </summary>
    protected override void OnDisable()
    {
		base.OnDisable();

		// Save options when leaving
		m_gameOptions.SavePrefs();
    }

	//==========================================
	// POPULATE RESOLUTION LIST
	//==========================================
	public static List<string> PopulateResolutionList()
	{
		List<string> resList = new List<string>();

		for (int i = Screen.resolutions.Length - 1; i >= 0 ; i--)
		{
			Resolution reso = Screen.resolutions[i];
			if(reso.width >= 1024 && IsCorrectResolution(reso))
			{
				resList.Add(reso.width + "x" + reso.height);
			}
		}
		
		return resList;
	}
	//==========================================
	// IS CORRECT RESOLUTION
	//==========================================
	public static bool IsCorrectResolution(Resolution res)
	{
		// Exact float comparison accepts only sizes that reduce exactly to a listed ratio:
		// 1920/1080 and 16/9 round to the same float, while 1366x768 (about 1.7786) is rejected.
		float aspect = (float)res.width / (float)res.height;
		
		if (aspect == (float)4/(float)3 || aspect == (float)16/(float)10 || aspect == (float)16/(float)9)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	

	#region Events
	/// <summary>
	/// NGUI slider callback; UIProgressBar.current is the slider that raised it.
	/// </summary>
	public void OnSfxVolumeChanged()
	{
		if (!acceptInputs)
			return;

		float sfxVol = UIProgressBar.current.value;

		SetSfxVolume(sfxVol);
	}
	//==========================================
	// Set SFX Volume
	//==========================================
	private void SetSfxVolume(float _volume)
	{
		Galnovo.AudioSourceManager.SetVolume(Galnovo.AudioSourceCategory.SFX, _volume);
		m_gameOptions.optionsData.sfxVolume = _volume;
		m_gameOptions.SetVolume(AC.SoundType.SFX);
	}

	public void OnMusicVolumeChanged()
	{
		if (!acceptInputs)
			return;

		float musicVol = UIProgressBar.current.value;

		SetMusicVolume(musicVol);
	}
	
	private void SetMusicVolume(float _volume)
	{
		Galnovo.AudioSourceManager.SetVolume(Galnovo.AudioSourceCategory.Music, _volume);
		m_gameOptions.optionsData.musicVolume = _volume;
		m_gameOptions.SetVolume(AC.SoundType.Music);
	}

	public void OnSpeechVolumeChanged()
	{
		if (!acceptInputs)
			return;

		float speechVol = UIProgressBar.current.value;

		SetSpeechVolume(speechVol);
	}
	
	private void SetSpeechVolume(float _volume)
	{
		Galnovo.AudioSourceManager.SetVolume(Galnovo.AudioSourceCategory.Voice, _volume);
		m_gameOptions.optionsData.speechVolume = _volume;
	}

	/// <summary>
	/// Only acts on the language page. It stores the subtitle flag and logs an analytics event
	/// labelled "On" or "Off".
	/// </summary>
	public void OnToggleSubtitles()
	{
		if (currentPage != EOptionPages.PageLanguage)
			return;

		if (acceptInputs && m_gameOptions != null)
		{
			m_gameOptions.optionsData.showSubtitles = buttonSubtitles.value;

			string subOn;
			if (m_gameOptions.optionsData.showSubtitles)
				subOn = "On";
			else
				subOn = "Off";

			EventHitBuilder eHB = new EventHitBuilder().SetEventCategory("Main Menu").SetEventAction("Subtitles").SetEventLabel(subOn);
			ABCEntryPoint.GoogleAnalytics.LogEvent(eHB);
		}
	}

	/// <summary>
	/// Only acts on the video page.
	/// </summary>
	public void OnToggleReplayKit()
	{
		if (currentPage != EOptionPages.PageVideo)
			return;

		if (acceptInputs && m_gameOptions != null)
		{
			m_gameOptions.abcOptions.enableReplayKit = buttonReplayKit.value;
		}
	}

    /// <summary>
    /// Ignores uncheck events. It then walks the LANG values in enum order, and for the first one
    /// whose toggle is checked calls OnLangSelected on the matching UILang.
    /// </summary>
    public void OnLangSelect()
    {
        if (acceptInputs)
        {
            if (UIToggle.current == null)
                return;

            if (!UIToggle.current.value)
                return;

            if (m_uiLangs != null)
            {
                foreach (LANG l in Enum.GetValues(typeof(LANG)))
                {
                    int lang = (int)l;
                    UIToggle toggle = GetLangButtonToggle((int)l);
                    if (toggle != null && toggle.value)
                    {
                        for (int i = 0; i < m_uiLangs.Count; i++)
                        {
                            if (m_uiLangs[i].lang == lang)
                            {
                                m_uiLangs[i].OnLangSelected();
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Finds which voice toggle raised the event, turns its name suffix into a voice code and hands
	/// it to SetAudioLang.
	/// </summary>
	public void OnAudioLangSelect()
	{
		if (!acceptInputs)
			return;

		for (int i = 0; i < m_butVoice.Length; i++)
		{
			if (UIToggle.current == m_butVoice[i])
			{
				int g = GetVoiceCodeForButton(m_butVoice[i]);
				m_gameOptions.SetAudioLang(g);
				break;
			}
		}
	}

	/// <summary>
	/// Keeps the previous resolution, falling back to "640x480" when none is stored, then applies
	/// the new one and starts the confirmation countdown. If it is not confirmed,
	/// OnCancelResolution restores the previous resolution.
	/// </summary>
	public void OnResolutionChanged()
	{
		if (!acceptInputs)
			return;
		
		string screenResolution = UIScrollablePopupList.current.value;

		// work around to avoid calling changeResolution when the function is called from OnEnable (linked to ReflectOptions())
		if (m_gameOptions.abcOptions.screenResolution == screenResolution)
			return;

		m_previous_resolution = m_gameOptions.abcOptions.screenResolution;
		
		if (String.IsNullOrEmpty(m_previous_resolution))
		m_previous_resolution = "640x480";
		
		bResolutionAccepted = false;
		
		SetResolution(screenResolution);
		m_resolutionTimer = ResolutionTimerCheck();
		StartCoroutine(m_resolutionTimer);
	}
	//==========================================
	// SET RESOLUTION
	//==========================================
	private void SetResolution(string res)
	{
		if (String.IsNullOrEmpty(res))
			return;

		string[] words = res.Split(new Char[] { 'x' });
		
		if (words.Length == 2)
		{
			int width = StringExtensions.ToInteger(words[0]);
			int height = StringExtensions.ToInteger(words[1]);
			m_gameOptions.abcOptions.screenResolution = res;
			Screen.SetResolution(width, height, true);
			StartCoroutine(ClearScreen());
		}
	}

	/// <summary>
	/// Waits until the frame has rendered, then clears colour and depth to black.
	/// </summary>
	IEnumerator ClearScreen()
	{
		yield return new WaitForEndOfFrame();
		GL.Clear(true,true,Color.black);
	}

	/// <summary>
	/// Shows a cancel/validate popup whose text counts down once per second. When the loop ends
	/// without a confirmation, the resolution is reverted.
	/// </summary>
	IEnumerator ResolutionTimerCheck()
	{
        PopupYesNo popupYesNo = MenuMode.Menus.ShowPopup<PopupYesNo>(MenuMode.POPUP.YES_NO, true);
		int secondElapsed = 0;

		string textLocalized = new Loc(loc_resolution_confirm).txt;

		if (popupYesNo != null)
		{
			popupYesNo.style = PopupYesNo.STYLE.CANCEL_VALIDATE;
			popupYesNo.text = textLocalized + "\n" + resolutionConfirmationCountDown.ToString();
			popupYesNo.@delegate = OnResolutionConfirmation;
			popupYesNo.DoubleRender(false);
        }

		while (secondElapsed <= resolutionConfirmationCountDown && !bResolutionAccepted)
		{
			int timeRemaining = resolutionConfirmationCountDown - secondElapsed;
			popupYesNo.text = textLocalized + "\n" + timeRemaining.ToString();

			yield return new WaitForSeconds(1);
			secondElapsed++;
		}

		if (!bResolutionAccepted)
		{
			OnCancelResolution();
		}
	}

    /// <summary>
    /// Popup callback. It hides the popup, marks the resolution as accepted and stops the
    /// countdown. Cancel reverts; validate closes the drop-down list if it is open.
    /// </summary>
    private void OnResolutionConfirmation(PopupYesNo popup, PopupYesNo.BUTTON button)
    {
        MenuMode.Menus.ShowPopup(MenuMode.POPUP.YES_NO, false);
        bResolutionAccepted = true;
        if (m_resolutionTimer != null)
            StopCoroutine(m_resolutionTimer);

        if (button == PopupYesNo.BUTTON.CANCEL)
        {
            OnCancelResolution();
        }
        else
        {
            if (dropDownListOpened)
            {
                EnableDropDownList(false);
                DestroyDropDownList();
            }
        }
    }

	/// <summary>
	/// Restores the stored string and the popup value under the editing guard, so
	/// OnResolutionChanged does not start another countdown, then re-applies the previous size.
	/// </summary>
	private void OnCancelResolution()
    {
        MenuMode.Menus.ShowPopup(MenuMode.POPUP.YES_NO, false);
        m_gameOptions.abcOptions.screenResolution = m_previous_resolution;
        BeginEditing();
        resolutionPopupList.value = m_previous_resolution;
        EndEditing();
        SetResolution(m_previous_resolution);
    }

	
	public void OnQualityChange()
	{
		if (!acceptInputs || !UIToggle.current.value)
			return;
		
		EGameQuality quality = EGameQuality.High;
		
		if (quality != m_gameOptions.abcOptions.quality)
		{
			m_gameOptions.SetQualitySettings(quality);
		}
	}

	//==========================================
	// ON SELECT LOW QUALITY
	//==========================================
	public void OnSelectLowQuality()
	{
		if (!acceptInputs)
			return;
		
		EGameQuality quality = EGameQuality.Low;
		
		if (quality != m_gameOptions.abcOptions.quality)
		{
			m_gameOptions.SetQualitySettings(quality);
		}

		lowQualityHighlight.SetActive(true);
		highQualityHighlight.SetActive(false);
		lowQualityUnselected.SetActive(false);
		highQualityUnselected.SetActive(true);
	}
	//==========================================
	// ON SELECT HIGH QUALITY
	//==========================================
	public void OnSelectHighQuality()
	{
		if (!acceptInputs)
			return;
		
		EGameQuality quality = EGameQuality.High;
		
		if (quality != m_gameOptions.abcOptions.quality)
		{
			m_gameOptions.SetQualitySettings(quality);
		}

		lowQualityHighlight.SetActive(false);
		highQualityHighlight.SetActive(true);
		lowQualityUnselected.SetActive(true);
		highQualityUnselected.SetActive(false);
	}


	//CONTROLS OPTIONS (pad or mouse)
	public void OnInvertXAxis()
	{
		if (!acceptInputs)
			return;
		
		m_gameOptions.abcOptions.invertX = invertX.value;
	}

	public void OnInvertYAxis()
	{
		if (!acceptInputs)
			return;
		
		m_gameOptions.abcOptions.invertY = invertY.value;
	}

	public void OnSensitivityChanged()
	{
		if (!acceptInputs)
			return;

		float sensitivity = UIProgressBar.current.value;
		m_gameOptions.abcOptions.sensitivity = sensitivity;
	}
	//-------------------

	public void OnChangeInputMethod(UISprite selectionSprite)
	{
		if (!acceptInputs)
			return;

		if (IsPadControlSprite(selectionSprite))
		{	
			AC.StateHandler.instance.ChangeInputMethod(UIToggle.current.value);
			m_gameOptions.abcOptions.pad = UIToggle.current.value;
			isPadEnable = AC.StateHandler.instance.SettingsManager.inputMethod == AC.InputMethod.KeyboardOrController;

			if (!AC.StateHandler.PadInput)
			{
				navigationInputH.DisableButtonHighlight();
				navigationInputV.DisableButtonHighlight();
			}
			else
			{
				navigationInputV.HighlightSelectedButton(true);
			}
		}
	}

	/// <summary>
	/// Switches to pad input, swaps the markers, selects vertical row 0 and shows the pad-only
	/// rows. The rebuilt vertical list reaches navigationInputV only the next time
	/// UpdateVNavigationInputs runs.
	/// </summary>
	public void OnSelectPadInput()
	{
		if (!acceptInputs)
			return;
		
		AC.StateHandler.instance.ChangeInputMethod(true);
		m_gameOptions.abcOptions.pad = true;
		isPadEnable = true;
		
		padInputHighlight.SetActive(true);
		mouseInputHighlight.SetActive(false);
		padInputUnselected.SetActive(false);
		mouseInputUnselected.SetActive(true);

		navigationInputV.DisableButtonHighlight();
		navigationInputV.SetSelectedButton(0, true);

		ShowPadControls(true);
		SetNavigationInputVControls(true);
	}
	
	/// <summary>
	/// Mirror of OnSelectPadInput for mouse input: it highlights all rows and keeps only rows 0 and
	/// 4 in the vertical list.
	/// </summary>
	public void OnSelectMouseInput()
	{
		if (!acceptInputs)
			return;

		AC.StateHandler.instance.ChangeInputMethod(false);
		m_gameOptions.abcOptions.pad = false;
		isPadEnable = false;
		
		padInputHighlight.SetActive(false);
		mouseInputHighlight.SetActive(true);
		padInputUnselected.SetActive(true);
		mouseInputUnselected.SetActive(false);

		HighlightAll(true);
		ShowPadControls(false);
		SetNavigationInputVControls(false);
	}

	/// <summary>
	/// Compares the sprite's parent with the parent of horizontal control entry 0.
	/// </summary>
	bool IsPadControlSprite (UISprite sprite)
	{
		GameObject ParentName = sprite.gameObject.gameObject.transform.parent.gameObject;
		
		if (ParentName == navigationButtonsControlH[0].transform.parent.gameObject)
		{
			return true;
		}
		
		return false;
	}

	
	public void OnChangeSensitivity()
	{
		Debug.Log ("OnChangeSensitivity");
	}

	/// <summary>
	/// Runs after OnEnable. It trims tabs for the platform and then re-shows the current page, so
	/// the navigation lists reflect the trimmed content.
	/// </summary>
	void Start()
	{
		if (QASettings.platformType == PLATFORM_TYPE.CONSOLE)
		{
			ChangeNavButtonsForConsole();
			RemoveVideoTab();
		}
		else if (QASettings.platformType == PLATFORM_TYPE.HANDHELD)
		{
			RemoveControlsTab();
		}

		SetVisibleTab();
	}
	
	/// <summary>
	/// Hides and removes the first control row, and removes the first two horizontal entries (the
	/// pad and mouse toggles), which shifts every later index down by two.
	/// </summary>
	void ChangeNavButtonsForConsole()
	{
		navigationButtonsControlV[0].SetActive(false);
		navigationButtonsControlV.RemoveAt(0);
		
		navigationButtonsControlH.RemoveAt(0);
		navigationButtonsControlH.RemoveAt(0);
	}
	#endregion

	#region Tabs
	//==========================================
	// GET NAVIGATION TAB INPUT
	//==========================================
	void GetNavigationTabInput()
	{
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
		
		if (InputMatching.GetButtonDown(InputMatching.InputKey.ButtonRight))
		{
			if (!dropDownListOpened)
			{
				OnButtonBack();
			}
			else
			{
				EnableDropDownList(false);
				DestroyDropDownList();

				navigationButtonsH.Clear();
				navigationButtonsH = CopyButtonList(QualityChoiceButtons);
				navigationButtonsH.Add(ResolutionChoiceButtons[0]);
				
				EGameQuality quality = m_gameOptions.abcOptions.quality;
				
				if (quality == EGameQuality.Low)
				{
					UpdateHNavigationInputs(1);
					navigationInputH.SetSelectedButton(1, true);
				}
				else
				{
					UpdateHNavigationInputs(0);
				}

				navigationButtonsV = CopyButtonList(navigationButtonsVideo);
				
				UpdateVNavigationInputs(1);
			}
		}
	}
	//==========================================
	// NEXT TAB
	//==========================================
	private void NextTab()
	{
		int count = Enum.GetValues(typeof(EOptionPages)).Length;
		int next = (int)currentPage + 1;
		if (QASettings.platformType == PLATFORM_TYPE.CONSOLE && next == (int)EOptionPages.PageVideo)
			next++;
		else if (QASettings.platformType == PLATFORM_TYPE.HANDHELD && next == (int)EOptionPages.PageControls)
			next = count;

		if (next < count)
		{
			navigationInputV.DisableButtonHighlight();
			currentPage = (EOptionPages)next;
			
			SetVisibleTab();
		}
	}
	//==========================================
	// PREVIOUS TAB
	//==========================================
	private void PreviousTab()
	{
		int prev = (int)currentPage - 1;
		if (QASettings.platformType == PLATFORM_TYPE.CONSOLE && prev == (int)EOptionPages.PageVideo)
			prev--;

		if (prev >= 0)
		{
			navigationInputV.DisableButtonHighlight();
			currentPage = (EOptionPages)prev;
			
			SetVisibleTab();
		}
	}
	//==========================================
	// SET VISIBLE TAB
	//==========================================
	private void SetVisibleTab()
	{
		navigationInputV.DisableButtonHighlight();

		// Page 1
		if (currentPage == EOptionPages.PageLanguage)
		{
			OnShowLang();
		}
		// Page 2
		else if (currentPage == EOptionPages.PageVolume)
		{
			OnShowVolume();
		}
		// Page 3
		else if (currentPage == EOptionPages.PageVideo)
		{
			OnShowVideo();
		}
		// Page 4
		else if (currentPage == EOptionPages.PageControls)
		{
			OnShowControls();
		}
		
		UpdateVNavigationInputs(0);

		navigationInputH.DisableButtonHighlight();
		navigationInputV.DisableButtonHighlight();

		if (currentPage == EOptionPages.PageVolume)
		{
			UpdateHNavigationInputs(0);
			navigationInputH.highlightButtonOnNavigation = true;
		}
		else if (currentPage == EOptionPages.PageLanguage)
		{
            UpdateHNavigationInputs(m_gameOptions.abcOptions.audioLang);
			navigationInputH.highlightButtonOnNavigation = true;
            navigationInputH.SetSelectedButton(m_gameOptions.abcOptions.audioLang, true);
		}
		else if (currentPage == EOptionPages.PageVideo)
		{
			navigationInputH.highlightButtonOnNavigation = true;
		}
		else if (currentPage == EOptionPages.PageControls)
		{
			navigationInputH.highlightButtonOnNavigation = false;
		}


		navigationInputV.SetSelectedButton(0, true);

		if (!AC.StateHandler.PadInput)
		{
			navigationInputH.DisableButtonHighlight();
			navigationInputV.DisableButtonHighlight();
		}


		if (currentPage == EOptionPages.PageControls)
		{
			navigationInputH.highlightButtonOnNavigation = true;
		}
	}
	//==========================================
	// UPDATE V NAVIGATION INPUTS
	//==========================================
	void UpdateVNavigationInputs(int buttonIndex)
	{
		List<GameObject> buttons = new List<GameObject>();
		
		foreach (GameObject b in navigationButtonsV)
		{
			buttons.Add(b);
		}


		if (currentPage == EOptionPages.PageLanguage)
		{
			navigationInputV.@delegate = OnButtonVLanguage;
		}
		else if (currentPage == EOptionPages.PageVolume)
		{
			navigationInputV.@delegate = OnButtonVVolume;
		}
		else if (currentPage == EOptionPages.PageVideo)
		{
			navigationInputV.@delegate = OnButtonVVideo;
		}
		else if (currentPage == EOptionPages.PageControls)
		{
			navigationInputV.@delegate = OnButtonVControls;
		}
		
		navigationInputV.Init(buttons, dropDownListOpened, 17);
		
		if (buttonIndex != -1)
		{
			navigationInputV.SetSelectedButton(buttonIndex, true);
		}
	}
	//==========================================
	// UPDATE H NAVIGATION INPUTS
	//==========================================
	void UpdateHNavigationInputs(int buttonIndex)
	{
		List<GameObject> buttons = new List<GameObject>();
		
		foreach (GameObject b in navigationButtonsH)
		{
			buttons.Add(b);
		}

		
		if (currentPage == EOptionPages.PageLanguage)
		{
			navigationInputH.@delegate = OnButtonHLanguage;
		}
		else if (currentPage == EOptionPages.PageVolume)
		{
			navigationInputH.@delegate = OnButtonHVolume;
		}
		else if (currentPage == EOptionPages.PageVideo)
		{
			navigationInputH.@delegate = OnButtonHVideo;
		}
		else if (currentPage == EOptionPages.PageControls)
		{
			navigationInputH.@delegate = OnButtonHControls;
		}
		
		
		navigationInputH.highlightButtonOnNavigation = false;
		navigationInputH.Init(buttons, true, 34);
		navigationInputH.highlightButtonOnNavigation = true;

		if (buttonIndex != -1 &&
			currentPage != EOptionPages.PageVolume &&
			currentPage != EOptionPages.PageVideo)
		{
			// Specific think to do with the Pad panel page
			if (!(currentPage == EOptionPages.PageControls && navigationInputV.GetSelectedButton() == 0))
			{
				navigationInputH.SetSelectedButton(buttonIndex, true);
			}
		}
		else if (buttonIndex != -1 && currentPage == EOptionPages.PageControls)
		{
			// Specific think to do with the Pad panel page
			navigationInputH.SetSelectedButton(AC.StateHandler.PadInput? 1: 0, true);
		}

	}
	
	/// <summary>
	/// Colours the label of each vertical row that has no UIButton: highlighted when show is true,
	/// otherwise normal.
	/// </summary>
	private void HighlightAll(bool show)
	{
		
		GameObject button = null;
		UILabel label = null;
		UIButton btn = null;

		
		for (int i = 0; i < navigationButtonsV.Count; i++)
		{
			button = null;
			label = null;
			btn = null;
			
			button = navigationButtonsV[i];

			label = button.GetComponentInChildren<UILabel>();

			btn = button.GetComponent<UIButton>();
			
			if (label != null && btn == null)
			{
				label.color = show ? highlightedTextColor : normalTextColor;
			}
		}
	}
	
	
	/// <summary>
	/// Shallow copy: the working lists are cleared and refilled, and without the copy those edits
	/// would empty or alter the source lists in the inspector fields.
	/// </summary>
	List<GameObject> CopyButtonList(List<GameObject> sourceButtons)
	{
		List<GameObject> copyButtons = new List<GameObject> ();
		foreach (GameObject obj in sourceButtons) {
			copyButtons.Add (obj);
		}
		return copyButtons;
	}
	
	/// <summary>
	/// Moves the first three controls-tab labels onto the anchors of the video tab, then hides the
	/// video tab objects, so Controls takes Video's place. Both lists need at least three entries.
	/// </summary>
	void RemoveVideoTab()
	{
		for(int i = 0;i<3 ; i++)
		{
			UILabel controlsLab = controlsTabButton[i].GetComponent<UILabel>();
			UILabel videoLab = videoTabButton[i].GetComponent<UILabel>();
			
			if(videoLab != null && controlsLab!=null)
			{
				controlsLab.leftAnchor = videoLab.leftAnchor;
				controlsLab.rightAnchor = videoLab.rightAnchor;
				controlsLab.bottomAnchor = videoLab.bottomAnchor;
				controlsLab.topAnchor = videoLab.topAnchor;
			}
		}

		for (int i = 0; i < 3; i++)
		{
			videoTabButton [i].SetActive (false);
		}
	}
	
	void RemoveControlsTab()
	{
		for (int i = 0; i < controlsTabButton.Count; i++)
		{
			controlsTabButton[i].SetActive(false);
		}
	}
	
	void ShowPadControls(bool show)
	{
		InvertXGO.SetActive(show);
		InvertYGO.SetActive(show);
		SensibilityGO.SetActive(show);
	}

	/// <summary>
	/// Only rebuilds navigationButtonsV: every control row for pad, or rows 0 and 4 otherwise.
	/// </summary>
	void SetNavigationInputVControls(bool pad)
	{
		navigationButtonsV.Clear();
		
		if(pad)
		{
			navigationButtonsV = CopyButtonList(navigationButtonsControlV);
		}
		else
		{
			navigationButtonsV.Add(navigationButtonsControlV[0]);
			navigationButtonsV.Add(navigationButtonsControlV[4]);
		}
	}
    #endregion

    #region LangGrid
    /// <summary>
    /// Instantiates copies of the first language item under the same parent, with the same scale
    /// and name. Each copy gets availableLanguages[firstIndex + i] and is linked to its collider.
    /// Returns early for a missing model or a non-positive count.
    /// </summary>
    void Clone(UILang lang, int nbClones, int firstIndex)
    {
        if (lang == null) return;
        if (lang.root == null) return;
        if (nbClones <= 0) return;

        for (int i = 0; i < nbClones; i++)
        {
            GameObject obj = Instantiate(lang.root) as GameObject;
            obj.transform.parent = lang.root.transform.parent;
            obj.transform.localScale = lang.root.transform.localScale;
            obj.name = lang.root.name;
            UILang clone = new UILang(obj, this);
            clone.lang = Lang.CodeToInt(Config<GameConfiguration>.Instance.availableLanguages[i + firstIndex]);
            m_uiLangs.Add(clone);
            UILangCollider comp = obj.GetComponent<UILangCollider>();
            if (comp != null) comp.m_uiLang = clone;
        }
    }

    /// <summary>
    /// Asks every language item to refresh its state from the current language.
    /// </summary>
    public void UnselectLang()
    {
        for (int i = 0; i < m_uiLangs.Count; i++)
        {
            m_uiLangs[i].UpdateFromLang();
        }
    }

    /// <summary>
    /// Centres the scroll view on the selected subtitle language, or on the first item when it is
    /// not found, so m_uiLangs must not be empty.
    /// </summary>
    void CenterOnSelectedLang()
    {
        int language = SOLMEREN.OptionsCache.data.language;

        for (int i = 0; i < m_uiLangs.Count; i++)
        {
            if (m_uiLangs[i].lang == language)
            {
                m_uiLangs[i].centerOnClick.OnClick();
                return;
            }
        }

        m_uiLangs[0].centerOnClick.OnClick();
    }
    #endregion

    #region SubTypes
    /// <summary>
    /// The values also serve as indices into sortedPages and as the tab order used by NextTab and
    /// PreviousTab.
    /// </summary>
    [Serializable]
	public enum EOptionPages
	{
		PageLanguage = 0,
		PageVolume = 1,
		PageVideo = 2,
		PageControls = 3
	}
	#endregion

}
