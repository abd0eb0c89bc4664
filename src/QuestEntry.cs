/*
 * Models one node of a quest tree: the root has no parent, its children count as objectives and
 * deeper entries count as steps. Each entry sorts its direct children into per-state buckets (the
 * manifest) and derives its own state from the bucket counts, so a child's state change climbs
 * through InternalOnStateChanged and OnChildStateChanged to every ancestor. BeginEditing and
 * EndEditing postpone that derivation during batch edits. After a tree is loaded or edited by
 * hand, RebuildDependencies must run before RebuildManifest, because manifest updates ignore
 * children whose parent link does not point back. Serialize and Deserialize handle the fields in
 * one fixed order and recurse into the children.
 */
using UnityEngine;
using AC;
using Galnovo;

using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

[System.Serializable]
public partial class QuestEntry
{
	/// <summary>
	/// AVAILABLE and IN_PROGRESS share the values of INACTIVE and ACTIVE, so only 0, 1 and 2 are
	/// distinct states.
	/// </summary>
	public enum STATE { INACTIVE, ACTIVE, COMPLETED, AVAILABLE = INACTIVE, IN_PROGRESS = ACTIVE }
	public delegate void Listener();
	public delegate bool Validation(QuestEntry entry);

	public const string ANY_SCENE = "Any";

	/// <summary>
	/// Enum.GetValues returns one element per named constant, aliases included, so this is 5 rather
	/// than 3, and the manifest allocates that many buckets.
	/// </summary>
	[NonSerialized] public static readonly int MAX_STATES = Enum.GetValues(typeof(STATE)).Length;

	/// <summary>
	/// Not serialized; restored by RebuildDependencies, Add or Deserialize. A null parent marks the
	/// root.
	/// </summary>
	[NonSerialized] protected QuestEntry m_parent;
	/// <summary>
	/// One list per state value, holding the direct children currently in that state; UpdateState
	/// reads the sizes of buckets 0 to 2.
	/// </summary>
	[NonSerialized] protected List<QuestEntry>[] m_manifest = new List<QuestEntry>[MAX_STATES];

	//SERIALIZED: all these variable need to be manually serialized
	[SerializeField] protected State m_state;
	[SerializeField] protected Loc m_loc = new Loc();
	[SerializeField] protected string m_scene;
	/// <summary>
	/// Stays -1 until set; Deserialize overwrites it from the matching template entry.
	/// </summary>
	[SerializeField] protected int m_guid = -1;
	[SerializeField] protected bool m_mandatory;
	[SerializeField] protected bool m_visible = true;
	[SerializeField] protected ActionListAsset m_actions;		// Action list asset be run when this entry is entered
	[SerializeField] protected ActionListAsset m_completion;		// Action list asset be run when the task has been completed
	[SerializeField] protected List<QuestEntry> m_childs = new List<QuestEntry>();
	[SerializeField] protected CharStatusChange m_statusChange = new CharStatusChange();
	//EDITOR INTERNAL: do not serialized nor use them outside player or editor debug.
	[NonSerialized] protected Listener m_listener;
	/// <summary>
	/// While true, UpdateState returns at once, but bucket moves still happen, so the counts are
	/// current for the single recompute in EndEditing.
	/// </summary>
	[NonSerialized] protected bool m_editing;
	[SerializeField] public bool m_unfold;
	/// <summary>
	/// Compared with States.IGNORED and States.REQUIRED when children are activated.
	/// </summary>
	[SerializeField] public int m_brain;
	//END

	public QuestEntry()
	{
		for (int i = 0; i < m_manifest.Length; ++i)
		{
			m_manifest[i] = new List<QuestEntry>();
		}

		if (m_state == null)
		{
			// InternalOnStateChanged is handed to State as its listener, which ties this entry's
			// state changes to the hooks and the parent chain.
			m_state = new State((int)STATE.INACTIVE, new State.Listener(InternalOnStateChanged));
		}
	}

