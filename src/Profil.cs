/*
 * Holds one save slot's profile: its paths under the persistent data folder, creation date,
 * accumulated playtime, a flag and a ProfilDatas payload, all written or read as a fixed-order
 * record through WrapFormatter. Saving first adds the seconds elapsed since m_lastSavedPlayTime to
 * the playtime, then serializes into memory and hands the buffer to SaveManager. Loading is split
 * in two: Deserialize(string) only checks that the file exists and asks SaveManager to read it,
 * and Profils.Load then passes SaveManager.m_loadedData to Deserialize(Stream, WrapFormatter). A
 * debug profile turns every serialize and deserialize call into a successful no-op.
 */
using System;
using System.IO;
using UnityEngine;

using Galnovo;
using AC;


[Serializable]
public class Profil
{
	public const string DEF_NAME_RADIX	= "Profil";
	public const string SAVE_FILENAME   = "game.sav";
	public const string QUEST_FILENAME   = "questlog.sav";

	/// <summary>
	/// Written as the first field of each record Serialize produces, and Deserialize uses the value
	/// read back to decide which optional fields follow.
	/// </summary>
	public const int SAVE_VERSION	    = 11;
	public const int SLOT_FIRST = 0, SLOT_SECOND = 1, SLOT_THIRD = 2;

	[SerializeField]
	int			m_version = SAVE_VERSION;

	[SerializeField]
	int			m_slot = -1;

	[SerializeField]
	string		m_directory;

	[SerializeField]
	string		m_fullPath;

	[SerializeField]
	DateTime	m_creationDate = new DateTime();

	[NonSerialized]
	bool		m_debug;
	
	[NonSerialized]
	ProfilDatas	m_datas = new ProfilDatas();

	[SerializeField]
	int			m_PlayTime;
	
	[SerializeField]
	public bool		m_ShareEndDisplayed;

	/// <summary>
	/// Baseline for playtime, reset at construction, after loading and at each file save, so
	/// m_PlayTime grows only by the time since the latest of these.
	/// </summary>
	DateTime		m_lastSavedPlayTime;

	// ----------------------------------------------------
	public Profil(string name, int slot, bool debug)
	{
		m_slot = slot;
		m_directory = string.Empty;
		m_fullPath = string.Empty;
		m_creationDate = System.DateTime.Now;
		m_datas.name = name;
		m_debug = debug;
		m_lastSavedPlayTime = System.DateTime.Now;
		// A negative slot makes GetPath return false, which leaves both paths empty and creates no
		// directory.
		if(GetPath(m_slot, ref m_directory, ref m_fullPath))
		{
			CreateDirectory(directory);
		}
	}
	
	public int					slot					{ get { return m_slot; } }
	/// <summary>
	/// With securedSave the stored path (read back from the file) is used; otherwise it is rebuilt
	/// each time from the slot and the current persistentDataPath.
	/// </summary>
	public string				directory				{ get { if(Config<GameConfiguration>.Instance.securedSave)
																{
																	return m_directory; 
																}
																else
																{
																	return GetFullSaveDirectory(slot);	
																} } }

	public static string		GetFullSaveDirectory	(int slot)
	{
		return new Utils.Path(Application.persistentDataPath, "Profils", slot.ToString());
	}

	public static string		GetShortSaveDirectory	(int slot)
	{
		return new Utils.Path("Profils", slot.ToString());
	}
	
	public string				fullPath				{ get { if(Config<GameConfiguration>.Instance.securedSave)
                                                            {
                                                                return m_fullPath;
                                                            }
                                                            else
                                                            {
                                                                return GetFullPath(slot);   
                                                            } } }

	public static string		GetProfileFileName		(int slot)
	{
		// Slot 2 gives "Profil2.bin".
		return DEF_NAME_RADIX + slot +  ".bin";
	}
	
	public static string		GetSaveFilePath			(int slot)
	{
		string folder = GetFullSaveDirectory(slot);
		return new Utils.Path(folder, SAVE_FILENAME);
	}
	
