/*
 * Shows a debug-build overlay of quest entries, toggled with the Q key through the static Update,
 * which reports whether the overlay exists. The window object is created on demand, kept across
 * scene loads and destroyed when hidden. OnGUI lists objectives and steps in a scrollable box,
 * each labelled with its state and colored by QuestLogDisplayConfig, and skips rows outside the
 * visible scroll range.
 */
using UnityEngine;
using System.Collections.Generic;
using Galnovo;

public class QuestLogGUI : MonoBehaviour {
	/// <summary>
	/// Full-screen frame in screen-relative units; its pixel sizes drive the box and the scroll
	/// view.
	/// </summary>
	GUIRect m_frame = new GUIRect(0f, 0f, 1f, 1f, GUIRect.MODE.SCR_RELATIVE);
	GUIColorStack m_colorStacks = new GUIColorStack();
	Vector2 m_scrollPos = new Vector2(0f,0f);

	static GameObject m_instance = null;
	public static void CreateInstance() {
		if(m_instance == null) {
			m_instance = new GameObject(typeof(QuestLogGUI).Name, new System.Type[]{typeof(QuestLogGUI)});
		}
	}
	public static void DestroyInstance() {
		if(m_instance != null) {
			Destroy(m_instance);
			m_instance = null;
		}
	}
	static void Show(bool show) {
		if(show) {
			CreateInstance();
		}
		else {
			DestroyInstance();
		}
		if( m_instance != null && show) {
			m_instance.SetActive(true);
		}
	}
	public static bool Update() {
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Q)) {
			// Each Q press flips between creating and destroying the overlay.
			Show(m_instance == null);
		}
		return m_instance != null;
	}

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	void Start () {
	
	}

	void OnDestroy() {
		Debug.Log("Destroying " + name);
	}

	bool DisplayStep(QuestEntry step, ref Rect rect, float yMin, float yMax) {
		if (step == null) {
			return false;
		}
		// Returning false once past yMax ends the caller's loop, since later rows lie lower still.
		if (rect.y > yMax) {
			return false;
		}
		// Rows wholly above the visible band are not drawn but still advance rect.y, which keeps
		// later rows in place.
		if (rect.y + rect.height > yMin) {
			string str = string.Empty;
			switch ((QuestEntry.STATE)step.state.cur) {
				case QuestEntry.STATE.INACTIVE: str = "( INACTIVE )"; break;
				case QuestEntry.STATE.ACTIVE: str = "( ACTIVE )"; break;
				case QuestEntry.STATE.COMPLETED: str = "( COMPLETED )"; break;
			}
			m_colorStacks.Push(GUIColorStack.STACK.CONTENT);
			GUI.contentColor = QuestLogDisplayConfig.GetEditorColor((QuestEntry.STATE)step.state.cur);
			GUI.Label(rect, "    > " + str + " " + step.loc.txt);
			m_colorStacks.Pop(GUIColorStack.STACK.CONTENT);
		}
		rect.y += rect.height;
		return true;
	}
	bool DisplayObjective(QuestEntry objective, ref Rect rect, float yMin, float yMax) {
		if (objective == null) {
			return false;
		}
		if (rect.y > yMax) {
			return false;
		}
		if (rect.y + rect.height > yMin) {
			string str = string.Empty;
			switch ((QuestEntry.STATE)objective.state.cur) {
				case QuestEntry.STATE.INACTIVE: str = "( INACTIVE )"; break;
				case QuestEntry.STATE.ACTIVE: str = "( ACTIVE )"; break;
				case QuestEntry.STATE.COMPLETED: str = "( COMPLETED )"; break;
			}
			m_colorStacks.Push(GUIColorStack.STACK.CONTENT);
			GUI.contentColor = QuestLogDisplayConfig.GetEditorColor((QuestEntry.STATE)objective.state.cur);
			GUI.Label(rect, str + " " + objective.loc.txt);
			m_colorStacks.Pop(GUIColorStack.STACK.CONTENT);
		}
		rect.y += rect.height;
		return true;
	}

	void OnQuestsGUI(Quests quests) {
		if (quests == null) {
			return;
		}
		List<QuestEntry> entries = quests.GetEntries();
		GUI.Box(new Rect(m_frame.xpix, m_frame.ypix, m_frame.wpix, m_frame.hpix), string.Empty);

		float entryHeight = 20f;
		float virtualH = entries.Count * entryHeight;
		// The content height is at least the frame height: 30 entries at 20 px give 600 px, which
		// is used only when the frame is 600 px tall or less.
		float height = (virtualH >= m_frame.hpix) ? virtualH : m_frame.hpix;

		m_scrollPos = GUI.BeginScrollView(m_frame, m_scrollPos, new Rect(0f, 0f, m_frame.wpix*0.9f, height), false, true);

		// Visible band in content coordinates: with a scroll of 100 and a 400 px frame, rows
		// between 100 and 500 are drawn.
		float yMin = m_scrollPos.y;
		float yMax = yMin + m_frame.hpix;

		Rect _rect = new Rect(0f, 0f, m_frame.wpix*0.9f, entryHeight);

		for(int i=0; i<entries.Count; ++i) {
			QuestEntry entry = entries[i];
			// Entries that are neither objective nor step get no row, yet they still count in
			// virtualH.
			if(entry.isObjective) {
				if(!DisplayObjective(entry, ref _rect, yMin, yMax)) {
					break;
				}
			}
			if(entry.isStep) {
				if(!DisplayStep(entry, ref _rect, yMin, yMax)) {
					break;
				}
			}
		}

		GUI.EndScrollView();
	}

	void OnGUI() {
		QuestLog inst = Config<QuestLog>.Instance;
		Quests quests = inst != null ? inst.quests : null;

		OnQuestsGUI(quests);
	}
}