	public QuestEntry(QuestEntry src) : this()
	{
		// Runs after this(), so the buckets and m_state already exist when Copy fills them.
		Copy(src);
	}

	public List<QuestEntry> childs
	{
		get { return m_childs; }
	}

	public List<QuestEntry>[] manifest
	{
		get { return m_manifest; }
	}

	public Loc loc
	{
		get { return m_loc; }
	}

	public string id
	{
		get { return m_loc.key; }
	}

	public QuestEntry parent
	{
		get { return m_parent; }
	}

	public string scene
	{
		get { return m_scene; }
		set { m_scene = value; }
	}

	public int guid
	{
		get { return m_guid; }
		set { m_guid = value; }
	}

	public bool mandatory
	{
		get { return m_mandatory; }
		set { m_mandatory = value; }
	}

	public bool visible
	{
		get { return m_visible; }
		set { m_visible= value; }
	}

	public ActionListAsset actions
	{
		get { return m_actions; }
		set { m_actions = value; }
	}

	public ActionListAsset completion
	{
		get { return m_completion; }
		set { m_completion = value; }
	}

	public State state
	{
		get { return m_state; }
	}

	public bool inactive
	{
		get { return m_state.cur == (int)STATE.INACTIVE; }
	}

	public bool active
	{
		get { return m_state.cur == (int)STATE.ACTIVE; }
	}

	public bool completed
	{
		get { return m_state.cur == (int)STATE.COMPLETED; }
	}

	public List<QuestEntry> inactiveChilds
	{
		get { return m_manifest[(int)STATE.INACTIVE]; }
	}

	public List<QuestEntry> activeChilds
	{
		get { return m_manifest[(int)STATE.ACTIVE]; }
	}

	public List<QuestEntry> completedChilds
	{
		get { return m_manifest[(int)STATE.COMPLETED]; }
	}

	public CharStatusChange statusChange
	{
		get { return m_statusChange; }
	}

	public int brain
	{
		get { return m_brain; }
		set { m_brain = value; }
	}

	public bool isObjective
	{
		// Objectives are direct children of the root; steps are anything at least two levels below
		// it.
		get { return (m_parent != null) && (m_parent.m_parent == null); }
	}

	public bool isStep
	{
		get { return (m_parent != null) && (m_parent.m_parent != null); }
	}

	public bool isSceneSpecific
	{
		// False only when the scene equals ANY_SCENE; m_scene must not be null here.
		get { return (m_scene.CompareTo(ANY_SCENE) == 0) ? false : true; }
	}

	//EDITORIAL
	public void BeginEditing()
	{
		m_editing = true;
	}

	public void EndEditing()
	{
		// The flag is a plain bool, not a counter: a nested EndEditing ends editing for the outer
		// caller too, and only the call that finds the flag set recomputes the state.
		if (m_editing)
		{
			m_editing = false;
			UpdateState();
		}
	}

	//UTILITY

	public void RebuildDependencies(RECURSE option)
	{
		// If either action list is not set, use the other one.
		if (m_completion == null)
		{
			m_completion = m_actions;
		}
		else if (m_actions == null)
		{
			m_actions = m_completion;
		}

		foreach(QuestEntry child in m_childs)
		{
			// Parent links are not serialized, so they are restored here; UpdateManifest and
			// RemoveFromManifest ignore any child whose link does not point back.
			child.m_parent = this;

			if (option == RECURSE.YES)
				child.RebuildDependencies(option);
		}
	}

	public void OnEnable()
	{
		// Links come first because RebuildManifest files a child only when its parent is this
		// entry; reversing the calls leaves the buckets empty.
		RebuildDependencies(RECURSE.YES);
		RebuildManifest(RECURSE.YES);
	}

	public void ResetStates()
	{
		if (isStep)
		{
			// Steps reset their own state through Init; anything above them resets its children
			// inside an editing block and then derives its state from them in EndEditing.
			m_state.Init((int)STATE.INACTIVE);
		}
		else
		{
			BeginEditing();

			for (int i = 0; i < m_childs.Count; ++i)
			{
				m_childs[i].ResetStates();
			}

			EndEditing();
		}
	}

