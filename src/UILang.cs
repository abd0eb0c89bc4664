/*
 * Drives one language flag in the options menu. Setting lang picks the flag sprites and dims the
 * flag unless it matches the stored language. Selecting a flag applies its language, rebroadcasts
 * OnLocalize and tells the menu options. The static isMoving and iMovingToId are shared by every
 * instance, so a clicked flag can stop OnLangCollide on the flags passed along the way from
 * applying their own languages.
 */
using UnityEngine;

public class UILang
{
    public static int iMovingToId = 0;
    public static bool isMoving = false;
    private GameObject  m_root          = null;
    private UISprite    m_icon          = null;
    private UISprite    m_iconAlpha     = null;
    private UIButton    m_button        = null;
    private MenuOptions menuOptions     = null;

    private UICenterOnClick m_centerOnClick = null;

    /// <summary>
    /// Starts at -1, so the first assignment of a real language always changes the value and runs
    /// UpdateFromLang.
    /// </summary>
    private int			m_lang = -1;

    public UILang(GameObject root, MenuOptions opt)
    {
        menuOptions = opt;
        m_root = root;
        m_icon = WidgetUtility.GetWidget<UISprite>( m_root, "Icone" );
        m_iconAlpha = WidgetUtility.GetWidget<UISprite>(m_root, "IconeAlpha");
        m_button = WidgetUtility.GetWidget<UIButton>( m_root, null );
        m_centerOnClick = m_root.gameObject.GetComponent<UICenterOnClick>();
        if (m_button != null)
        {
            m_button.onClick.Add( new EventDelegate( OnLangSelected ) );
        }
    }

	public GameObject root
	{
		get { return m_root; }
	}

    public UISprite icon
    {
        get { return m_icon; }
    }
    
    public UISprite iconAlpha
    {
        get { return m_iconAlpha; }
    }

    public UIButton button
    {
        get { return m_button; }
    }

    public UICenterOnClick centerOnClick
    {
        get { return m_centerOnClick; }
    }

    public int lang
    {
        get { return m_lang; }
        set { 
            // Sprites are only refreshed on change, so assigning the current value again does
            // nothing.
            if( m_lang != value )
            {
                m_lang = value;
                UpdateFromLang();
            }
        }
    }

    public void UpdateFromLang()
    {
        LANG_CODE langCode = (LANG_CODE)m_lang;
        var selected = SOLMEREN.OptionsCache.data.language == m_lang;
        string flagName = langCode.ToString().ToLower( );
        // The enum name is lowercased to form the sprite suffix, with "pt" as the one exception
        // that uses the "br" sprite.
        if( flagName == "pt" )
        {
            flagName = "br";
        }

        if (m_icon != null)
        {
            m_icon.spriteName = "flag_" + flagName;
        }

        if (m_iconAlpha != null)
        {
            m_iconAlpha.spriteName = "flag_" + flagName;
        }

        SetSelected(selected);
    }

    public void SetSelected( bool selected )
    {
        if (icon != null)
        {
            // The active language is drawn fully opaque and every other flag at 0.3 alpha.
            icon.color = selected ? new UnityEngine.Color(1, 1, 1, 1) : new UnityEngine.Color(1, 1, 1, 0.3f);
        }
    }

    public void OnLangSelected()
    {
        // The clicked language is applied at once, and its id is recorded so collisions with other
        // flags on the way leave it alone.
        isMoving = true;
        iMovingToId = lang;
        SetupLang();
    }
    
    public void SetupLang()
    {
        AC.Options.SetLanguage(m_lang);
        Galnovo.Singleton<LocalizationManager>.Instance.ChangeLang((LANG)m_lang);
        
        UIRoot.Broadcast("OnLocalize");
        if (menuOptions)
            menuOptions.UnselectLang();
    }

    public void OnLangCollide()
    {
        // While moving, a collision only ends the move when it comes from the target flag. With no
        // move pending, touching a flag applies its language.
        if (isMoving == true)
        {
            if (iMovingToId == lang)
                isMoving = false;
        }
        else
            SetupLang();
    }
}
