/*
 * Acts as the root of a quest tree whose children are objectives and whose grandchildren are
 * steps. Every state change in the tree reaches the overridden OnChildStateChanged, which queues
 * the changed entry; ProcessDeferredList later hands that queue to the registered listeners and
 * empties it. Update runs automatic activation first and the flush second, so listeners see this
 * frame's activations. The other members query the tree by state and keep objectives in sequence
 * when states are forced from an editor.
 */
using UnityEngine;
using AC;
using Galnovo;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

[System.Serializable]
public class Quests : QuestEntry
{
	public delegate void QuestsListener(List<QuestEntry> entries);
	/// <summary>
	/// Listeners with a null Method are dropped the next time listeners are notified.
	/// </summary>
	[System.NonSerialized] private List<QuestsListener> m_listeners = new List<QuestsListener>();
	
	/// <summary>
	/// Entries changed since the last flush, each listed once.
	/// </summary>
	[System.NonSerialized] private List<QuestEntry> m_deferredList = new List<QuestEntry>();
	
	public Quests() {}
	public Quests(Quests src) : base(src) {}
	
	public void AddListener(QuestsListener listener)
	{
		if (listener!=null && !m_listeners.Contains(listener))
		{
			m_listeners.Add(listener);
		}
	}
	
	public void RemoveListener(QuestsListener listener)
	{
		if (listener!=null && m_listeners.Contains(listener))
		{
			m_listeners.Remove(listener);
		}
	}
	
	private void NotifyListeners(List<QuestEntry> entries)
	{
		int i=0;
		// The index advances only past kept listeners, so a removal does not skip the next one.
		while (i < m_listeners.Count)
		{
			QuestsListener listener = m_listeners[i];
			
			if(listener.Method != null)
			{
				++i;
				// Listeners receive the deferred list itself, which is cleared right after, so a
				// listener that keeps the entries must copy them.
				listener(entries);
			}
			else
			{
				m_listeners.RemoveAt(i);
			}
		}
	}
	
	public ReadOnlyCollection<QuestEntry> objectives
	{
		get { return childs.AsReadOnly(); }
	}
	
	public ReadOnlyCollection<QuestsListener> listeners
	{
		get { return m_listeners.AsReadOnly(); }
		// Replaces all current listeners with the given ones.
		set { m_listeners.Clear(); m_listeners.AddRange(value); }
	}
	
	protected override void OnChildStateChanged(QuestEntry entry)
	{
		base.OnChildStateChanged(entry);
		
		// Queued after the base handling, so by the time listeners run, buckets and parent states
		// already reflect the change. Both objectives and steps arrive here.
		if (!m_deferredList.Contains(entry))
		{
			m_deferredList.Add(entry);
		}
	}
	
	public void ProcessDeferredList()
	{
		if (m_deferredList.Count > 0)
		{
			NotifyListeners(m_deferredList);
			m_deferredList.Clear();
		}
	}
	
	private QuestEntry GetActiveObjective()
	{
		int active = manifest[(int)STATE.ACTIVE].Count;
		// Takes the first entry of the active bucket, which follows bucket order rather than
		// childs order.
		return active > 0 ? manifest[(int)STATE.ACTIVE][0] : null;
	}
	
	private bool ActivateObjective(QuestEntry questObjective)
	{
		// Only an inactive objective with steps can start. Steps are scanned in list order with
		// the same policy as ActivateNextChild, but outside an editing block, so the objective's
		// state follows each step change. Returns false when every inactive step was
		// auto-completed, letting the caller try the next objective.
		if (!questObjective.inactive) return false;
		if (questObjective.childs.Count <= 0) return false;
		
		for (int i=0; i<questObjective.childs.Count; ++i)
		{
			QuestEntry questStep = questObjective.childs[i];
			
			if (questStep.inactive)
			{
				if (questStep.actions == null || questStep.brain == (int)States.IGNORED)
				{
					questStep.state.cur = (int)STATE.COMPLETED;
					continue;
				}
				
				questStep.state.cur = (int)STATE.ACTIVE;

				if (questStep.brain == (int)States.REQUIRED)
					Singleton<BrainMgr>.Instance.StartQuestion(questStep.completion);
				
				return true;
			}
		}
		
		return false;
	}
	
	private void ActivateNextObjective()
	{
		// Runs only when no objective is active, and stops at the first objective that gets a step
		// started.
		if (activeChilds.Count<= 0 && inactiveChilds.Count > 0)
		{
			for (int i=0; i<childs.Count; ++i)
			{
				if (ActivateObjective(childs[i]))
					break;
			}
		}
	}
	
	public void ActivateNextEntry()
	{
		if (activeChilds.Count <= 0)
		{
			ActivateNextObjective();
		}
		else
		{											  
			// With an active objective, a step is started only when none is active; once no step
			// can start and the objective has completed, activation moves on to the next
			// objective.
			QuestEntry questObjective = activeChilds[0];
			
			// MANDATORY: No activity at objective level because it should be an empty one and could never be auto-completed
			if (questObjective.activeChilds.Count <= 0)
			{
				if (!questObjective.ActivateNextChild())
				{
					if (questObjective.completed)
						ActivateNextObjective();
				}
			}
		}
	}
	
	public void EditorForceActiveObjective(int activeObjective)
	{
		for (int i=0; i<childs.Count; ++i)
		{
			     // Same index rule as EditorForceActiveChild, one level up: each objective is
			     // forced to a whole state, which sets all its steps to match.
			     if (i<activeObjective) childs[i].EditorForceState(STATE.COMPLETED);
			else if (i>activeObjective) childs[i].EditorForceState(STATE.INACTIVE);
			else                        childs[i].EditorForceState(STATE.ACTIVE);
		}
	}
	