	public void Copy(QuestEntry src)
	{
		if (src == null)
			return;

		m_scene = src.scene;
		// Only the key is copied into the existing Loc, not the Loc object.
		m_loc.key = src.m_loc.key;
		m_guid = src.m_guid;
		m_mandatory = src.mandatory;
		m_actions = src.m_actions;
		m_completion = src.m_completion;
		m_unfold = src.m_unfold;
		m_visible = src.m_visible;
		brain = src.brain;

		for (int i = 0; i < src.m_childs.Count; ++i)
		{
			// Each child is deep-copied through the copy constructor and attached with Add, which
			// sets its parent and files it in the manifest.
			Add(new QuestEntry(src.m_childs[i]));
		}

		// State is copied after the children are added, so it overrides whatever the Add calls
		// derived from them.
		m_state.Copy(src.m_state);
		m_statusChange.Copy(src.m_statusChange);
	}

	private void InternalOnStateChanged()
	{
		// Order: generic hook, per-state hook, parent, then listener; a subclass hook sees the new
		// state before any ancestor reacts.
		OnStateChanged();

		switch ((STATE)m_state.cur)
		{
		case STATE.INACTIVE: OnInactive(); break;
		case STATE.ACTIVE: OnActive(); break;
		case STATE.COMPLETED: OnCompleted(); break;
		}

		if (m_parent != null) m_parent.OnChildStateChanged(this);
		if (m_listener != null) m_listener();
	}

	protected virtual void OnChildStateChanged(QuestEntry child)
	{
		// A direct child updates this entry's buckets and state; a change forwarded from a
		// grandchild only passes upward, so the root hears of every descendant's change.
		if (child.m_parent == this)
		{
			// Update the manifest and update the state
			UpdateManifest(child);
			UpdateState();
		}

		if (m_parent != null) m_parent.OnChildStateChanged(child);
	}

	protected virtual void OnStateChanged() {}

	protected virtual void OnInactive() {}

	protected virtual void OnActive() {}

	protected virtual void OnCompleted()
	{
		// During play the status change is applied on completion; Deserialize reapplies it for
		// entries loaded as completed.
		ExecuteCharStatusChange();
	}

	private void UpdateManifest(QuestEntry child)
	{
		if (child != null && child.m_parent == this)
		{
			// Relies on State keeping the previous value: the child leaves bucket prv and joins
			// bucket cur, e.g. ACTIVE to COMPLETED moves it from bucket 1 to bucket 2. The
			// Contains checks keep a child from being listed twice.
			int prv = child.m_state.prv;
			int cur = child.m_state.cur;
			
			if (prv < MAX_STATES && m_manifest[prv].Contains(child))
				m_manifest[prv].Remove(child);
			
			if (cur < MAX_STATES && !m_manifest[cur].Contains(child))
				m_manifest[cur].Add(child);
		}
	}

	private void RemoveFromManifest(QuestEntry child)
	{
		if (child != null && child.m_parent == this)
		{
			// The child is dropped from both its prv and cur buckets, then this entry's state is
			// derived again from what remains.
			int prv = child.m_state.prv;
			int cur = child.m_state.cur;
			
			if (prv < MAX_STATES && m_manifest[prv].Contains(child))
				m_manifest[prv].Remove(child);

			if (cur < MAX_STATES && m_manifest[cur].Contains(child))
				m_manifest[cur].Remove(child);

			UpdateState();
		}
	}