    public static string		GetQuestLogFilePath     (int slot)
    {
        string folder = GetFullSaveDirectory(slot);
        return new Utils.Path(folder, QUEST_FILENAME);
    }

	public static string		GetFullPath				(int slot)
	{
		return new Utils.Path(GetFullSaveDirectory(slot), GetProfileFileName(slot));
	}

    public static string		GetCloudSaveName		(int slot)
    {
        // Slot 1 gives "Save1", the name under which Profils.Delete removes the cloud copy.
        return "Save" + slot;
    }

	public int					playtime				{ get { return m_PlayTime; } }
    public DateTime				creationDate			{ get { return m_creationDate; } }
	public ProfilDatas			datas					{ get { return m_datas; } }
	public bool					isDebugProfil			{ get { return m_debug; } set { m_debug = value; } }
	
	public static bool			GetPath					(int slot, ref string directory, ref string fullPath)
	{
		if(slot < 0)
		{
			directory = string.Empty;
			fullPath = string.Empty;
			return false;
		}
		
		directory = GetFullSaveDirectory(slot);
		fullPath = new Utils.Path(directory, GetProfileFileName(slot));
		return true;
	}
	
	public static bool		IsNameValid	(string name)
	{
		// We don't want any restrictions on save names
		if (string.IsNullOrEmpty(name))
			return false;
		
		return true;
	}
	
	// ----------------------------------------------------
	public bool		CreateDirectory	(string directoryPath)
	{
		bool success = true;
		// An empty path fails, an existing directory counts as success, and any exception during
		// creation becomes false.
		if(string.IsNullOrEmpty(directoryPath))
		{
			return false;
		}
		
		if(Directory.Exists(directoryPath))
		{
			return true;
		}
		
		try
		{
			Directory.CreateDirectory(directoryPath);
		}
		catch
		{
			success = false;
		}
		
		return success;
	}

	// ----------------------------------------------------
	public bool		DeleteDirectory	()
	{
		bool		success = true;
		if(string.IsNullOrEmpty(directory))
		{
			return false;
		}
		
		// A missing directory counts as already deleted; otherwise the whole tree is removed
		// recursively.
		if(!Directory.Exists(directory))
		{
			return true;
		}
		
		try
		{
			Directory.Delete(directory, true);
		}
		catch(Exception)
		{
			success = false;
		}
		
		return success;
	}



	// ----------------------------------------------------
	public bool 		Serialize			(Stream stream, WrapFormatter formatter)
	{
		if(isDebugProfil)
		{
			return true;
		}
		if(stream == null)
		{			
			return false;
		}
		if(formatter == null)
		{
			return false;	
		}

		try
		{
			// This order must match Deserialize field for field. The constant is written rather
			// than m_version, so re-saving a profile read from an older record stores it in the
			// current layout.
			formatter.Serialize<int>(stream, SAVE_VERSION);
			formatter.Serialize<int>(stream, m_slot);
			formatter.Serialize<string>(stream, m_directory);
			formatter.Serialize<string>(stream, m_fullPath);
			formatter.Serialize<DateTime>(stream, m_creationDate);
			formatter.Serialize<int>(stream, m_PlayTime);
			formatter.Serialize<bool>(stream,m_ShareEndDisplayed);
			m_datas.Serialize(stream, formatter);
	
		}
		catch(Exception x)
		{
			Console.WriteLine(x.Message);
			return false;
		}
		
		return true;
	}	
	
