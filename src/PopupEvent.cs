/*
 * Shows one timed notification popup for a game event held in static fields, so SetEvent can queue
 * it from anywhere while the single EVENT menu displays it. SetEvent stores the type and parameter
 * and opens the menu; OnEnable then builds text, icon and background through Setup and starts a
 * fade-in. Update counts unscaled display time, starts a fade-out when it runs out, and calls Exit
 * to clear the event and hide the menu once that fade ends. Hiding the menu while an event is
 * still set saves the panel alpha, and the next OnEnable resumes from there.
 */
using UnityEngine;
using System;
using Galnovo;

[Serializable]
public class PopupEvent : GameUI
{
	/// <summary>
	/// Static, so the pending event outlives the hidden menu; a null m_param means no event is
	/// pending.
	/// </summary>
	private static object	m_param;
	private static GAME_EVENT	m_eventType;
	public static bool isActive = false;
	/// <summary>
	/// Set by OnDisable when the menu is hidden with an event still pending; OnEnable then restores
	/// fAlphaValueSaved instead of a fresh fade, and Update does nothing until it is cleared.
	/// </summary>
	public static bool isPaused = false;
	public static float fAlphaValueSaved = 0.0f;

	[NonSerialized]
	private UIAtlas			m_atlasIngame = null;

    [NonSerialized]
    private UISprite        m_bg;
	[NonSerialized]
	private UISprite		m_icon;
	[NonSerialized]
	private UILabel			m_desc;
	[NonSerialized]
	private UIPanel			m_panel;
	[NonSerialized]
	private MenuAtlas		m_atlas					= new MenuAtlas();
	[NonSerialized]
	private BaseFade		m_alphaFade				= new BaseFade(BaseFade.MODE.FORCE_FINAL_VALUE_ON_INTERRUPTION, null);
	[NonSerialized]
	private bool			m_exitRequested			= false;
	[NonSerialized]
	private float			m_displayTime			= 0.0f;
	[SerializeField]
	private float			m_displayDuration		= 3.0f;
	[SerializeField]
	private float			m_displayDurationTuto	= 5.0f;
	[SerializeField]
    private float			m_fadeInDuration		= 0.5f;
	[SerializeField]
    private float			m_fadeOutDuration		= 0.5f;
	[SerializeField]
	private bool			m_bFirst				= true;
    public Color            m_tutoColor             = new Color(0.5f, 0.0f, 0.0f, 0.75f);
    private Color           m_standardColor         = new Color(1, 1, 1, 1);

	[NonSerialized]
	private Vector2			m_iconSize				= Vector2.zero;

    private AC.InventoryManager invMgr = null;
    public AC.InventoryManager InvMgr
    {
        get
        {
            if (invMgr == null)
            {
                invMgr = AC.AdvGame.GetReferences().inventoryManager;
            }
            return invMgr;
        }
    }
    public static void CheckEvent()
    {
        // Keeps visibility in step with game state: hidden while BrainState is current, reopened
        // in NavigationState when the game is not paused and an event is still pending.
        if (isActive && Galnovo.Singleton<GameManager>.Instance.GameMode.CurrentState is BrainState)
        {
            // Force disable if brain opened
            PopupEvent.Show(false);
        }
        else if (Galnovo.Singleton<GameManager>.Instance.GameMode.CurrentState is NavigationState && AC.StateHandler.instance.gameState != AC.GameState.Paused && !isActive && param != null)
        {
            // Force enable if evenement is active
            PopupEvent.Show(true);
        }
    }
	public static void		SetEvent(GAME_EVENT eventType, object param)
	{
		// object.Equals handles null and compares boxed values, so calling SetEvent(NEW_CLUE, 3)
		// again while that event is pending does not restart the popup.
		if (m_eventType != eventType || !object.Equals(m_param, param))
		{
			m_eventType	= eventType;
			m_param				= param;
			PopupEvent.isPaused = false;

            Show(true);
            // Alpha is forced to 0 after Show so the new content starts invisible until the
            // fade-in raises it.
            Singleton<UIManager>.Instance.GetMenu<PopupEvent>(UIGameDesc.Menu.EVENT.Val()).alpha = 0.0f;
		}
	}
	
	public static GAME_EVENT	evt
	{
		get
		{
			return m_eventType;
		}
	}
	
	public static object			param
	{
		get
		{
			return m_param;
		}
	}
	
	public static bool				available
	{
		get
		{
			// True only when nothing is pending, BrainState is not current and the game is not
			// paused.
			return m_param == null && !(Galnovo.Singleton<GameManager>.Instance.GameMode.CurrentState is BrainState) && AC.StateHandler.instance.gameState != AC.GameState.Paused;
		}
	}
	