	public void RebuildManifest(RECURSE option)
	{
		// rebuild manifest from the older to the youngest
		if (option == RECURSE.YES)
		{
			for (int i = 0; i < m_childs.Count; ++i)
			{
				// Children are rebuilt before this entry's buckets are cleared and refilled; no
				// state is derived again here.
				m_childs[i].RebuildManifest(option);
			}
		}

		// then clear the containers
		for (int i = 0; i < m_manifest.Length; ++i)
		{
			// After clearing, the prv removal in UpdateManifest finds nothing, so each child lands
			// only in its cur bucket.
			m_manifest[i].Clear();
		}

		// and add childs in their respective containers
		for (int i = 0; i < m_childs.Count; ++i)
		{
			UpdateManifest(m_childs[i]);
		}
	}
	
	protected void UpdateState()
	{
		if (m_editing) return;

		int childsCount = m_childs.Count;
		int inactiveCount = m_manifest[(int)STATE.INACTIVE].Count;
		int activeCount = m_manifest[(int)STATE.ACTIVE].Count;
		int completedCount = m_manifest[(int)STATE.COMPLETED].Count;

		// A mismatch is only logged; the derivation below still runs on the bucket counts.
		if (inactiveCount + activeCount + completedCount != childsCount)
		{
			Debug.Log("<color=red><b>INVALID QUESTLOG ENTRY MANIFEST</b></color>");     
		}

		// With 3 children, 3 completed gives COMPLETED; 1 completed and 2 inactive gives ACTIVE
		// since 2 < 3; all 3 inactive gives INACTIVE. An entry without children counts as
		// COMPLETED because 0 >= 0.
		if (completedCount >= childsCount)
		{
			m_state.cur = (int)STATE.COMPLETED;
		}
		else if (inactiveCount < childsCount)
		{
			m_state.cur = (int)STATE.ACTIVE;
		}
		else
		{
			m_state.cur = (int)STATE.INACTIVE;
		}
	}

	public void Add(QuestEntry child)
	{
		// Null and already present children are ignored.
		if (child!= null && !m_childs.Contains(child))
		{
			m_childs.Add(child);
			child.m_parent = this;
			UpdateManifest(child);
			UpdateState();
		}
	}

	public void Remove(QuestEntry child)
	{
		if (child!= null && m_childs.Contains(child))
		{
			m_childs.Remove(child);
			// Must run before the parent link is cleared, since RemoveFromManifest acts only on
			// children that still point here.
			RemoveFromManifest(child);
			child.m_parent = null;
		}
	}

	public bool Move(QuestEntry child, MOVE move)
	{
		if (child == null) return false;
		if (!m_childs.Contains(child)) return false;

		int index = QuestLog.GetListIndex(m_childs, child);
		int next = move == MOVE.UP ? index-1 : index+1;
		// Clamping turns a move past either end into a no-op that still returns true: index 0
		// moved UP gives -1, clamped to 0, so nothing is swapped. Only m_childs order changes; the
		// buckets are untouched.
		int islot = Mathf.Clamp(next, 0, m_childs.Count - 1);

		if (islot != index)
		{
			// swap
			ListExtensions.Swap<QuestEntry>(m_childs, index, islot);
		}

		return true;
	}

	public virtual bool Serialize(Stream stream, WrapFormatter formatter)
	{
		if (stream == null) return false;
		if (formatter == null) return false;

		// The field order here must match Deserialize exactly; action lists are written as
		// instance IDs, with 0 for a missing list.
		m_state.Serialize(stream, formatter);
		formatter.Serialize(stream, m_scene);
		formatter.Serialize(stream, m_loc.key); // Store only the key is enough
		formatter.Serialize(stream, m_guid);
		formatter.Serialize(stream, m_mandatory);
		formatter.Serialize(stream, m_actions != null ? m_actions.GetInstanceID() : 0);
		formatter.Serialize(stream, m_completion != null ? m_completion.GetInstanceID() : 0);
		m_statusChange.Serialize(stream, formatter);

		formatter.Serialize(stream, m_unfold);
		formatter.Serialize(stream, brain);
		formatter.Serialize(stream, visible);

		// Children follow as a count, then each child's full record, depth first.
		formatter.Serialize(stream, m_childs.Count);
		for (int i = 0; i < m_childs.Count; ++i)
		{
			m_childs[i].Serialize(stream, formatter);
		}

		return true;
	}

