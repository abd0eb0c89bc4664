/*
 * Shows the quest log's visible objectives as one scrolling list, with each run of objectives from
 * the same chapter under a chapter header. Awake builds the list from the log's completed and
 * active entries. AddObjective puts a new objective at the top, and ValidateObjective restyles a
 * finished one, sends analytics events and then adds the first active quest. objectiveLabels and
 * objectiveGuid are parallel lists: the same index holds a created row and its quest guid, or -1
 * for a chapter header. AddObjective keeps index 0 as the topmost row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveUI : GameUI
{
    public const int s_Max_Active_Objective_Visible = 1;

    [SerializeField]
    private InstanciatedElementsUI m_objectives;

    [SerializeField]
    private InstanciatedElementsUI m_chapters;

    private List<GameObject> objectiveLabels = new List<GameObject>();
    private List<int> objectiveGuid = new List<int>();
    public List<UISprite> objectiveBrainSprite;
    public string sObjectiveCompleted = "gui_hud_check";
    public string sObjectiveUncompleted = "Brain_new_halo";

    protected override void OnEnable()
    {
        base.OnEnable();
        m_objectives.GridComponent.Reposition();
        m_objectives.ScrollView.ResetPosition();

        if (AC.StateHandler.PadInput)
        {
            m_objectives.ScrollView.scrollWheelFactor = 0.1f;
            m_objectives.ScrollView.momentumAmount = 15;
        }        
    }

    protected override void Awake()
    {
        base.Awake();

        // The templates are hidden so only the copies made by InstantiateElement show in the list.
        m_objectives.m_oTemplate.SetActive(false);
        m_chapters.m_oTemplate.SetActive(false);

        m_objectives.Init();
        m_chapters.Init();

        // Rows from an earlier build are destroyed before LoadObjectives rebuilds them, because
        // AddObjective and ValidateObjective call Awake again when the chapter grid is missing.
        for (int i=0; i<objectiveLabels.Count; i++)
        {
            Destroy (objectiveLabels[i].gameObject);
        }

        objectiveLabels.Clear();
        objectiveGuid.Clear();

        m_objectives.Grid().GetComponent<UIGrid>().Reposition();

        LoadObjectives();
    }

    // id is a quest of completedChilds or activeChilds set from gs.xml thanks to <QuestLog>
    private string GetChapter(int id)
    {
        // Maps a quest guid to a translated chapter name through range checks. Example: guid 100
        // is not below 70 but is below 142, so chap is 2 and the key is chapter_02. Negative guids
        // give an empty string, and guids of 400 or more give the literal text Error.
        int chap = 0;

        if (id < 0)
            return string.Empty;

        if (id < 70) { chap = 1; }
        else if (id < 142) { chap = 2; }
        else if (id < 250) { chap = 3; }
        else if (id < 400) { chap = 4; }
        else return "Error";

        string key = "chapter_0" + chap;

        return LocalizationManager.GetTranslationByKey(key);
    }

    public void AddObjective(QuestEntry entry)
    {
    	// If the input parameter is invalid, don't add an Objective
        if (entry == null)
            return;

        // If the inpute Objective is not supposed to be visible, don't display it
        if (!entry.visible)
            return;

        // When the containers have not been set up yet, Awake sets them up and loads the whole log
        // first.
        if (m_chapters.Grid() == null)
        {
            Awake();
        }

        // See if the Objective already exists, and just ignore the call if it does
        foreach (int guid in objectiveGuid)
        {
            // A guid that is already listed means the objective is shown, so the call does
            // nothing; headers hold -1 and never match a real guid.
            if (entry.guid == guid)
            {
                return;
            }
        }

        Transform _chapter = null;

        // The topmost child of the chapter grid decides where the objective goes; when there are
        // no children nothing is added.
        if (m_chapters.Grid() && m_chapters.Grid().transform.childCount > 0)
        {
            _chapter = m_chapters.Grid().transform.GetChild(0);
        }

        if (_chapter == null)
            return;

        // A topmost header whose text matches the entry's chapter is reused. Otherwise the time
        // spent in the previous chapter is sent to analytics under that header's text, the chapter
        // timer restarts and a new header is put at the top.
        if (_chapter.name.Contains("Chapter"))
        {
            UILabel lab = _chapter.transform.Find("Label").GetComponent<UILabel>();

            // Only if (sub) Chapter has changed
            if (lab.text != GetChapter(entry.guid))
            {
                // Send last chapter info to GA
	            EventHitBuilder eventHitBuilder = new EventHitBuilder()
	                .SetEventCategory("Timer")
	                .SetEventAction("Chapter")
	                .SetEventLabel(lab.text)
	                .SetEventValue((long)Profils.current.datas.m_timerPerChapter);

	    		ABCEntryPoint.GoogleAnalytics.LogEvent(eventHitBuilder);
                Profils.current.datas.m_timerPerChapter = 0;

                // Then create a new chapter title
                GameObject chapter = m_chapters.InstantiateElement(null);

                chapter.transform.SetSiblingIndex(0);
                objectiveLabels.Insert(0, chapter);
                objectiveGuid.Insert(0, -1);

                FormatChapter(chapter, entry);
            }

            // Finally create the objective as the topmost object in its section
            GameObject objective = m_objectives.InstantiateElement(null);

            // Index 1 sits directly under the header at index 0, so the newest objective heads its
            // chapter's section.
            objectiveLabels.Insert(1, objective);
            objectiveGuid.Insert(1, entry.guid);
            objective.transform.SetSiblingIndex(1);

            FormatObjective(objective, entry);

            m_objectives.GridComponent.Reposition();

            // Restarts the clue count that ValidateObjective later reports for this objective.
            Profils.current.datas.m_nbrCluesPerObjective = 0;
        }
        else
        {
            // Create the objective, then its chapter title above it
            GameObject objective = m_objectives.InstantiateElement(null);

            objective.transform.SetSiblingIndex(0);
            objectiveLabels.Insert(0, objective);
            objectiveGuid.Insert(0, entry.guid);

            FormatObjective(objective, entry);

            GameObject chapter = m_chapters.InstantiateElement(null);

            chapter.transform.SetSiblingIndex(0);
            objectiveLabels.Insert(0, chapter);
            objectiveGuid.Insert(0, -1);

            FormatChapter(chapter, entry);

            m_objectives.GridComponent.Reposition();
        }
    }

    public void ValidateObjective(QuestEntry entry)
    {
    	// If the input parameter is invalid, don't add an Objective
        if (entry == null)
            return;

        if (m_chapters.Grid() == null)
        {
            Awake();
        }

		// Finds the finished objective's row by guid; when none matches, no row changes and no
		// event is sent.
		int iobjective = -1;
		for (int i=0; i<objectiveGuid.Count; ++i) {
			if (objectiveGuid[i] == entry.guid) {
				iobjective = i;
				break;
			}
		}

		if (iobjective != -1) {
    		FormatObjective(objectiveLabels[iobjective], entry);

            // Sends the clue count and the time spent on this objective, then restarts the
            // objective timer; the clue count itself restarts only when the next objective is
            // added.
            EventHitBuilder cluesHit = new EventHitBuilder()
                        .SetEventCategory("Auto Help")
                        .SetEventAction("Objective")
                        .SetEventLabel(entry.loc.key)
                        .SetEventValue(Profils.current.datas.m_nbrCluesPerObjective);

            ABCEntryPoint.GoogleAnalytics.LogEvent(cluesHit);

            EventHitBuilder timerHit = new EventHitBuilder()
                        .SetEventCategory("Timer")
                        .SetEventAction("Objective")
                        .SetEventLabel(entry.loc.key)
                        .SetEventValue((long)Profils.current.datas.m_timerPerObjective);

            ABCEntryPoint.GoogleAnalytics.LogEvent(timerHit);
            Profils.current.datas.m_timerPerObjective = 0;
           
           EventHitBuilder objectiveHit = new EventHitBuilder()
                .SetEventCategory("Objective")
                .SetEventAction(entry.loc.key);

            ABCEntryPoint.GoogleAnalytics.LogEvent(objectiveHit);
        }

        //Trigger next active objective if any
        List<QuestEntry> lActive = Config<QuestLog>.Instance.quests.activeChilds;

        // The first active quest goes to AddObjective, which ignores it when it is invisible or
        // already listed, so repeated calls add no duplicate rows.
        if (lActive.Count > 0)
        {
            AddObjective(lActive[0]);
        }
    }

    private void FormatChapter(GameObject chapter, QuestEntry entry)
    {
    	if ((chapter == null) || (entry == null)) {
		    return;
		}

		UILabel text = chapter.transform.Find("Label").GetComponent<UILabel>();
		text.text = GetChapter(entry.guid);
    }

    private void FormatObjective(GameObject objective, QuestEntry entry)
    {
    	if ((objective == null) || (entry == null)) {
            return;
        }

		UILabel text = objective.transform.Find("Label").GetComponent<UILabel>();

        if (text == null) {
            return;
        }

		// Completed objectives get the checkmark sprite and their text wrapped in NGUI's [s]
		// strikethrough tags; active ones get the other sprite and plain text.
		text.text = string.Empty;

        if (entry.completed)
        {
            objective.transform.Find("Icon").GetComponent<UISprite>().spriteName = sObjectiveCompleted;
        }
        else
        {
            objective.transform.Find("Icon").GetComponent<UISprite>().spriteName = sObjectiveUncompleted;
        }

		if (entry.completed) {
			text.text += "[s]";
		}

		text.text += entry.loc.txt;

		if (entry.completed) {
			text.text += "[/s]";
		}
    }

    private void LoadObjectives()
    {
        // lFinal takes the visible completed entries in order, then the visible active entries in
        // reverse, and is then walked from its end. Example: completed C1, C2 and active A1, A2
        // give lFinal C1, C2, A2, A1, so rows are created for A1, A2, C2, C1 in that order.
        List<QuestEntry> lCompleted = Config<QuestLog>.Instance.quests.completedChilds;
        List<QuestEntry> lActive = Config<QuestLog>.Instance.quests.activeChilds;

        List<QuestEntry> lFinal = new List<QuestEntry>();

        int nbQuest = 0;

        for (int i=0; i<objectiveLabels.Count; i++)
        {
            nbQuest += objectiveLabels[i] != null ? 1 : 0;
        }

        for (int i=0; i<lCompleted.Count; i++)
        {
            QuestEntry entry = lCompleted[i];

            if (entry.visible)
            {
                lFinal.Add(entry);
            }
        }

        for (int i=lActive.Count-1; i>=0; i--)
        {
            QuestEntry entry = lActive[i];

            if (entry.visible)
            {
                lFinal.Add(entry);
            }
        }

        // Format them for display

        string chapter = string.Empty;

        // A header is created whenever the chapter differs from that of the entry before it, so a
        // chapter whose entries are not next to each other gets more than one header.
        for (int i=lFinal.Count-1; i >= 0; i--)
        {
            QuestEntry entry = lFinal[i];

            // The chapter is not already displayed, create it
            if (chapter != GetChapter(entry.guid))
            {
            	GameObject chapterGo = m_chapters.InstantiateElement(null);
                objectiveLabels.Add(chapterGo);
                objectiveGuid.Add(-1);
                chapter = GetChapter(entry.guid);
                FormatChapter(chapterGo, entry);
            }

            // Create the objective
            GameObject objective = m_objectives.InstantiateElement(null);
            objectiveLabels.Add(objective);
            objectiveGuid.Add(entry.guid);

            FormatObjective(objective, entry);
        }
    }

    /// <summary>
    /// Determines whether the specified quest must have its info icon displayed
    /// </summary>
    /// <returns><c>true</c> if this instance is brain objective the specified quest; otherwise, <c>false</c>.</returns>
    /// <param name="quest">Quest.</param>
    public static bool IsBrainObjective(QuestEntry quest)
    {
        // A quest that is not scene-specific always qualifies. A scene-specific one qualifies only
        // when at least one of its active children is not scene-specific, so one with no active
        // children does not.
        if (quest.isSceneSpecific)
        {
            int count = quest.activeChilds.Count;

            for (int i=0; i<count; i++)
            {
                if (!quest.activeChilds[i].isSceneSpecific)
                    return true;
            }

            return false;
        }
        else
            return true;
    }

    void Update()
    {
        // Pop(false) is called on every frame Cancel is held, when the right mouse button is
        // released on PC, and when the mapped right pad button is released.
        if (Input.GetButton("Cancel") || 
            (QASettings.platformType == PLATFORM_TYPE.PC && Input.GetMouseButtonUp(1)) || 
            InputMatching.GetButtonUp(InputMatching.InputKey.ButtonRight))
        {
            Pop(false);
        }
    }
}