	public void EditorForceObjectivesStatesConsistency(QuestEntry questObjective)
	{
		// The objective's current state picks the index: INACTIVE gives index-1, ACTIVE index,
		// COMPLETED index+1, so earlier objectives complete and later ones go inactive.
		int index = QuestLog.GetListIndex(childs, questObjective);
		
		switch ((STATE)questObjective.state.cur)
		{
		case STATE.INACTIVE: EditorForceActiveObjective(index-1); break;
		case STATE.ACTIVE: EditorForceActiveObjective(index); break;
		case STATE.COMPLETED: EditorForceActiveObjective(index+1); break;
		}
	}
	
	public ActionListAsset GetActionListAsset(int instanceID)
	{
		// 0 is the ID Serialize writes for a missing list. Only steps, two levels down, are
		// searched.
		if (instanceID == 0)
			return null;
		
		foreach (QuestEntry objective in childs)
		{
			foreach (QuestEntry step in objective.childs)
			{
				if (step.actions != null && step.actions.GetInstanceID() == instanceID)
					return step.actions;

				if (step.completion != null && step.completion.GetInstanceID() == instanceID)
					return step.completion;
			}
		}
		
		return null;
	}
	
	public List<QuestEntry> GetEntries()
	{
		List<QuestEntry> entries = new List<QuestEntry>();
		return GetEntries(ref entries);
	}

	public List<QuestEntry> GetObjectives(STATE state)
	{
		List<QuestEntry> to = new List<QuestEntry>();
		foreach (QuestEntry entry in childs)
		{
			if (entry.state.cur == (int)state)
				to.Add(entry);
		}
		
		return to;
	}

	public List<QuestEntry> GetObjectives()
	{
		List<QuestEntry> to = new List<QuestEntry>();
		foreach (QuestEntry entry in childs)
		{
			to.Add(entry);
		}
		
		return to;
	}
	
	public List<QuestEntry> GetSteps(STATE state)
	{
		List<QuestEntry> to = new List<QuestEntry>();
		foreach (QuestEntry objective in childs)
		{
			foreach (QuestEntry step in objective.childs)
				if (step.state.cur == (int)state)
					to.Add(step);
		}
		
		return to;
	}
	
	public List<QuestEntry> GetEntries(STATE state)
	{
		List<QuestEntry> entries = new List<QuestEntry>();
		return GetEntries(ref entries, state, null);
	}
	
	public IDConflictList CheckConflicts()
	{
		IDConflictList conflicts = new IDConflictList();
		
		List<QuestEntry> entries = GetEntries();
		
		int count = entries != null ? entries.Count : 0;
		for (int i=0; i<count; ++i)
		{
			QuestEntry entry = entries[i];
			
			// Entries without an id are not checked; the rest are grouped by id, and Purge decides
			// what is returned.
			if (string.IsNullOrEmpty(entry.id))
				continue;
			
			IDConflict conflict = conflicts.Get(entry.id);
			
			if (conflict == null)
			{
				conflicts.Add(new IDConflict(entry));
			}
			else
			{
				conflict.entries.Add(entry);
			}
		}
		
		return conflicts.Purge();
	}
	
	public List<QuestEntry> BuildDisplayList(List<STATE> objectivesFilter, List<STATE> stepsFilter)
	{
		List<QuestEntry> displayList = new List<QuestEntry>();
		
		// Order follows the filters: objectivesFilter [ACTIVE, COMPLETED] with stepsFilter
		// [ACTIVE] lists each active objective followed by its active steps, then each completed
		// objective followed by its active steps.
		for (int n=0; n<objectivesFilter.Count; ++n)
		{
			ReadOnlyCollection<QuestEntry> objectives = GetEntriesFromManifest(objectivesFilter[n]);
			int count = objectives != null ? objectives.Count : 0;
			for (int i=0; i<count; ++i)
			{
				displayList.Add(objectives[i]);
				
				for (int m=0; m<stepsFilter.Count; ++m)
				{
					ReadOnlyCollection<QuestEntry> steps = objectives[i].GetEntriesFromManifest(stepsFilter[m]);
					if (steps != null) displayList.AddRange(steps);
				}
			}
		}
		
		return displayList;
	}
	
	public void CompleteFirstActiveObjective()
	{
		QuestEntry questObjective = GetActiveObjective();
		List<QuestEntry> questSteps = questObjective != null ? questObjective.childs : null;
		
		if (questSteps == null)
			return;
		
		// All steps change inside one editing block, so the objective recomputes once at
		// EndEditing and, with every step completed, becomes COMPLETED.
		questObjective.BeginEditing();
		
		foreach (QuestEntry it in questSteps)
		{
			it.state.cur = (int)STATE.COMPLETED;
		}
		
		questObjective.EndEditing();
	}
	
	public void CompleteFirstActiveStep()
	{
		QuestEntry questObjective = GetActiveObjective();
		List<QuestEntry> activeSteps = questObjective != null ? questObjective.activeChilds : null;
		
		int count = activeSteps != null ? activeSteps.Count : 0;
		if (count > 0)
		{
			// No editing block here, so the objective derives its state again as soon as this step
			// changes.
			activeSteps[0].state.cur = (int)STATE.COMPLETED;
		}
	}
	
	// Temporary Boundaries
	public void Update()
	{
		// Activation auto
		ActivateNextEntry();
		
		ProcessDeferredList();
	}
	
	public float progression
	{
		get
		{
			// Share of completed objectives, e.g. 2 of 4 gives 0.5; with no objectives it reports
			// 1.0.
			float total    = childs.Count;
			float finished = completedChilds.Count;
			
			float percent = total > 0 ? finished/total : 1.0f;
			
			return percent;
		}
	}
	//~ Temporary Boundaries
}