	public virtual bool Deserialize(Stream stream, WrapFormatter formatter)
	{
		if (stream == null) return false;
		if (formatter == null) return false;
		
		m_state.Deserialize(stream, formatter);
		m_scene = formatter.Deserialize<string>(stream);
		//  It's mandatory to manually keep the id from the profile data
		m_loc.key = formatter.Deserialize<string>(stream);
	 
		m_guid = formatter.Deserialize<int>(stream);
		m_mandatory = formatter.Deserialize<bool>(stream);
		int actions = formatter.Deserialize<int>(stream);
		int completion = formatter.Deserialize<int>(stream);
		m_statusChange.Deserialize(stream, formatter);
		m_unfold = formatter.Deserialize<bool>(stream);
		brain = formatter.Deserialize<int>(stream);
		visible = formatter.Deserialize<bool>(stream);

		// Check that state is valid.
		if (m_state.cur < (int)STATE.INACTIVE) m_state.cur = (int)STATE.INACTIVE;
		if (m_state.cur > (int)STATE.COMPLETED) m_state.cur = (int)STATE.COMPLETED;

		// Retrieve resources from config asset
		Quests template = Config<QuestLog>.Instance.template;
		// The id is escaped and anchored, so only an exactly equal template id matches; guid and
		// both action lists come from that template entry, not from the IDs read above, and keep
		// their previous values when nothing matches.
		QuestEntry entry = template.GetEntry("^" + Regex.Escape(id) + "$", RegexOptions.None);
		if (entry != null)
		{
			guid = entry.guid;
			m_actions = entry.actions;
			m_completion = entry.completion;
		}

		// do not call Clear() as it'll have bad side effects(setting state to completed, triggering Char status change, etc...)
		m_childs.Clear();
		int count = formatter.Deserialize<int>(stream);
		for (int i = 0; i < count; ++i)
		{
			// Each child is read completely before its parent link is set, so state changes during
			// its own load do not reach this entry.
			QuestEntry child = new QuestEntry();
			child.Deserialize(stream, formatter);
			m_childs.Add(child);
			child.m_parent = this;
		}

		// No recursion is needed because each child rebuilt its buckets in its own Deserialize.
		// UpdateState is not called, so the state read from the stream is kept.
		RebuildManifest(RECURSE.NO);

		// Execute changes that influence the character (status, appearance, etc)
		if (m_state.cur == (int)STATE.COMPLETED)
		{
			// Loading is depth first, so completed children apply their status changes before
			// their parent does.
			ExecuteCharStatusChange();
		}

		return true;
	}

	public bool Serialize(string filename)
	{
		// Saving is skipped, reporting success, when the game was started from the debug menu.
		if (Singleton<ABCGameConfigurator>.Instance.fromDebugMenu)
			return true;
		
		if (string.IsNullOrEmpty(filename))
			return false;

		MemoryStream data = new MemoryStream();
		WrapFormatter formatter = new WrapFormatter();
		// BrainMgr data is appended to the same stream after the quest tree and is skipped if the
		// tree failed to serialize.
		bool result = Serialize(data, formatter);
		
		// Serialize externals.
		result = result && Singleton<BrainMgr>.Instance.Serialize(data, formatter); 

		if (data != null)
		{
			// The stream is written whatever result holds, and FileMode.Create replaces an
			// existing file.
			Singleton<SaveManager>.Instance.WriteToDisk(data, filename, FileMode.Create);
		}

		return result;
	}

	public bool Deserialize(string filename)
	{
		if (Singleton<ABCGameConfigurator>.Instance.fromDebugMenu)
			return true;
		
		if (string.IsNullOrEmpty(filename))
			return false;

		if (!File.Exists(filename))
			return false;
		
		// Returns true once the file exists and the read is handed to SaveManager; the read's own
		// outcome is not reported here.
		Singleton<SaveManager>.Instance.ReadFromDisk(filename, FileMode.Open);
		return true;
	}

