/*
 * Shows a one-button popup menu in game with a message and a stored click callback. show puts the
 * text and callback on the instance found through UIManager and raises a static pending flag.
 * ManageShowPopup, also run from Update, opens the menu only when PauseLauncher.CanPause allows it
 * and then clears the flag. hide closes the menu if it is shown and drops any pending request.
 */
using UnityEngine;
using Galnovo;


public class PopupXbox : GameUI
{
    private UILabel m_text;

    /// <summary>
    /// Holds the text before the label is found, so a message set early is copied in when
    /// CacheWidgetsDependencies first runs.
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
    public delegate void OnClick(int player);

    public static PopupXbox instance
    {
        get
        {
            return Galnovo.Singleton<UIManager>.Instance.GetMenu<GameUI>(UIGameDesc.Menu.XBOX_OK_POPUP.Val()) as PopupXbox;
        }
    }
    /// <summary>
    /// Static, so a request made by show persists across frames until the menu can open or hide
    /// cancels it.
    /// </summary>
    private static bool m_NeedToShow = false;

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
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        CacheWidgetsDependencies();
    }
    public void OnAccept()
    {
        Debug.Log("PopupXbox::OnAccept()");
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
        ManageShowPopup();
    }

    public static void hide()
    {
        System.Console.WriteLine("XBOXONE : Hide popup game.");
        if (instance != null &&
            Singleton<UIManager>.Instance != null &&
            Singleton<UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.XBOX_OK_POPUP.Val()))
        {
            Singleton<UIManager>.Instance.GetMenu<GameUI>(UIGameDesc.Menu.XBOX_OK_POPUP.Val()).Pop(false);
        }
        m_NeedToShow = false;
    }

    public static bool show(string text, PopupXbox.OnClick callback)
    {
        if (instance == null)
        {
            Debug.LogError("*** NO XBOX POPUP ***");
            return (false);
        }
        m_NeedToShow = true;
        System.Console.WriteLine("XBOXONE : Show popup game.");
        instance.message = text;
        instance.@delegate = callback;

        // The popup may not open here; when CanPause is false the request stays pending for a
        // later call.
        ManageShowPopup();

        return (true);
    }
    private static void ManageShowPopup()
    {
        if (m_NeedToShow && PauseLauncher.CanPause())
        {
            Singleton<UIManager>.Instance.ShowMenu(UIGameDesc.Menu.XBOX_OK_POPUP.Val(), true);
            m_NeedToShow = false;
        }
    }
}
