/*
 * Facebook panel with login, like and share buttons. Login logs out if already logged in,
 * otherwise logs in asking for publish_actions. Like and share each grant 10 clues the first time
 * they succeed, and the options are saved. UpdateStatus runs on enable, after each callback and
 * every frame: it hides each reward label once that reward is claimed and sets the login label to
 * the logout or login text.
 */
using UnityEngine;
using Facebook.Unity;
using Galnovo;


public class MenuFacebook : MenuBehaviour
{
    UILabel m_Login;
    UIButton m_buttonLogin;
    UIButton m_buttonLike;
    UIButton m_buttonShare;

    GameObject m_GrpLikeRecomp;
    GameObject m_GrpShareRecomp;

    public override void CacheWidgetsDependencies()
    {
        if (m_Login == null)
        {
            m_Login = WidgetUtility.GetWidget<UILabel>(this.gameObject, "Label_Login");
        }
        if (m_buttonLogin == null)
        {
            m_buttonLogin = WidgetUtility.GetWidget<UIButton>(this.gameObject, "Button_Login");
        }

        if (m_buttonLike == null)
        {
            m_buttonLike = WidgetUtility.GetWidget<UIButton>(this.gameObject, "Button_Like");
        }

        if (m_buttonShare == null)
        {
            m_buttonShare = WidgetUtility.GetWidget<UIButton>(this.gameObject, "Button_Share");
        }

        if (m_GrpLikeRecomp == null)
        {
            m_GrpLikeRecomp = WidgetUtility.GetWidget<UILabel>(this.gameObject, "Label_RecompLike").gameObject;
        }
        if (m_GrpShareRecomp == null)
        {
            m_GrpShareRecomp = WidgetUtility.GetWidget<UILabel>(this.gameObject, "Label_RecompShare").gameObject;
        }
    }

    void OnEnable()
    {
        UpdateStatus();
    }

    /// <summary>
    /// Back goes through the main menu's Facebook button handler instead of the default one.
    /// </summary>
    public override void  UI_ButtonBack()
    {
        MenuMain.instance.OnButtonFacebook();
    }

    public void OnButtonLogin()
    {
        if (FB.IsLoggedIn)
        {
            ABCFacebookManager.Instance.Logout();
        }
        else
        {
            // The delegate is set before the call so the login result refreshes this menu.
            ABCFacebookManager.Instance.loginDelegate = (UpdateStatus);

            ABCFacebookManager.Instance.Login(new string[] { "publish_actions" });
        }
    }

    public void OnButtonShare()
    {
        // The callback is registered before sharing so a success reaches OnFacebookSharedSucceed.
        ABCFacebookManager.Instance.sharedDelegate = OnFacebookSharedSucceed;

        ABCFacebookManager.Instance.Share();
    }

    public void OnButtonLike()
    {
        ABCFacebookManager.Instance.likeDelegate = OnFacebookLikeSucceed;

        ABCFacebookManager.Instance.Like();
    }

    void OnFacebookSharedSucceed()
    {
        // The flag makes the reward one-time; later shares only refresh the labels.
        if (!ABCOptions.Get().abcOptions.alreadyShared)
        {
            ABCOptions.Get().abcOptions.alreadyShared = true;
            ABCOptions.Get().RemainingClues += 10;
            ABCOptions.Get().SavePrefs();
        }

        UpdateStatus();
    }

    void OnFacebookLikeSucceed()
    {
        // Same one-time rule as sharing, with its own flag, so liking and sharing together give at
        // most 20 clues.
        if (!ABCOptions.Get().abcOptions.alreadyLiked)
        {
            ABCOptions.Get().abcOptions.alreadyLiked = true;
            ABCOptions.Get().RemainingClues += 10;
            ABCOptions.Get().SavePrefs();
        }

        UpdateStatus();
    }

    void UpdateStatus()
    {
        if (m_GrpLikeRecomp)
        {
            m_GrpLikeRecomp.SetActive(!ABCOptions.Get().abcOptions.alreadyLiked);
        }

        if (m_GrpShareRecomp)
        {
            m_GrpShareRecomp.SetActive(!ABCOptions.Get().abcOptions.alreadyShared);
        }

        // Button login
        if (m_buttonLogin && m_Login)
        {
            if (FB.IsLoggedIn)
            {
                m_Login.text = LocalizationManager.GetTranslationByKey("menu_ase_facebook_logout");
            }
            else
            {
                m_Login.text = LocalizationManager.GetTranslationByKey("menu_ase_facebook_login");
            }
        }
    }

    /// <summary>
    /// Polling every frame keeps the labels in line with the current login and reward state.
    /// </summary>
    void Update()
    {
        UpdateStatus();
    }

}