	public static T				GetParam<T>()
	{
		if (m_param != null)
		{
			Type expected	= typeof(T);
			Type had		= m_param.GetType();
            // The type must match exactly, not just be assignable: a boxed int read with
            // GetParam<long>() fails the assertion and returns 0, and a null parameter returns
            // default(T) without any check.
            Assertion.Check(had == expected, "Invalid param type - had:" + had.ToString() + " expected:" + expected.ToString());
            if(had == expected)
            {
                return (T)m_param;
            }
		}
		
		return default(T);
	}
	
	public static void			Show(bool show)
	{
        Singleton<UIManager>.Instance.ShowMenu(UIGameDesc.Menu.EVENT.Val(), show);
	}

	private string				desc
	{
		get
		{
			return (m_desc != null)	? m_desc.text	: null;
		}
		set
		{
			if (m_desc != null)
				m_desc.text	= value;
		}
	}

	private string				icon
	{
		get
		{
			return (m_icon != null)	? m_icon.spriteName	: null;
		}
		set
		{
			if (m_icon != null)
				m_icon.spriteName	= value;
		}
	}
	
	public float				alpha
	{
		set
		{
            // A gradient label gets the alpha on both gradient colours, otherwise on its plain
            // colour; the panel alpha is set as well.
            if (m_desc != null)
            {
                if(m_desc.applyGradient)
                {
                    Color newTopColor = m_desc.gradientTop;
                    newTopColor.a = value;
                    m_desc.gradientTop = newTopColor;

                    Color newBottomColor = m_desc.gradientBottom;
                    newBottomColor.a = value;
                    m_desc.gradientBottom = newBottomColor;
                }
                else
                {
                    Color newColor = m_desc.color;
                    newColor.a = value;
                    m_desc.color = newColor;
                }
            }
			
            if (m_panel != null)
            {
                m_panel.alpha = value;
            }
		}
	}
	
	private void				CacheWidgetsDependencies()
	{
		if (m_panel == null)
			m_panel	= GetComponent<UIPanel>();

        if (m_bg == null)
            m_bg = WidgetUtility.GetWidget<UISprite>(gameObject, "Background");

        if (m_bg != null)
        {
            // The scene colour of the background becomes the standard colour, which every setup
            // except the tutorial one restores.
            m_standardColor = m_bg.color;
        }

		if (m_icon == null)
        {
			m_icon	= WidgetUtility.GetWidget<UISprite>(gameObject, "Sprite");

			if(m_icon)
			{
				// The designed size is kept so AdjustIconAspectRatio starts from it for every
				// event, not from the last resized width.
				m_iconSize.x	= m_icon.width;
				m_iconSize.y	= m_icon.height;

                // Save ingame atlas and sprite
                m_atlasIngame   = m_icon.atlas;
			}
        }

		if (m_desc == null)
			m_desc	= WidgetUtility.GetWidget<UILabel>(gameObject, "Description");

		alpha	= 0.0f;
	}

	private void				LoadAtlas()
	{
		string atlas	= null;

		// Trophy events load the trophy atlas file and any unlisted event the events atlas, while
		// item, tutorial and character-info events go back to the in-game atlas saved from the
		// icon.
		switch(evt)
		{
            case GAME_EVENT.NEW_TROPHY:
                atlas = "ICONE_TROPHY/ICONE_TROPHY";
                if (!string.IsNullOrEmpty(atlas))
                    m_atlas.filename = atlas;
                if (m_icon != null)
                    m_icon.atlas = m_atlas;
            break;

			case GAME_EVENT.NEW_ITEM:
			case GAME_EVENT.NOTIFICATION_TUTO:
				if (m_icon != null)
					m_icon.atlas = m_atlasIngame;
			break;

			case GAME_EVENT.CHAR_INFOS_UPDATED:
				if (m_icon != null)
					m_icon.atlas = m_atlasIngame;
				break;

		default:
            atlas = "Events/EventsAtlas";
            if (!string.IsNullOrEmpty(atlas))
                m_atlas.filename = atlas;
            if (m_icon != null)
                m_icon.atlas = m_atlas;
			break;
		}
	}
        
	void OnFadeChanged(float output)
	{
		// The fade output is inverted and floored: output 0.25 gives alpha 0.75, and output 1
		// gives 0.001, so a fade never sets exactly 0.
		alpha	= Math.Max(0.001f, 1.0f - output);
	}
		
	void OnFadeFinished(FADE fade)
	{
		alpha	= Math.Max(0.001f, 1.0f - m_alphaFade.output);
	}

