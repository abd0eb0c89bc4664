/*
 * Singleton registry of up to MAX profiles, one per slot index from 0 to 3, kept both in m_slots
 * (indexed by slot) and in m_list (in registration order). RegisterProfil and UnregisterProfil add
 * and remove entries in both together, and Unload clears both. Load rebuilds the registry from the
 * slot directories on disk, CreateNew adds a profile in a free or chosen slot, and Delete removes
 * one together with its directory and cloud save. The active profile must be registered or null,
 * and each change to it is announced to listeners. Progress reaches the active profile through
 * action-list END events and quest-log changes, which Awake hooks up.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using Galnovo;


[Serializable]
public class Profils : Singleton<Profils>
{
	public enum							MODE
	{
		NORMAL,
		DEBUG,
	}
	
	public enum							EVT
	{
		PROFIL_CHANGED,
		/// <summary>
		/// This alias has the same value as PROFIL_CHANGED, so listeners on either name receive the
		/// same notifications.
		/// </summary>
		ON_SELECTED_DATAS_CHANGED = PROFIL_CHANGED,
		action_currentLoaded
	}

	/// <summary>
	/// Also the slot count; slot MAX-1 (3) is treated as the debug slot by Load and
	/// CreateDebugProfil.
	/// </summary>
	public const int					MAX = 4;
	public const int					MAX_NAME_LEN = 13;

	[NonSerialized]
	Profil								m_activeProfil;
	
	[NonSerialized]
	MODE								m_mode;

	[NonSerialized]
	Listeners<EVT>						m_listeners = new Listeners<EVT>();
	
	[NonSerialized]
	Profil[]							m_slots = new Profil[MAX];

	[NonSerialized]
	List<Profil>						m_list = new List<Profil>();

	// ----------------------------------------------------
	public Profils()
	{
		Unload();
		
		ABCEntryPoint.applicationListeners.Add(OnApplicationEvent);
	}

	public Listeners<EVT>				listeners		{ get { return m_listeners; } }
	public System.Collections.ObjectModel.ReadOnlyCollection<
		Profil>							list			{ get { return m_list.AsReadOnly(); } }
	public bool							debugMode		{ get { return m_mode == MODE.DEBUG; } }
	
	public MODE							mode			{ get { return m_mode; }
														  set { if(m_mode != value)
																{
																	m_mode = value;
																	
																	// Entering DEBUG activates the debug profile in slot
																	// 3, while returning to NORMAL leaves the active
																	// profile as it is.
																	if(debugMode)
																	{
																		activeProfil = CreateDebugProfil();
																	}
																} } }
	
	public Profil						activeProfil	{ get { return m_activeProfil; }
														  // An unregistered profile is ignored without notice,
														  // and setting the same profile again sends no
														  // PROFIL_CHANGED.
														  set { if(m_activeProfil != value &&
																   (value == null || m_list.Contains(value)))
																{
																	m_activeProfil = value;
																	m_listeners.Notify(EVT.PROFIL_CHANGED);
																} } }
	/// <summary>
	/// Instance is read only when IsInstanced reports one; with no instance, current reads null and
	/// writes are ignored.
	/// </summary>
	static public Profil				current			{ get { Profils inst = Singleton<Profils>.IsInstanced ? Singleton<Profils>.Instance : null;
																return inst != null ? inst.activeProfil : null; }
														  set { Profils inst = Singleton<Profils>.IsInstanced ? Singleton<Profils>.Instance : null;
																  if(inst != null)
																  {
																	  inst.activeProfil = value;
																  } } }
	
	// ----------------------------------------------------
	void             OnApplicationEvent  (APPLICATION_EVENT evt, params object[] Params)
	{
		switch(evt)
		{
        case APPLICATION_EVENT.Start:
            // The helper object survives scene loads; it gets EditorSelectDefaultProfil as its
            // callback and is told it will load profiles.
            GameObject obj = new GameObject();
            GameObject.DontDestroyOnLoad(obj);
            SaveHelper save = obj.AddComponent<SaveHelper>();
            save.m_callback += this.EditorSelectDefaultProfil;
            save.m_willLoadProfiles = true;
            break;

		case APPLICATION_EVENT.Quit:
			Unload();
			break;
		}
	}
	
	#region Slot management
	// ----------------------------------------------------
	public bool                         IsValidSlotIndex    (int slot)
	{
		return (slot >= 0 && slot < m_slots.Length);
	}
	
	// ----------------------------------------------------
	public bool                         IsSlotUsed          (int slot)
	{
		return IsValidSlotIndex(slot) && m_slots[slot] != null;
	}
	
	// ----------------------------------------------------
	public static Profil                Get                 (int slot)
	{
		Profils inst = Singleton<Profils>.Instance;
		return inst != null ? inst[slot] : null;
	}

	// ----------------------------------------------------
	public Profil                       this[int slot]      {
		                                                    get { return IsValidSlotIndex(slot) ? m_slots[slot] : null; }
	                                                        }	
	#endregion
	
	#region DB Management
	public bool         DeleteDirectory     (string dir)
	{
		bool success = true;
		if(string.IsNullOrEmpty(dir))
		{
			return false;
		}
		
		if(!Directory.Exists(dir))
		{
			return true;
		}
		
		try
		{
			Directory.Delete(dir, true);
		}
		catch(Exception)
		{
			success = false;
		}

        Profil toDel = null;
        foreach(Profil prof in m_list)
        {
            // The match uses exact string equality with the profile's directory property, so dir
            // must be spelled exactly as that path.
            if (prof.directory == dir)
            {
                toDel = prof;
                break;
            }
        }

        if (toDel != null)
        {
            // Delete also calls the profile's own DeleteDirectory, which finds the directory
            // already gone and succeeds, and it removes the cloud save; the return value still
            // reports only the deletion above.
            Delete(toDel);
        }

		return success;
	}
	
	// ----------------------------------------------------
	int                                 GetFreeSlot         ()
	{
		// Returns the lowest empty index, or -1 when all four are taken.
		for(int i = 0; i < m_slots.Length; ++i)
		{
            if (m_slots[i] == null)
            {
                return i;
            }
		}
		return -1;
	}

	// ----------------------------------------------------
	void								ReleaseSlot			(int slot)
	{
		if(IsValidSlotIndex(slot))
		{
			m_slots[slot] = null;
		}
	}
	
	// ----------------------------------------------------
	public bool							RegisterProfil		(Profil profil)
	{
		if(profil == null)
		{
			Debug.Log("[Save] RegisterProfil Fail1");
			return false;
		}
		if(!IsValidSlotIndex(profil.slot))
		{
			Debug.Log("[Save] RegisterProfil Fail2");
			return false;
		}
		if(m_list.Contains(profil))
		{
			Debug.Log("[Save] RegisterProfil Fail3");
			return false;
		}
		if(IsSlotUsed(profil.slot))
		{
			Debug.Log("[Save] RegisterProfil Fail4");
			return false;
		}


        Debug.Log("[Save] RegisterProfil " + ((profil.datas != null) ? profil.datas.name : "EMPTYYYYY") + " " + ((profil.datas!=null) ? profil.datas.progression : 0f) );
		m_list.Add(profil);
		m_slots[profil.slot] = profil;
		return true;
	}
	
	// ----------------------------------------------------
	public bool							UnregisterProfil	(Profil profil)
	{
		if(profil == null)
		{
			return false;
		}
		if(!IsValidSlotIndex(profil.slot))
		{
			return false;
		}
		if(!m_list.Contains(profil))
		{
			return false;
		}
		// Keeps the rule that a slot holds exactly the listed profile, so a different profile with
		// the same slot is refused.
		if(m_slots[profil.slot] != profil)
		{
			return false;
		}
		m_list.Remove(profil);
		m_slots[profil.slot] = null;
		return true;
	}
	
	// ----------------------------------------------------
	public Profil						CreateNew			(string name, int userSlot)
	{
		if(!Profil.IsNameValid(name))
		{
			return null;
		}
		if(m_list.Count >= MAX)
		{
			return null;
		}
		if(IsSlotUsed(userSlot))
		{
			return null;
		}
		
		// A userSlot of -1 picks the lowest free slot: with 0 and 2 taken, the profile goes to
		// slot 1. An out-of-range userSlot passes IsSlotUsed but fails IsValidSlotIndex, so null
		// is returned. The Profil constructor creates the slot directory before registration.
		int				slot = userSlot != -1 ? userSlot :  GetFreeSlot();
		if(IsValidSlotIndex(slot))
		{
			Profil profil = new Profil(name, slot, false);
			
			if(RegisterProfil(profil))
			{
				return profil;
			}			
		}

		return null;
	}
	
	// ----------------------------------------------------
	public bool							Delete				(Profil profil)
	{
		if(UnregisterProfil(profil))
		{
			// The active profile is cleared first, so listeners get PROFIL_CHANGED before any
			// files are removed.
			if(Singleton<Profils>.Instance.activeProfil == profil)
			{
				activeProfil = null;
			}

			profil.DeleteDirectory();
            GenericCloudSave.Instance.DeleteFromCloud(Profil.GetCloudSaveName(profil.slot));
			return true;
		}
		
		return false;
	}
	
	// ----------------------------------------------------
	public void							Unload				()
	{
		for(int i = 0; i < MAX; ++i)
		{
			m_slots[i] = null;
		}
		m_list.Clear();
		
		m_mode = MODE.NORMAL;
		// Goes through the setter, so listeners hear PROFIL_CHANGED only if a profile was active.
		activeProfil = null;
	}
	
	// ----------------------------------------------------
	public Profil						CreateDebugProfil		()
	{
		// Whatever profile already occupies slot 3 is reused and made a debug profile, so its
		// saves and loads become no-ops from then on.
		Profil profil = this[MAX-1];
		profil = (profil != null ? profil : CreateNew("Debug", MAX-1));
		
		if(profil != null)
		{
			profil.isDebugProfil = true;
		}
		return profil;
	}
	
	// ----------------------------------------------------
	public void							DeleteInvalidProfils	(bool prompt)
	{
		if(prompt)
		{
			return;
		}
		
		// Candidates are collected first because Delete removes entries from m_list, and deleting
		// inside the loop would shift the indices and skip entries.
		List<Profil>		deleteList = new List<Profil>();
		
		for(int i = 0; i < m_list.Count; ++i)
		{
			Profil profil = m_list[i];
			if(profil.datas == null || profil.datas.lastError != ProfilDatas.ERROR.NONE)
			{
				deleteList.Add(profil);
			}
		}
		
		if(deleteList.Count > 0)
		{
			foreach(Profil profil in deleteList)
			{
				Delete(profil);
			}
		}
	}	

    // ----------------------------------------------------
    public void                         DeleteInvalidProfils                                        (bool prompt, List<string> profilsPaths)
    {
        if (prompt)
        {
            return;
        }

        if (profilsPaths.Count > 0)
        {
            foreach (string path in profilsPaths)
            {
                // Load passes profile file paths, so the parent of each, the slot directory, is
                // what gets removed.
                DeleteDirectory(System.IO.Path.GetDirectoryName(path));
            }
        }
    }	
	#endregion
	
	#region Editor mode
	// ----------------------------------------------------
	public void							EditorSelectDefaultProfil()
	{
	}
	#endregion
	
	#region Save data
	// ----------------------------------------------------
	public void SaveActiveProfil(int newObjective = -1)
	{
		if(activeProfil != null)
		{
			// The default of -1 saves without the auto-play objective copy.
			activeProfil.Serialize(newObjective);
		}
	}

	// ----------------------------------------------------
	public void LoadActiveProfil()
	{
		if(activeProfil != null)
		{
			// Null makes Deserialize use the profile's fullPath, and listeners get
			// action_currentLoaded whether or not the file existed.
			activeProfil.Deserialize(null);
			m_listeners.Notify(EVT.action_currentLoaded);
		}
	}
    
    // ----------------------------------------------------
    public void ResetActiveProfil()
    {
        if (activeProfil != null)
        {
			activeProfil.datas.Reset(ProfilDatas.ERROR.NONE);
            QuestLog questLog = Config<QuestLog>.Instance;

            if (questLog != null)
            {
				questLog.ResetQuestsWithTemplate();
            }
        }
    }

	// ----------------------------------------------------
	public void							Save				()
	{
		for(int i = 0; i < m_list.Count; ++i)
		{
			Profil profil = m_list[i];
			// Passing -1 means no objective copies are written.
			profil.Serialize(-1);
		}
	}

	// ----------------------------------------------------
	public void							Load				()
	{
		Unload();
		
		List<string>		invalidProfilsPaths	= new List<string>();
		for(int i = 0; i < MAX; ++i)
		{
			string directory = string.Empty;
			string fullPath = string.Empty;
			if(Profil.GetPath(i, ref directory, ref fullPath))
			{
				if(Directory.Exists(directory))
				{
					// Slot 3 is built as a debug profile, so both Deserialize calls return true
					// without reading, and it is registered with an empty name whenever its
					// directory exists.
					bool debug = (i >= MAX-1);
					Profil	profil = new Profil(string.Empty, i, debug);					
					
					bool success = profil.Deserialize(fullPath);
                    // Deserialize(fullPath) only had SaveManager read the file; the bytes are
                    // parsed here from its m_loadedData stream, which is then closed. The && skips
                    // parsing when the file was missing.
                    Stream memStream = Galnovo.Singleton<SaveManager>.Instance.m_loadedData;
                    success = success && profil.Deserialize(memStream, new WrapFormatter());
                    if(memStream != null) memStream.Close();

					if(success)
					{
						RegisterProfil(profil);
					}
					else
					{
						// Failed slots are collected, and their directories are deleted after the
						// loop.
						invalidProfilsPaths.Add(fullPath);
					}
				}
			}
		}
		
		DeleteInvalidProfils(false, invalidProfilsPaths);
	}

    // ----------------------------------------------------
    public void DeleteProfils()
    {
        // Each Delete on a registered profile removes it from m_list, so the loop drains the list.
        // This depends on the register invariant making UnregisterProfil succeed.
        while (m_list.Count > 0)
        {
            Delete(m_list[0]);
        }
    }

    // ----------------------------------------------------
    public void OnActionsListOperation(AC.ActionList actionsList, AC.OP operation)
    {
        if (actionsList == null)
        {
            return;    
        }

        if(activeProfil == null)
        {
            return;    
        }
        
        switch(operation)
        {
            case AC.OP.START:
                break;
            
            case AC.OP.END:
                // Only END is handled: quotas are updated from the finished list, and progression
                // is copied from the quest log.
                activeProfil.datas.UpdateActionsQuotas(actionsList);
                activeProfil.datas.progression = Config<QuestLog>.Instance.quests.progression;
                break;   
        }
    }
    
    // ----------------------------------------------------
    public void OnQuestLogChanged(List<QuestEntry> entries)
    {
        Profil profil = current;

        if (profil != null)
        {
            foreach (QuestEntry entry in entries)
            {
                // Only objective entries that are both active and visible are queued, by their
                // localisation key.
                if (entry.isObjective && entry.active && entry.visible)
                {
                    profil.datas.ObjectivesToNotify.Add(entry.loc.key);
                }
            }
        }
    }

	// ----------------------------------------------------
	public override void	Awake				()
	{
		base.Awake();

		AC.Listeners.Add(OnActionsListOperation);

        QuestLog questLog = Config<QuestLog>.Instance;
        if (questLog != null)
        {
            questLog.quests.AddListener(OnQuestLogChanged);
        }
	}
	#endregion
}