	// ----------------------------------------------------
	public bool 		Deserialize			(Stream stream, WrapFormatter formatter)
	{
		if(isDebugProfil)
		{
			return true;
		}
		if(stream == null)
		{
			return false;
		}
		if(formatter == null)
		{
			return false;	
		}
		
		try
		{
			m_version = formatter.Deserialize<int>(stream);
			// A first integer below 10 is taken as the slot itself, and no separate slot or
			// playtime follows: a leading 2 gives slot 2 with m_version 2. From 10 on, the slot
			// and playtime are read, and the share-end flag is read only once the version reaches
			// 11.
			if(m_version < 10)
			{
				m_slot = m_version;
			}
			else
			{
				m_slot = formatter.Deserialize<int>(stream);
			}
			m_directory = formatter.Deserialize<string>(stream);
			m_fullPath = formatter.Deserialize<string>(stream);
			m_creationDate = formatter.Deserialize<DateTime>(stream);
			if(m_version >= 10)
			{
				m_PlayTime  = formatter.Deserialize<int>(stream);
			}
			if(m_version >= SAVE_VERSION)
			{
				m_ShareEndDisplayed = formatter.Deserialize<bool>(stream);
			}
			// Playtime counts from the moment of loading, so time spent before the load is not
			// added at the next save.
			ResetLastSaveTime();
			
			if(!m_datas.Deserialize(stream, formatter))
			{
				return false;
			}
		}
		catch(Exception x)
		{
			Console.WriteLine(x.Message);
			return false;
		}
		
		return true;
	}
	
	// ----------------------------------------------------
	public bool			Serialize			(int newObjective)
	{
		if(isDebugProfil)
		{
			return true;
		}
		if(string.IsNullOrEmpty(fullPath))
		{
			return false;	
		}
		
	    Debug.Log("Update PlayTime : " + m_lastSavedPlayTime + " " + System.DateTime.Now + " " + m_PlayTime + " " + (int) ((System.DateTime.Now - m_lastSavedPlayTime).TotalSeconds ));
		// Whole seconds are added and fractions dropped: a playtime of 100 with 90.7 s since the
		// last save becomes 190. Debug profiles return earlier, so their playtime never grows.
		m_PlayTime += (int) ((System.DateTime.Now - m_lastSavedPlayTime).TotalSeconds );
		m_lastSavedPlayTime = System.DateTime.Now;

		// Serialize to buffer
		MemoryStream mem = new MemoryStream();
		// The returned value reflects this in-memory serialization; the disk write below reports
		// nothing back here.
		bool success = Serialize(mem, new WrapFormatter());
		
		// Write buffer to disk
		Galnovo.Singleton<SaveManager>.Instance.WriteToDisk(mem, fullPath, FileMode.Create);
		
		// In auto-play mode a copy also goes to a subfolder named after the objective: slot 0 with
		// objective 5 writes directory/5/Profil0.bin. Passing -1 skips this.
		if(Config<GameConfiguration>.Instance.autoPlayMode && newObjective != -1)
		{
			// Save progression into a new file
			Utils.Path newDirectory = new Utils.Path(directory, "" + newObjective);
			CreateDirectory(newDirectory);
				
			Utils.Path savePath = new Utils.Path(newDirectory, DEF_NAME_RADIX + slot + ".bin");
				                            
			Stream stream = System.IO.File.Open(savePath, FileMode.Create);
			Serialize(stream, new WrapFormatter());
			stream.Close();
		}
		
		return success;
	}

	// ----------------------------------------------------
	public bool			Deserialize			(string filename)
	{
		if(isDebugProfil)
		{
			return true;
		}
		
		// A null or empty filename falls back to the profile's own fullPath.
		string finalFilename = string.IsNullOrEmpty(filename) ? fullPath : filename;

		if(string.IsNullOrEmpty(finalFilename))
		{
			return false;	
		}
		
		if(!File.Exists(finalFilename))
		{
			return false;	
		}

		// True only means the file exists and the read was requested; the record is parsed later
		// from SaveManager.m_loadedData.
		Galnovo.Singleton<SaveManager>.Instance.ReadFromDisk(finalFilename, FileMode.Open);
		return true;
	}

	// ----------------------------------------------------
	public void			ResetLastSaveTime	()
	{
		m_lastSavedPlayTime = System.DateTime.Now;
	}
}
