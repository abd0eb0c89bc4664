/*
 * Debug menu that lists quest objectives in a scrollable set of slots and launches the scene of a
 * chosen one. MenuDebug fetches the objectives from the quest log once, and the scroll bar value
 * picks which run of them fills the fixed slots. Each UIQuestEntry shows its entry's objective
 * number, step number, scene and localized text. Selecting a slot sets its entry ACTIVE, flags
 * debug mode and loads the objective's scene.
 */
using UnityEngine;

using System.Collections.Generic;

using Galnovo;

public class UIQuestEntry
{   
    public GameObject           m_root;
    public UILabel              m_label;
    public QuestEntry           m_entry;

    public UIQuestEntry(GameObject root)
    {
        m_root = root;
        m_label = WidgetUtility.GetWidget<UILabel>(m_root, "Label");
    }

    /// <summary>
    /// Builds "ObjN StepM scene", then a newline and the entry's text; for the third step of the
    /// second objective under its parent this reads "Obj2 Step3 scene". For an objective the step
    /// part is empty, which leaves two spaces. A null entry clears the label.
    /// </summary>
    void UpdateFromEntry()
    {
        if (m_label == null)
        {
            return;
        }
        if (m_entry == null)
        {
            m_label.text = null;
            return;
        }

        bool isObjective = m_entry.isObjective;
        QuestEntry objective = (isObjective ? m_entry : m_entry.parent);
        QuestEntry step = ((isObjective)? null : m_entry);

        // 1-based position of the objective among its parent's children, matched by id; it stays 0
        // when there is no parent or no match.
        int index_ids_obj = 0;
        if(objective != null)
        {
            if(objective.parent != null)
            {
                int i_childs = 0;
               
                while(index_ids_obj == 0 && i_childs < objective.parent.childs.Count)
                {
                    if(objective.id == objective.parent.childs[i_childs].id)
                    {
                        index_ids_obj = i_childs+1;
                    }      
                    ++i_childs;
                }
            }
        }

        // 1-based position of the step in its objective's children; a step missing from that list
        // gives 0.
        int index_ids_step = ((step != null && objective != null)? (objective.childs.IndexOf(step)+1) : (-1));

        string objId = ((objective != null)? "Obj"+index_ids_obj : string.Empty);
        string stpId = ((step != null) ? "Step"+index_ids_step : string.Empty);
        string atScene = ((objective != null) ? (objective.scene) : string.Empty);
        string questLabel = ((m_entry != null) ? (string)m_entry.loc : string.Empty);
        m_label.text = objId + " " + stpId + " " + atScene + "\n" + questLabel;
    }

    public QuestEntry entry
    {
        get
        {
            return m_entry;
        }
        set
        {
            // Reassigning the same entry skips the label rebuild.
            if (m_entry != value)
            {
                m_entry = value;
                UpdateFromEntry();
            }
        }
    }
}


public class  MenuDebug : MenuBehaviour
{
    List<QuestEntry>        m_entries;

    List<UIQuestEntry>      m_slots;

    UIScrollBar     m_scroll;
    GameObject      m_scrollBG;