	private void				UnloadAtlas()
	{
		m_atlas.filename	= null;
	}
	
	private void				AdjustIconAspectRatio()
	{
		if (m_icon == null)
			return;

		// Size is reset to the saved one, then width follows the sprite's aspect ratio at that
		// height; a 64 by 64 slot with ratio 1.5 ends up 96 wide and 64 high.
		m_icon.width				= (int)m_iconSize.x;
		m_icon.height				= (int)m_iconSize.y;

		float widthRatioResult		= m_atlas.GetSpriteAspectRatio(m_icon.spriteName);

		m_icon.width				= (int)(m_icon.height * widthRatioResult);
	}

	private void				Setup()
	{
		m_bFirst = false;

		LoadAtlas();

		alpha	= 0.0f;

		// Each event type picks its text, icon and background; an unlisted type falls back to an
		// error text with the hint icon.
		switch(evt)
		{
			case GAME_EVENT.DEFAULT:
				SetupDefault("Event_Hint", "NEW_EVENT");
			break;

			case GAME_EVENT.NEW_OBJECTIVE:
				SetupNewObjective();
			break;

			case GAME_EVENT.NEW_CLUE:
				SetupClue();
			break;

			case GAME_EVENT.NEW_BRAIN:
				SetupBrain();
			break;

			case GAME_EVENT.CHAR_INFOS_UPDATED:
				SetupCharInfo();
			break;
			
			case GAME_EVENT.NEW_TROPHY:
				SetupAchievement();
			break;
			
			case GAME_EVENT.NEW_VIGNETTE:
				SetupVignette();
			break;
			
			case GAME_EVENT.NEW_RECONSTITUTION:
				SetupDefault("Event_Hint", "MENU_TIMELINE_REC_NEW");
			break;
			
			case GAME_EVENT.NEW_ITEM:
				SetupItem();
			break;
			
			case GAME_EVENT.EGO_CHANGED:
				SetupEgo();
			break;

			case GAME_EVENT.NOTIFICATION_TUTO:
				SetupTuto();
			break;

			default:
				SetupDefault("Event_Hint", "ERROR_UNHANDLED_EVENT_TYPE");
			break;
		}

		AdjustIconAspectRatio();
	}

	private void				SetupDefault(string spriteName, string locKey)
	{
		desc				= (string)new Loc(locKey);
		icon				= spriteName;
         
        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}
	
	private void				SetupNewObjective()
	{
		desc				= string.Format((string)new Loc("MENU_HUD_NEWOBJECTIVE"), new Loc(GetParam<string>()).txt);
		icon				= "Event_Hint";

        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}
	
	private void				SetupBrain()
	{
		desc				= (string)new Loc("MENU_BRAIN_NEWBRAIN") + " " + (string)new Loc(GetParam<string>());
		icon				= "Event_Brain";

        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}
	
	private void				SetupAchievement()
	{
		Achievements							achievements	= Config<Achievements>.Instance;
		int										count			= (achievements != null) ? achievements.count : 0;
		int 									idx				= GetParam<int>();
		// An index outside the list, or a missing config, leaves only the unlock prefix in the
		// text.
		AchievementDesc							achievement		= (idx >= 0 && idx < count) ? achievements.list[idx] : null;
		
		desc				= string.Format("{0} {1}", new Loc("MENU_TROPHY_PUP_UNLOCK").txt, (achievement != null) ? achievement.desc.txt : string.Empty);
		// The icon uses the 1-based index padded to two digits, so index 4 gives trophy_05.
		icon				= string.Format("trophy_{0:D2}", (idx+1));

        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}

	private void				SetupVignette()
	{
		desc				= (string)new Loc("MENU_TIMELINE_NEW");
		icon				= "Event_Hint";

        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}

	private void				SetupClue()
	{
		desc				= string.Format("{0} {1}", GetParam<int>(), new Loc("MENU_BRAIN_NEWPROOF").txt);
		icon				= "Event_Brain";

        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}
	
	private void				SetupEgo()
	{
		desc				= string.Format(LocalizationManager.GetTranslationByKey("MENU_HUD_EGOWIN"), GetParam<int>());
		icon				= "Event_Hint";

        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}

	private void				SetupItem()
	{
		desc = LocalizationManager.GetTranslationByKey("menu_item_pup");

		// Item text and icon are added only when the inventory manager is found; otherwise only
		// the prefix shows and the icon keeps its previous sprite.
		if (InvMgr)
        {
			desc += " ";
            desc += LocalizationManager.GetTranslationByKey(InvMgr.GetItem(GetParam<int>()).label);
			string s = InvMgr.GetItem(GetParam<int>()).atlasTexture;
			icon = s;
		}

        if (m_bg != null)
        {
            m_bg.color      = m_standardColor;
        }
	}

