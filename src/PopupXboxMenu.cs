/*
 * Shows a message popup in the menu screens through MenuMode.Menus, storing the message and a
 * click callback on the popup instance. show opens this popup, then calls ShowCurrentPopup(false)
 * and, when that returns false, ShowCurrentMenu(false). hide reverses it by closing this popup and
 * calling the same pair with true.
 */
using UnityEngine;
using Galnovo;


public class PopupXboxMenu : MenuBehaviour {
    private UILabel m_text;
	
	private UnityEngine.Camera m_camera = null;

    /// <summary>
    /// Kept so a message set before the label is found is copied in by the first
    /// CacheWidgetsDependencies call.
    /// </summary>
    private string m_deferedText = string.Empty;
    public string message
    {
        get
        {
            return m_deferedText;
        }
        set
        {
            m_deferedText = value;
            if (m_text != null)
            {
                m_text.text = m_deferedText;
            }
        }
    }

    public static PopupXboxMenu instance
    {
        get
        {
            // Each read calls ShowPopup with true and returns its result, so reading instance also
            // requests the popup to be shown.
            return MenuMode.Menus.ShowPopup<PopupXboxMenu>(MenuMode.POPUP.XBOXONE_TRC, true);
        }
    }

    public void OnCancel()
    {
    }

    public void CacheWidgetsDependencies()
    {
        if (m_text == null)
        {
            m_text = WidgetUtility.GetWidget<UILabel>(gameObject, "Texte");
            m_text.text = message;
        }
		
		if (m_camera == null)
		{
			// The camera is searched among this object's children only once; later calls keep the
			// cached reference.
			m_camera = GetComponentInChildren<UnityEngine.Camera>();
		}
    }

    protected void OnEnable()
    {
        CacheWidgetsDependencies();
    }
    public void OnAccept()
    {
    }
    private PopupXbox.OnClick m_delegate;
    public PopupXbox.OnClick @delegate
    {
        get
        {
            return m_delegate;
        }
        set
        {
            m_delegate = value;
        }
    }

    void Update()
    {
    }

    public static void hide()
    {
        MenuMode.Menus.ShowPopup<PopupXboxMenu>(MenuMode.POPUP.XBOXONE_TRC, false);
        if (!MenuMode.Menus.ShowCurrentPopup(true))
        {
            MenuMode.Menus.ShowCurrentMenu(true);
        }
    }

    public static bool show(string text, PopupXbox.OnClick callback)
    {
        if (instance == null)
        {
            Debug.LogError("*** NO MENU XBOX POPUP ***");
            return (false);
        }
        System.Console.WriteLine("XBOXONE : Show popup menu.");

        MenuMode.Menus.ShowPopup<PopupXboxMenu>(MenuMode.POPUP.XBOXONE_TRC, true);
        if (!MenuMode.Menus.ShowCurrentPopup(false))
        {
            MenuMode.Menus.ShowCurrentMenu(false);
        }

        instance.message = text;
        instance.@delegate = callback;

        return (true);
    }

    public static bool CanShow()
    {
        // Same fade check as the first part of PauseLauncher.CanPause, without the camera
        // conditions: false while a fade is pending or the last fade was FADE.OUT.
        return ((MonoBehaviourSingleton<Fade>.instance == null) || ((MonoBehaviourSingleton<Fade>.instance != null) && !Fade.pending && (Fade.previous != FADE.OUT)));
    }

    public static void DoubleRender(bool render)
    {
    }
}
