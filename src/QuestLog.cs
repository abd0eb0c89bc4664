/*
 * Holds the quest log as a config asset with two quest sets: a serialized template edited in the
 * editor and a runtime copy that receives state changes during play. OnEnable numbers the template
 * entries and copies the template into the runtime set. Init subscribes OnActionsListOperation to
 * Listeners, so an action list that ends marks its quest completed through SetState, and OnDestroy
 * removes that subscription. RegisterLoc and OnDisable add and remove a localization listener that
 * refreshes each top-level quest's text once loading completes. ResetQuestsWithTemplate rebuilds
 * the runtime set from the template.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;
using System.Collections.ObjectModel;
using Galnovo;
using AC;

[System.Serializable]
public class QuestLog : Config<QuestLog>
{
	[SerializeField]
	Quests m_template = new Quests();

	/// <summary>
	/// Not serialized, so the runtime set is rebuilt from the template on every enable.
	/// </summary>
	[System.NonSerialized]
	Quests m_quests = new Quests();

	public Quests template { get { return m_template; } }
	public Quests quests { get { return m_quests; } }

	/// <summary>
	/// Outside play mode the editor works on the template; during play the runtime copy is used.
	/// </summary>
	public Quests activeQuests {	get { return !Application.isPlaying ? m_template : m_quests; } }

	public void OnEnable()
	{
		Debug.Log("QuestLog loaded");
		m_template.OnEnable();
		// Guids are assigned on the template before the runtime copy is made from it.
		InitGuid();

		m_quests.Copy(m_template);
	}

	public void RegisterLoc()
	{
		if(LocalizationManager.IsInstanced)
		{
			LocalizationManager instance = LocalizationManager.Instance;
			if(instance != null)
				instance.listeners.Add(OnLocEvent);
		}
	}

	/// <summary>
	/// A guid is the entry's position in the template's entry list, so the third entry gets 2, and
	/// reordering entries renumbers them.
	/// </summary>
	public void InitGuid()
	{
		List<QuestEntry> entries = m_template.GetEntries();
		for(int i = 0 ; i < entries.Count ; i++)
			entries[i].guid = i;
	}

	public void OnDisable()
	{
		if(LocalizationManager.IsInstanced)
		{
			LocalizationManager instance = LocalizationManager.Instance;
			if(instance != null)
				instance.listeners.Remove(OnLocEvent);
		}

		Debug.Log("QuestLog unloaded");
	}

	void OnLocEvent(LOC_EVENT evt, params object[] paramsList)
	{
		switch(evt)
		{
		case (LOC_EVENT.LOADING_COMPLETE): // On donne le texte localisé.
			for(int i = 0 ; i < m_quests.childs.Count ; i++)
				m_quests.childs[i].loc.Update();
			break;
		}
	}

	public void OnDestroy()
	{
		Listeners.Remove(OnActionsListOperation);
	}

	public void ResetQuestsWithTemplate()
	{
		// The listeners are captured before the runtime set is replaced and then put back, so
		// subscribers keep receiving events from the new set.
		ReadOnlyCollection<Quests.QuestsListener> listeners = m_quests.listeners; // Sauvegarde les listeners.

		m_quests = new Quests();
		GC.Collect();

		m_quests.Copy(m_template);

		m_quests.listeners = listeners; // Recopie des listeners.
	}

	// Sérialisation.
	public bool Serialize(string filename)		{ return m_quests.Serialize(filename); }
	public bool Deserialize(string filename)	{ return m_quests.Deserialize(filename); }
	public bool Deserialize(Stream stream, WrapFormatter formatter)	{ return m_quests.Deserialize(stream, formatter); }

	// Access.
	// Modify the state not the brain.
	public bool SetState(string id, QuestEntry.STATE state)
	{
		// Returns false when no entry matches or the runtime set is null.
		QuestEntry entry = m_quests != null ? m_quests.GetEntry(id) : null;
		if(entry != null)
		{
			entry.state.cur = (int)state;
			return true;
		}

		return false;
	}
	
	public bool SetState(AC.Action action, QuestEntry.STATE state)
	{
		QuestEntry entry = m_quests != null ? m_quests.GetEntry(action) : null;
		if(entry != null)
		{
			entry.state.cur = (int)state;
			return true;
		}
		
		return false;
	}

	public bool SetState(ActionList actionsList, QuestEntry.STATE state)
	{
		QuestEntry entry = m_quests != null ? m_quests.GetEntry(actionsList) : null;
		if(entry != null)
		{
			// Completing an IRONMAN entry that is not active only moves its brain to
			// IRONMAN_WAIT_END and reports false; the state is left unchanged.
			if(state == QuestEntry.STATE.COMPLETED && entry.brain == QuestEntry.BRAIN.IRONMAN && !entry.active)
			{
				entry.brain = QuestEntry.BRAIN.IRONMAN_WAIT_END;
				return false;
			}
			else
			{
				// The state is written when the entry is DEFAULT, when the new state is not
				// COMPLETED, or when a non-default entry is active; for example, COMPLETED sent to
				// an inactive entry with a non-default brain other than IRONMAN changes nothing
				// and returns false.
				if(state == QuestEntry.STATE.COMPLETED && entry.brain != QuestEntry.BRAIN.DEFAULT && entry.active || entry.brain == QuestEntry.BRAIN.DEFAULT || state != QuestEntry.STATE.COMPLETED)
				{
					entry.state.cur = (int)state;
					return true;
				}
			}
		}

		return false;
	}

	public void OnActionsListOperation(ActionList actionsList, OP operation)
	{
		if(actionsList == null)
			return;

		switch(operation)
		{
		// Only the END of an action list affects quests; START is ignored.
		case OP.START:
			break;
		case OP.END:
			SetState(actionsList, QuestEntry.STATE.COMPLETED);
			break;
		}
	}

	public void Reset()
	{
		// A reset launched from the debug menu keeps the current quest states.
		if(!ABCGameConfigurator.Instance.fromDebugMenu)
			ResetQuestsWithTemplate();
	}

	public void Init()
	{
		Listeners.Add(OnActionsListOperation);
	}

	/// <summary>
	/// Searches the runtime set by localization key and returns -1 when no entry matches.
	/// </summary>
	public int GetGuid(string name)
	{
		List<QuestEntry> entries = quests.GetEntries();
		for(int i = 0; i < entries.Count; i++)
		{
			if(entries[i].loc.key == name)
				return entries[i].guid;
		}

		return -1;
	}

	void DebugUpdate()
	{
	}

	public void Update()
	{
		DebugUpdate();

		Quests quests = activeQuests;
		if(quests != null)
			quests.Update();
	}

	/// <summary>
	/// Entries are matched by id, not by reference; -1 means the entry is not in the list.
	/// </summary>
	public static int GetListIndex(List<QuestEntry> entries, QuestEntry entry)
	{
		for(int i = 0 ; i < entries.Count ; i++)
		{
			if(entries[i].id == entry.id)
				return i;
		}

		return -1;
	}
}
