/*
 * Drives the reconstitution menu. Three location buttons each launch one scene, and any location
 * the current profile has not flagged shows an "off" sprite in its place. CacheWidgetsDependencies
 * caches the widgets once. Every OnEnable then resets visibility from the profile flags, refreshes
 * each button's "new" badge, rebuilds the vertical pad navigation over the on/off objects now
 * showing, and updates the three tab badges. Clicking a location marks it in the profile,
 * refreshes the badges, loads the level and logs an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using AnimationOrTween;

public class MenuReconstitutions : MenuBehaviour
{
    /// <summary>
    /// Indexes the button, off-button, level-name and badge arrays; NB is the count (3) and serves
    /// as a loop bound, not as a location.
    /// </summary>
    public enum LOCATION
    {
        ANDOVER = 0,
        BEXHILL = 1,
        CHURSTON = 2,

        NB,
    };
    private UILabel m_title = null;

    private GameObject[] m_buttons = null;
    private GameObject[] m_offButtons = null;

    private string[] m_levelsNames = null;

    // controller
    public NavigationInput navigationInputV;
    public List<GameObject> navigationButtonsV;
    public List<GameObject> navigationButtonsVOnOff;

    public List<GameObject> notificationNewReco;

    public List<GameObject> tabsNotifications;  // 0 - epigraphe 1 - reconstitution 2 - achievements

    public int selectedVButton;

    /// <summary>
    /// Maps a location to its scene name; any other value, NB included, yields null, which
    /// OnButtonReconstitution treats as nothing to load.
    /// </summary>
    private string GetLevelName(LOCATION location)
    {
        switch (location)
        {
        case LOCATION.ANDOVER:
            return "and_reconstitution";
            
        case LOCATION.BEXHILL:
            return "bex_reconstitution";
            
        case LOCATION.CHURSTON:
            return "chu_reconstitution";            
        }
        return null;
    }

    /// <summary>
    /// Navigation callback: clicks do nothing here, hover raises the sprite alpha to 0.6862745 and
    /// un-hover lowers it to 0.5647059, keeping the other colour channels; a button without a
    /// UISprite is left as it is.
    /// </summary>
    public void OnButtonV(Trigger trigger, GameObject button)
    {
        switch (trigger)
        {
            case Trigger.OnClick: 
                break;
                
            case Trigger.OnHoverTrue:
			{
				UISprite uiIcon = button.GetComponent<UISprite>();
				if(uiIcon != null)
				{
					Color uiIconColor = uiIcon.color;
					uiIconColor.a = 0.6862745f;
					uiIcon.color = uiIconColor;
				}

                break;
			}
			
            case Trigger.OnHoverFalse:
			{
				UISprite uiIcon = button.GetComponent<UISprite>();
				if(uiIcon != null)
				{
					Color uiIconColor = uiIcon.color;
					uiIconColor.a = 0.5647059f;
					uiIcon.color = uiIconColor;
				}

                break;
			}
        }
    }

    /// <summary>
    /// Picks from navigationButtonsVOnOff, which must hold six entries: 0-2 for shown buttons and
    /// 3-5 for their off versions. With only Bexhill unlocked the list is entries 3, 1, 5. It reads
    /// activeInHierarchy, so it must run after OnEnable has set visibility.
    /// </summary>
    List<GameObject> GetNavigationButtonV()
    {
        List<GameObject> buttons = new List<GameObject>();
        buttons.Clear();

        for(int i = 0; i < 3; ++i)
        {
            if(m_buttons[i].activeInHierarchy)
                buttons.Add(navigationButtonsVOnOff[i]);
            else
                buttons.Add(navigationButtonsVOnOff[i + 3]);
        }

        return buttons;
    }

    // MenuBehaviour implementation
    public override void CacheWidgetsDependencies()
    {
        if (m_title == null)
        {
            m_title = WidgetUtility.GetWidget<UILabel>(this.gameObject, "Title");
        }

        // The lookup runs only once; if the "Buttons" child is missing the arrays stay null and
        // OnEnable returns early.
        if (m_buttons == null && m_offButtons == null)
        {
            GameObject buttons = WidgetUtility.GetWidget(this.gameObject, "Buttons");

            if (buttons != null)
            {
                m_buttons = new GameObject[3];
                m_offButtons = new GameObject[3];
                m_levelsNames = new string[3];

                for (int location = 0; location < m_buttons.Length; ++location)
                {
                    // Widget names are numbered from 1, so location 0 maps to
                    // Button_Reconstrution_1 and ButtonOFF_Reconstrution_1.
                    m_buttons[location] = WidgetUtility.GetWidget<UIButton>(buttons, "Button_Reconstrution_" + (location + 1)).gameObject;
                    m_offButtons[location] = WidgetUtility.GetWidget<UISprite>(buttons, "ButtonOFF_Reconstrution_" + (location + 1)).gameObject;

                    m_levelsNames[location] = GetLevelName((LOCATION)location);
                }
            }
        }
    }

	private void Update()
	{
        // Navigation is polled only under pad input; otherwise selectedVButton keeps its last
        // value.
        if (AC.StateHandler.PadInput)
        {
            navigationInputV.Update();

            selectedVButton = navigationInputV.GetSelectedButton();
        }
    }
    public void OnEnable()
    {
        // Null until CacheWidgetsDependencies has found the buttons, so nothing is set up before
        // then.
        if (m_buttons == null)
        {
            return;
        }

        GetNotifGameObject();

        // hide all buttons
        for (int location = 0; location < m_buttons.Length; ++location)
        {
            m_buttons[location].SetActive(false);
            m_offButtons[location].SetActive(true);
        }

        // show buttons of unlocked levels
        for (int location = 0; location < (int)LOCATION.NB; ++location)
        {
            // Without a profile every location keeps its off sprite. Badges are toggled only for
            // unlocked locations.
            if (Profils.current != null && Profils.current.datas.GetRecoFlag((LOCATION)location))
            {
                m_buttons[location].SetActive(true);
                m_offButtons[location].SetActive(false);
                // The bounds check covers a notificationNewReco shorter than the location count;
                // its entries are null where a button has no badge tween.
                if(location < notificationNewReco.Count && location >= 0)
                {
                    if(Profils.current.datas.IsUnseenReconstitution(location) && notificationNewReco[location] != null)
                    {
                        notificationNewReco[location].SetActive(true);
                    }
                    else if(notificationNewReco[location] != null)
                        notificationNewReco[location].SetActive(false);
                }
              
            }
        }

        // Init navigation
        navigationInputV = new NavigationInput();
        navigationButtonsV = GetNavigationButtonV();
        navigationInputV.Init(navigationButtonsV, false, 17);
        navigationInputV.@delegate = OnButtonV;
        navigationInputV.SetSelectedButton(0, true);

        DisplayNotifications();
    }
    /// <summary>
    /// Rebuilds notificationNewReco with one slot per location, taking the second UIPlayTween under
    /// each button as its "new" badge; a null slot keeps indices aligned with LOCATION when a
    /// button has fewer than two.
    /// </summary>
    void GetNotifGameObject()
    {
        notificationNewReco.Clear();
        for(int i = 0; i < 3; ++i)
        {
            UIPlayTween[] tweens  = m_buttons[i].GetComponentsInChildren<UIPlayTween>();
            if(tweens.Length >= 2 && tweens[1] != null)
            {
                notificationNewReco.Add(tweens[1].gameObject);
            }
            else
                notificationNewReco.Add(null);
        }
    }

    public override void UpdateLocalizations()
    {
        if (m_title != null)
        {
            m_title.text = new Loc("MENU_TIMELINE_REC_BEGIN");
        }
    }

    // Reconstitution
    private void OnButtonReconstitution(LOCATION location)
    {
        string levelName = m_levelsNames[(int)location];

        if (!string.IsNullOrEmpty(levelName))
        {
            // Profils.current must be set here, unlike in the display helpers, which check it for
            // null; the tab badges are refreshed before the scene load is requested.
            Profils.current.datas.SetReconstitutionUnlocked((int)location, true);
            DisplayNotifications();

            ABCGameConfigurator.Instance.autoPlayReconstitution = true;
            // The game mode passed to the loader is looked up from the same scene name.
            Galnovo.LoadingManager.LoadLevel(levelName, GameModeForLevel.Instance.GetGameModeForScene(levelName), "LoadingScreen");
        }
    }

    public void OnButtonReconstitutionAndover()
    {
        OnButtonReconstitution(LOCATION.ANDOVER);
        
        // After the load is requested, an analytics event goes out with category Main Menu, action
        // Reconstitution and the location as label; the Bexhill and Churston handlers follow the
        // same pattern.
        EventHitBuilder eventHitBuilder = new EventHitBuilder()
            .SetEventCategory("Main Menu")
            .SetEventAction("Reconstitution")
            .SetEventLabel("Andover");
        
        ABCEntryPoint.GoogleAnalytics.LogEvent(eventHitBuilder);
    }

    public void OnButtonReconstitutionBexHill()
    {
        OnButtonReconstitution(LOCATION.BEXHILL);
        
        EventHitBuilder eventHitBuilder = new EventHitBuilder()
            .SetEventCategory("Main Menu")
            .SetEventAction("Reconstitution")
            .SetEventLabel("Bexhill");
        
        ABCEntryPoint.GoogleAnalytics.LogEvent(eventHitBuilder);
    }

    public void OnButtonReconstitutionChurston()
    {
        OnButtonReconstitution(LOCATION.CHURSTON);
        
        EventHitBuilder eventHitBuilder = new EventHitBuilder()
            .SetEventCategory("Main Menu")
            .SetEventAction("Reconstitution")
            .SetEventLabel("Churston");
        
        ABCEntryPoint.GoogleAnalytics.LogEvent(eventHitBuilder);
    }

    /// <summary>
    /// tabsNotifications must hold at least three entries, in the order the field comment gives.
    /// </summary>
    private void DisplayNotifications()
    {
        // 0 - epigraphe 1 - reconstitution 2 - achievements
        tabsNotifications[0].SetActive(IsNewVignetteUnlocked());
        tabsNotifications[1].SetActive(IsNewReconstitutionUnlocked());
        tabsNotifications[2].SetActive(IsNewAchievementUnlocked());
    }

    /// <summary>
    /// Any entry in the profile's vignette list shows the badge; an empty list or no profile hides
    /// it, and achievements follow the same rule below.
    /// </summary>
    private bool IsNewVignetteUnlocked()
    {
        if (Profils.current != null)
            return Profils.current.datas.vignettes.list.Count != 0;

        return false;
    }

    private bool IsNewAchievementUnlocked()
    {
        if (Profils.current != null)
            return Profils.current.datas.achievements.list.Count != 0;

        return false;
    }

    /// <summary>
    /// True as soon as any of the three locations is still unseen, checked in location order.
    /// </summary>
    private bool IsNewReconstitutionUnlocked()
    {
        if (Profils.current == null)
            return false;

        for(int i = 0; i < 3; ++i)
        {
            if(Profils.current.datas.IsUnseenReconstitution(i))
                return true;
        }

        return false;
    }
}