	private void				SetupTuto()
	{
        // The parameter is unboxed straight to int and used as a help page id; the text is that
        // page's first localization key.
        int intParam = ((int)(m_param));
        HelpPages.Ident pageId = (HelpPages.Ident)intParam;
        string locKey = Config<HelpPages>.Instance.list[pageId].locs[0].key;
        desc = LocalizationManager.GetTranslationByKey(locKey);
		icon = "hud_info";

        if (m_bg != null)
        {
            m_bg.color      = m_tutoColor;
        }
	}

	private void				SetupCharInfo()
	{
		CHARACTER character = (CHARACTER)GetParam<int>();
		CharactersConfig charactersConfig = Config<CharactersConfig>.Instance;
		string strInfoCharacter = (charactersConfig != null) ? (string)charactersConfig[character].name : string.Empty;

		desc = string.Format("{0} {1}", new Loc("MENU_CHARACTERSHEET_NEWINFO").txt, strInfoCharacter); 
		icon = "hud_notebook";

        if (m_bg != null)
        {
            m_bg.color = m_standardColor;
        }
	}

	protected override void 	Awake()
	{
		base.Awake();

        CacheWidgetsDependencies();
	}
	
	protected override void 	OnEnable()
	{
		base.OnEnable();

        isActive = true;

        // With no event pending, outside BrainState and unpaused, there is nothing to show, so the
        // popup closes right away.
        if (available == true)
        {
            Exit();
        }
        else
		{
			if (isPaused)
			{
				// A resumed popup that never ran Setup is built first; the saved alpha then
				// overrides the panel alpha the fade-in set.
				if (m_bFirst)
				{
					Setup();
					if (m_alphaFade.Begin(FADE.IN, m_fadeInDuration, OnFadeFinished))
						alpha = Math.Max(0.001f, 1.0f - m_alphaFade.output);
				}
				m_panel.alpha = fAlphaValueSaved;
				isPaused = false;
			}
			else
			{
				Setup();
				if (m_alphaFade.Begin(FADE.IN, m_fadeInDuration, OnFadeFinished))
					alpha = Math.Max(0.001f, 1.0f - m_alphaFade.output);
			}
		}
	}

	protected override void 	OnDisable()
	{
        isActive = false;
        
        // Only hiding with an event still pending counts as a pause, because Exit clears m_param
        // before hiding; m_displayTime is kept, so the countdown resumes where it stopped.
        if (m_param != null)
		{
			fAlphaValueSaved = m_panel.alpha;
			isPaused = true;
		}

        base.OnDisable();
	}

	private void 				OnDestroy()
	{
		UnloadAtlas();
	}

	private void				Update()
	{
		if (isPaused)
			return;

		// Nothing advances while a screen fade is pending, so display time does not run during
		// transitions.
		if(Fade.pending)
			return;
	
		if(m_alphaFade.pending)
		{
			m_alphaFade.Update();

			alpha = Math.Max(0.001f, 1.0f - m_alphaFade.output);
		}
		else if(m_exitRequested)
		{
			Exit();
		}
        else if (evt == GAME_EVENT.NOTIFICATION_TUTO)
        {
            // Unscaled time keeps the countdown running when the time scale is 0; tutorial popups
            // default to 5 seconds, others to 3.
            if (m_displayTime < m_displayDurationTuto)
                m_displayTime += Time.unscaledDeltaTime;

            if (m_displayTime >= m_displayDurationTuto)
                OnMouseDown();
        }
        else
		{
			if(m_displayTime < m_displayDuration)
				m_displayTime	+= Time.unscaledDeltaTime;
			
			if(m_displayTime >= m_displayDuration)
				OnMouseDown();
		}
	}

	private void				Exit()
	{
        // Clearing the static event before Show(false) lets OnDisable see no pending parameter, so
        // it does not mark the popup paused.
        m_eventType	       = GAME_EVENT.DEFAULT;
		m_param					    = null;

		m_displayTime				= 0.0f;
		m_exitRequested				= false;

        isActive                    = false;

		Show(false);
	}
	
	public void					OnMouseDown()
	{
		// Repeated calls during a fade-out are ignored; if the fade does not begin, the exit flag
		// stays false and Update calls this again next frame.
		if(m_exitRequested)
			return;
			
		if(m_alphaFade.Begin(FADE.OUT, m_fadeOutDuration, OnFadeFinished))
		{
			alpha				= Math.Max(0.001f, 1.0f - m_alphaFade.output);
			m_exitRequested		= true;
		}
	}
}
