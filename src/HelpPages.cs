using Galnovo;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HelpPages : Config<HelpPages>
{
    public enum Ident
    {
        /// <summary> Environment Exploration : brief view of the exploration functionalities. </summary>
        ENVIRONMENT = 0,
        SAVE = 1,
        /// <summary> Character Interaction : brief view of interaction possibilities. </summary>
        CHARACTER_BUSY = 2,
        /// <summary> Character Observation : brief view of character observation feature. </summary>
        CHARACTER_OBSERVATION = 3,
        /// <summary> HUD : Brief view of HUD features : brain, inventory... </summary>
        HUD = 4,
        HINT = 5,
        /// <summary> Tutorial : Brief view of tuto system. </summary>
        HELP = 6,
        EGO = 7,
        CHARACTER_SHEET = 8,

        /// <summary> Environment Observation : Deeper view of environment features : zooming, evidencing fprints... Given much later than basic environment. </summary>
        ENVIRONMENT_OBSERVATION = 9,
        PUZZLE = 10,
        ZOOM = 11,
        INVENTORY = 12,
        BRAIN_HUD = 13,
        BRAIN = 14,
        INTERROGATORY = 15,
        /// <summary> Reconstitution: Brief view of reconstitution </summary>
        RECONSTITUTION = 16,
        TIMELINE = 17,
        BRAIN_PUZZLE_PROFILE = 18,
        INVENTORY_MODIF = 19,
    }

    [System.Serializable]
    public class PageList : EnumArray<Ident, HelpPage> { }

    [SerializeField]
    PageList m_list = new PageList();

    public PageList list { get { return m_list; } }

    /// <summary> Do not do anything if flag is already set </summary>
    public static bool ShowTuto(Ident ident, HelpUI.OnTutoClosed onTutoClosed = null)
    {
        if (!GetTutoFlag(ident)
        && !UIManager.Instance.IsMenuShown(UIGameDesc.Menu.HELP.Val()))
        {
            SetTutoFlag(ident, true);
            UIManager.Instance.ShowMenu(UIGameDesc.Menu.HELP.Val(), true);
            HelpUI helpUI = UIManager.Instance.GetMenu<HelpUI>(UIGameDesc.Menu.HELP.Val());
            if (helpUI != null)
            {
                helpUI.SetupTuto(ident, onTutoClosed);
            }
            return true;
        }
        else
        {
            if (onTutoClosed != null) onTutoClosed.Invoke();
            return false;
        }
    }

    /// <summary> Tuto will be played as an event (i.e. it will wait for other popup events in the queue to finish), do not do anything if flag is already set </summary>
    public static bool ShowTutoAsEvent(Ident ident, HelpUI.OnTutoClosed onTutoClosed = null)
    {
        if (!GetTutoFlag(ident)
        && !UIManager.Instance.IsMenuShown(UIGameDesc.Menu.HELP.Val()))
        {
            if (PopupEvent.available)
            {
                SetTutoFlag(ident, true);
                PopupEvent.SetEvent(GAME_EVENT.NOTIFICATION_TUTO, ident);
                if (onTutoClosed != null) onTutoClosed.Invoke();
                return true;
            }

            m_tutoEventToNotify.Add(ident);
        }
        if (onTutoClosed != null) onTutoClosed.Invoke();
        return false;
    }

    public static List<Ident> m_tutoEventToNotify = new List<Ident>();

    public static bool GetTutoFlag(Ident ident)
    {
        if (Config<GameConfiguration>.Instance.disableTutorials) return true;
        if (Profils.current != null)
        {
            if (Profils.current.isDebugProfil)
                return true;
            else
                return Profils.current.datas.GetTutoFlag(ident);
        }
        Log.Warning("GetTutoFlag: no profil selected");
        return true;
    }

    public static void SetTutoFlag(Ident ident, bool value)
    {
        if (Profils.current != null)
        {
            Profils.current.datas.SetTutoFlag(ident, value);
        }
        else
        {
            Log.Warning("SetTutoFlag: no profil selected");
        }
    }

    void Awake()
    {
        if (m_list == null)
            m_list = new PageList();
    }

    public void Update()
    {
        if (m_tutoEventToNotify.Count > 0 && PopupEvent.available)
        {
            ShowTutoAsEvent(m_tutoEventToNotify[0]);
            m_tutoEventToNotify.RemoveAt(0);
        }
    }
}