	public void RetrieveScene()
	{
	}

	public void RetrieveScenes()
	{
	}

	public bool ActivateNextChild()
	{
		// An active child means progress is already under way; with no inactive child there is
		// nothing left to start.
		if (activeChilds.Count> 0)
			return true;

		if (inactiveChilds.Count <= 0)
			return false;

		BeginEditing();

		// A snapshot, because state changes can move children between buckets while the loop runs.
		// Children without an action list or with an IGNORED brain are completed and skipped; the
		// first other one becomes active, and a REQUIRED brain also starts a BrainMgr question
		// from its completion list. Example: [A without actions, B] leaves A completed and B
		// active, and the call returns true.
		List<QuestEntry> pending = new List<QuestEntry>(inactiveChilds);
		for (int i = 0; i < pending.Count; ++i)
		{
			QuestEntry child = pending[i];
		
			if (child.actions == null || child.brain == (int)States.IGNORED)
			{
				child.state.cur = (int)STATE.COMPLETED;
				continue;
			}

			child.state.cur = (int)STATE.ACTIVE;

			if (child.brain == (int)States.REQUIRED)
				Singleton<BrainMgr>.Instance.StartQuestion(child.completion);

			break;
		}
		
		EndEditing();

		// False when every pending child was auto-completed.
		return activeChilds.Count > 0;
	}
	
	public ReadOnlyCollection<QuestEntry> GetEntriesFromManifest(STATE state)
	{
		// A live read-only view that reflects later bucket changes.
		return m_manifest[(int)state].AsReadOnly();
	}
	
	public List<QuestEntry> GetEntries(ref List<QuestEntry> entries)
	{
		if (entries == null)
			entries = new List<QuestEntry>();
		
		// Pre-order walk that leaves out the starting entry only when it has no parent, i.e. the
		// root.
		if (m_parent != null)
			entries.Add(this);
		
		for (int i = 0; i < m_childs.Count; ++i)
		{
			m_childs[i].GetEntries(ref entries);
		}
		
		return entries;
	}
	
	public List<QuestEntry> GetEntries(ref List<QuestEntry> entries, STATE state, Validation validation)
	{
		if (entries == null)
			entries = new List<QuestEntry>();
		
		// Unlike the overload above, the starting entry is included when its state matches; a null
		// validation accepts every entry.
		if (m_state.cur == (int)state)
			if (validation==null || validation(this))
				entries.Add(this);
		
		for (int i = 0; i < m_childs.Count; ++i)
		{
			m_childs[i].GetEntries(ref entries, state, validation);
		}
		
		return entries;
	}
	
	public QuestEntry GetEntry(string id, RegexOptions options = RegexOptions.None)
	{
		// id is a regular expression searched anywhere in this.id, so "intro" also matches
		// "intro_2" unless anchored, and an empty pattern matches any id. The search is pre-order
		// and returns the first hit.
		if ((this.id.Length == 0 && id.Length==0) || Regex.IsMatch(this.id, id, options))
			return this;
		
		for (int i = 0; i < m_childs.Count; ++i)
		{
			QuestEntry entry = m_childs[i].GetEntry(id, options);
			if (entry != null)
				return entry;
		}
		
		return null;
	}
	
	public QuestEntry GetEntry(AC.Action action)
	{
		if (action == null)
			return null;
		
		// look for action or completion actions
		if (m_actions != null && ActionListUtility.Contains(m_actions.actions, action))
			return this;
		
		// A match in either the entry list or the completion list claims this entry before any
		// child is searched.
		if (m_completion != null && ActionListUtility.Contains(m_completion.actions, action))
			return this;
		
		// otherwise, continue to search recursively throught the childs
		for (int i = 0; i < m_childs.Count; ++i)
		{
			QuestEntry entry = m_childs[i].GetEntry(action);
			if (entry != null)
				return entry;
		}
		
		return null;
	}
	
