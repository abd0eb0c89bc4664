/*
 * Shows the title-screen prompt and moves to the profile menu on a mouse click or, under pad
 * input, on a ButtonDown release.
 */
using UnityEngine;
using System.Collections;
using AC;

public class MenuStart : MenuBehaviour
{
    private UILabel m_label = null;
    
    // MenuBehaviour implementation
    public override void CacheWidgetsDependencies()
    {
        if (m_label == null)
        {
            m_label = WidgetUtility.GetWidget<UILabel>(this.gameObject, "Label");
        }
    }

    public override void UpdateLocalizations()
    {
        string text = "MENU_INTRO_START_PC";
        if (StateHandler.PadInput)
        {
            text = "MENU_INTRO_START_XBOX";
        }
        text = "MENU_INTRO_START_IOS";
        if (m_label != null)
        {
            m_label.text = new Loc(text);
        }
    }

    public void OnButtonStart()
    {
        MenuMode.Menus.SwitchTo(MenuMode.MENU.PROFILS);
    }
    private void OnEnable()
    {
        // Re-runs the pad check on every enable, before Update reads PadInput, and turns blur off.
        StateHandler.instance.CheckPadPresent();
        SetBlur(false);
    }

    private void Update()
    {
        if (StateHandler.PadInput)
        {
            if (InputMatching.GetButtonUp(InputMatching.InputKey.ButtonDown))
            {
                OnButtonStart();
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnButtonStart();
        }

        // Auto-play runs only outside the editor with autoPlayMode set; the flag starts it once,
        // and the coroutine presses Start after 2 seconds.
        if (!autoPlayLaunched && !Application.isEditor 
            && Config<GameConfiguration>.Instance.autoPlayMode)
        {
            autoPlayLaunched = true;
            StartCoroutine(AutoPlayLaunch());
        }
    }

    bool autoPlayLaunched = false;
    IEnumerator AutoPlayLaunch()
    {
        yield return new WaitForSeconds(2);
        OnButtonStart();
    }
}