    /// <summary>
    /// Maps a clicked GameObject to the slot whose root it is, or returns -1.
    /// </summary>
    int GetSlotIndex(GameObject obj)
    {
        if (obj == null)
        {
            return -1;
        }
        if (m_slots == null)
        {
            return -1;
        }
        for (int i = 0; i < m_slots.Count; ++i)
        {
            if (m_slots[i].m_root == obj)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The objective list is fetched only once; later calls just resync the scroll bar's step
    /// count.
    /// </summary>
    void CacheQuestEntries()
    {
        if (m_entries == null)
        {
            QuestLog log = Config<QuestLog>.Instance;
            Quests quests = (log != null) ? log.quests : null;
            m_entries = ((quests != null) ? (quests.GetObjectives()) : null);
        }
        
        if (m_entries != null)
        {
            if (m_scroll != null)
            {
                m_scroll.numberOfSteps = m_entries.Count;
            }
        }
    }

    public override void CacheWidgetsDependencies()
    {
        if (m_slots == null)
        {
            m_slots = new List<UIQuestEntry>();
            // Slot roots are the children under "Debug" matching "Item_1", and their order sets
            // the slot order.
            List<GameObject> childs = WidgetUtility.GetWidgetChilds(this.gameObject, "Debug", "Item_1");
            foreach (GameObject go in childs)
            {
                m_slots.Add(new UIQuestEntry(go));
            }
        }
        
        if (m_scroll == null)
        {
            m_scroll = WidgetUtility.GetWidget<UIScrollBar>(this.gameObject, "Scroll Bar");
            m_scrollBG = (m_scroll != null) ? WidgetUtility.GetWidget(m_scroll.gameObject, "Foreground") : null;
        }
        

        CacheQuestEntries();
    }

    /// <summary>
    /// The first shown entry is value times (count − 1), truncated: with 10 entries and value 0.5
    /// it is entry 4, so three slots show entries 4, 5 and 6. Slots past the end are cleared.
    /// </summary>
    void UpdateSlots(float value)
    {
        int nbSlots = ((m_slots != null) ? m_slots.Count : 0);
        int nbEntries = ((m_entries != null) ? m_entries.Count : 0);
        int rangeEntries = ((nbEntries > 0) ? (nbEntries - 1) : 0);
        int min = (int)(Mathf.Clamp(value, 0.0f, 1.0f) * rangeEntries);
        for (int i = 0; i < nbSlots; ++i)
        {
            UIQuestEntry slot = m_slots[i];
            int index = min + i;
            slot.entry = (index < nbEntries) ? m_entries[index] : null;
        }
    }

	private void OnEnable()
    {
        if (m_scroll != null)
        {
            // With no entries the bar gets one step.
            m_scroll.numberOfSteps = ((m_entries != null) ? m_entries.Count : 1);
        }
        OnScroll();
    }

    public void OnScroll()
    {
        if (m_scroll == null)
        {
            return;
        }
        UpdateSlots(m_scroll.value);
    }

    /// <summary>
    /// Each press moves the bar by one entry's share of its range, 1/count; with no entries it does
    /// not move.
    /// </summary>
    public void OnButtonPrv()
    {
        int nbEntries = ((m_entries != null) ? m_entries.Count : 0);
        float minStep = ((nbEntries > 0) ? (1.0f / nbEntries) : 0.0f);
        m_scroll.value = Mathf.Clamp(m_scroll.value - minStep, 0.0f, 1.0f);
    }

    public void OnButtonNxt()
    {
        int nbEntries = ((m_entries != null) ? m_entries.Count : 0);
        float minStep = ((nbEntries > 0) ? (1.0f / nbEntries) : 0.0f);
        m_scroll.value = Mathf.Clamp(m_scroll.value + minStep, 0.0f, 1.0f);
    }

    public void OnSelectSlot(UnityEngine.Object param)
    {
        GameObject obj = ((param != null) && (param is GameObject)) ? (param as GameObject) : null;
        int slot = ((obj != null) && (m_slots != null)) ? (GetSlotIndex(obj)) : (-1);
        
        if (slot != -1)
        {
            LaunchGame(slot);
        }
    }

    /// <summary>
    /// The slot index must be non-negative; OnSelectSlot only calls this after GetSlotIndex has
    /// ruled out -1.
    /// </summary>
    void LaunchGame(int slot)
    {
        UIQuestEntry Entry = ((m_slots != null) && (slot < m_slots.Count)) ? (m_slots[slot]) : (null);
        if (Entry == null)
        {
            return;
        }
        if (Entry.entry == null)
        {
            return;
        }
        QuestEntry objective = (Entry.entry.isObjective) ? (Entry.entry) : (Entry.entry.parent);
        if (objective != null)
        {
            // Nothing loads unless the entry accepts the ACTIVE state and its objective names a
            // scene.
            if (Entry.entry.EditorChangeState(QuestEntry.STATE.ACTIVE))
            {               
                string scene = objective.scene;
                if (!string.IsNullOrEmpty(scene))
                {   
                    // Debug Menu Flag
                    Profils ps = Singleton<Profils>.Instance;
                    // The debug flag, profile mode and debug inventory are set before the level
                    // load is requested, and the quest progression is synced after it.
                    Singleton<ABCGameConfigurator>.Instance.fromDebugMenu = true;
                    if (ps != null)
                    {
                        ps.mode = Profils.MODE.DEBUG;
                    }
                    Singleton<Debug_InvMgr>.Instance.Init();
                    
                    LoadingManager.LoadLevel(scene, GameModeForLevel.Instance.GetGameModeForScene(scene), "LoadingScreen");
                    Config<QuestLog>.Instance.quests.DebugSyncProgression();
                }       
            }
        }
    }

    void Update()
    {
        // The mouse wheel scrolls only while the bar's foreground is hovered; wheel up (positive
        // delta) moves the value down by one entry.
        if ((UICamera.hoveredObject == m_scrollBG) && (m_scroll != null) )
        {
            float delta = Input.GetAxis("Mouse ScrollWheel");
            if (delta != 0)
            {   
                int nbEntries = ( (m_entries != null) ? m_entries.Count : 0);
                float minStep = ((nbEntries > 0) ? (1.0f / nbEntries) : 0.0f);
                if (delta > 0)
                {
                    minStep = -minStep;
                }
                m_scroll.value = Mathf.Clamp(m_scroll.value + minStep, 0.0f, 1.0f);
            }
        }
    }
}