	public QuestEntry GetEntry(ActionList actionsList)
	{
		// Only the completion list is compared, first by asset identity, then through
		// ActionListUtility.Match; the entry action list is not checked by this overload.
		if (actionsList == null)
			return null;
		
		// First, we check if actionList is component of an asset
		if (actionsList.assetFile != null && m_completion == actionsList.assetFile)
			return this;
		 
		// Otherwise, look for completion actions
		if (ActionListUtility.Match(completion, actionsList))
			return this;
		
		// Otherwise, continue to search recursively throught the childs
		for (int i = 0; i < m_childs.Count; ++i)
		{
			QuestEntry entry = m_childs[i].GetEntry(actionsList);
			if (entry != null)
				return entry;
		}
		
		return null;
	}
	
	public void ExecuteCharStatusChange()
	{
		m_statusChange.Execute();
	}

	public void EditorForceActiveChild(int activeChild)
	{
		BeginEditing();
		
		for (int i=0; i<m_childs.Count; ++i)
		{
			     // Children before the index complete, the one at it becomes active and later ones
			     // go inactive: -1 makes all inactive and Count makes all completed. The editing
			     // block gives one recompute at the end.
			     if (i<activeChild) m_childs[i].state.cur = (int)STATE.COMPLETED;
			else if (i>activeChild) m_childs[i].state.cur = (int)STATE.INACTIVE;
			else                    m_childs[i].state.cur = (int)STATE.ACTIVE;
		}
		
		EndEditing();
	}
	
	public void EditorForceState(QuestEntry child, STATE newState)
	{
		// The target child's index becomes an active position: INACTIVE uses index-1, so the child
		// and all later ones are inactive; COMPLETED uses index+1, so it and all earlier ones are
		// completed. A null child counts as index 0.
		int index = child!=null ? QuestLog.GetListIndex(m_childs, child) : 0;
		
		switch (newState)
		{
		case STATE.INACTIVE: EditorForceActiveChild(index-1); break;
		case STATE.ACTIVE: EditorForceActiveChild(index); break;
		case STATE.COMPLETED: EditorForceActiveChild(index+1); break;
		}
	}
	
	public void EditorForceState(STATE newState)
	{
		switch (newState)
		{
		case STATE.INACTIVE: EditorForceActiveChild(-1); break;
		case STATE.ACTIVE: EditorForceActiveChild(0); break;
		case STATE.COMPLETED: EditorForceActiveChild(m_childs.Count); break;
		}
		
	}
	
	public bool EditorChangeState(STATE newState)
	{
		bool isObjective = this.isObjective;
		
		// Accepts an objective, or a step whose parent is an objective; that objective's parent
		// must be a Quests root, otherwise nothing changes and false is returned.
		QuestEntry objective = isObjective ? this : parent;
		QuestEntry step = isObjective ? null : this;
		
		Quests quests = objective != null ? objective.parent as Quests : null;
		if (quests == null) return false;
		if (objective == null) return false;

		// That's a tricky state to handle because we have to check if we need to force upper quest objectives states.
		if (step != null)
		{
			STATE previous = (STATE)objective.state.cur;
			
			objective.EditorForceState(step, newState);
			
			// Other objectives are re-aligned only when forcing the steps changed the objective's
			// own state.
			if ( (int)previous != objective.state.cur)
			{
				quests.EditorForceObjectivesStatesConsistency(objective);
			}
		}
		else
		{
			// An objective's state is set directly, then Quests re-aligns every objective, this
			// one included, around that state.
			objective.state.cur = (int)newState;
			quests.EditorForceObjectivesStatesConsistency(objective);
		}
		
		return true;
	}
	
	//DEBUG
	
	public void DebugSyncProgression()
	{
		// Applies the status change of every entry in the subtree, whatever its state.
		m_statusChange.Execute();
		foreach(QuestEntry e in m_childs)
		{
			e.DebugSyncProgression();
		}
	}
}
