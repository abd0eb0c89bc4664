/*
 * Coordinates saving and loading around the AC save system for the active profile's slot. SaveData
 * takes the serialized game string and saves the profile, the AC save file and the quest log. In
 * auto-play mode it also writes per-objective copies, and it then starts a cloud backup. Loading
 * goes through LoadGame and LoadQuestLog, or through a SaveHelper component created per request
 * for profile and cloud loads. The newObjective value set by the quest log listener is shared by
 * SaveQuestLog, SaveData and SaveProfile, and the isSaving and isLoading flags mark operations in
 * progress.
 */
using UnityEngine;
using System.IO;
using System;
using MenuMode;
using System.Collections.Generic;


/*
 * Class used to save the game.
 * 
 * Previous way: saving in a file, now the actualy game save system is used : AC Save System Pro
 * 
 * The game calls SaveData to save the game, and then get back the data in SaveData where you should
 * save the data (which is in AC System)
 * 
 * 
 */
 
public class SaveManager : Galnovo.Singleton<SaveManager> 
{
	//data for loading from file
    public MemoryStream		m_loadedData;
	
	// is there an error reading the file
	public bool 			m_isSaveError;
	
	/// <summary>
	/// Set by HasSave to whether both the save file and the quest log file exist for the active
	/// slot.
	/// </summary>
	public bool 			m_exists;
	
	
	/// <summary>
	/// Filled in Awake and lazily by the saveSystem getter; stays null until an AC.SaveSystem is
	/// found in the scene.
	/// </summary>
	private AC.SaveSystem 	acSaveSystem;
	
	private ABCGameConfigurator mGameConfig;
	
	/// <summary>
	/// Gate for AutoSave: false after construction or LoadGame, so the first AutoSave call only
	/// arms it and later calls actually save.
	/// </summary>
	bool 					bAutoSaveEnabled;

	
	/// <summary>
	/// One-based position of the latest objective among its parent's children, or -1 when none is
	/// pending; SaveData resets it to -1 after writing the per-objective game copy.
	/// </summary>
	private int newObjective = -1;
	
	public SaveManager()
	{
		
		acSaveSystem= null;
		
		mGameConfig = Galnovo.Singleton<ABCGameConfigurator>.Instance;
		
		isSaving = false;
		
		isWritingOrReading = false;
		
		isLoading = false;
		
		obfuscate = false;

        bAutoSaveEnabled = false;
		
		// Installs AndroidGPGCloudSave as the shared GenericCloudSave.Instance that BackupOnCloud,
		// LoadFromCloud, RequestInfoFromCloud and IsNewerOnCloud all go through.
		GenericCloudSave.Instance = new AndroidGPGCloudSave();
        
    }
	
	
	//---- PROPERTIES
	
	public bool isSaving	{ get; internal set; }
	
	public bool isWritingOrReading { get; internal set; }
	
	public bool isLoading 	{ get; internal set; }
	
	public bool obfuscate  	{ get; set; }
	
	/// <summary>
	/// Always false, so SaveQuestLog and LoadQuestLog always take their local file branches.
	/// </summary>
	public bool useCloud {
		
		get {
			return	false;
		}
	}
	
	public AC.SaveSystem saveSystem
	{
		// Searches the scene only while nothing is cached, so a missing system is looked up again
		// on every access until one appears.
		get {
			// search this for it if not given
			if(acSaveSystem == null)
			{
				acSaveSystem = FindObjectOfType<AC.SaveSystem>();	
			}
			
			return acSaveSystem;
		}
	}
	
	
	public override void Awake()
    {
		base.Awake();
		
		acSaveSystem = saveSystem;
		

		// Tracks quest log changes to update newObjective; OnDestroy removes the same listener so
		// the quest log does not keep calling a destroyed manager.
		Config<QuestLog>.Instance.activeQuests.AddListener(OnObjectivesUpdated);
    }
	
	public override void OnDestroy()
	{
		Config<QuestLog>.Instance.activeQuests.RemoveListener(OnObjectivesUpdated);
		
		base.OnDestroy();
	}
	
	private void OnObjectivesUpdated(List<QuestEntry> entries)
	{
		int i = 0, c = entries.Count;
		
		for(; i < c; ++i)
		{
			QuestEntry entry = entries[i];
			
			if(entry.isObjective == true)
			{
				// Only the first objective entry counts: its index among the parent's children
				// plus one, so the third child gives 3, and an entry without a parent gives -1.
				int id = (entry != null && entry.parent != null) ? entry.parent.childs.IndexOf(entry) + 1 : -1;
				
				newObjective = id;

				return;
			}
		}
	}
	
	//------------------ RELATIVE UTILITIES FUNCTIONS TO CURRENT SAVE ---------------//

	public bool SaveQuestLog()
	{
		if(useCloud == true)
		{
			return true;
		}
		else if(saveSystem != null)
		{
			QuestLog questLog = Config<QuestLog>.Instance;
			
			if(questLog != null)
			{
				string path = "";
				// In auto-play mode on a non-debug profile with a pending objective, also writes a
				// snapshot to <profile directory>/<objective>/questlog.sav; that copy's result is
				// ignored and only the main write decides the return value.
				if( Config<GameConfiguration>.Instance.autoPlayMode && newObjective != -1 && !Profils.Instance.activeProfil.isDebugProfil)
				{
					path = Profils.Instance.activeProfil.directory;	
					path +="/"+newObjective.ToString()+"/questlog.sav";
					questLog.Serialize(path);
				}
				return questLog.Serialize(Profil.GetQuestLogFilePath(Profils.Instance.activeProfil.slot));
			}
		}
		
		return false;
	}
	
	public bool LoadQuestLog()
	{
		if(useCloud == true)
		{
			return true;
		}
		else if(saveSystem != null)
		{
			QuestLog questLog = Config<QuestLog>.Instance;;
			
			if(questLog != null)
			{
				string path = Profil.GetQuestLogFilePath(Profils.Instance.activeProfil.slot);

				m_loadedData = null;
				// m_loadedData was cleared just before, so the second pass runs only if this call
				// filled it again.
				bool result = questLog.Deserialize(path);
				if (result && m_loadedData != null)
				{
					WrapFormatter formatter = new WrapFormatter();
					// Reads the quest log and then BrainMgr state in sequence from one stream and
					// formatter; if the quest log part fails, && skips BrainMgr and the result is
					// false.
					result = questLog.Deserialize(m_loadedData, formatter) && Galnovo.Singleton<BrainMgr>.Instance.Deserialize(m_loadedData, formatter);
					m_loadedData.Close();
				}
				return result;
			}
		}
		return false;
	}
	
	public void SaveGame(ABC_InGame_GameMode.SaveCallback callback)
	{
		// When the current game mode is not ABC_InGame_GameMode nothing is saved and the callback
		// is never invoked.
		ABC_InGame_GameMode game = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_InGame_GameMode;
					
		if(game != null)
		{
			game.Save(callback);
		}
	}
	
	public void SaveGame()
	{
		ABC_InGame_GameMode game = Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode as ABC_InGame_GameMode;
					
		if(game != null)
		{
			game.Save();
		}
	}
	
	public void LoadGame()
	{
        if (Profils.Instance == null || Profils.Instance.activeProfil == null)
        {
            return;
        }
		// Disarms autosave so the first AutoSave after loading does not write a save right away.
		bAutoSaveEnabled = false;
		
	    saveSystem.LoadSaveGame(-1, Profil.GetSaveFilePath(Profils.Instance.activeProfil.slot));
	}
	
	public string CleanFileName(string name)
	{
		// Strips slashes, then dots: "../a.b" becomes "..a.b" and then "ab".
		name =  name.Replace("/", string.Empty);
		name =  name.Replace(".", string.Empty);
		return name;
	}
			
	public bool HasSave(out bool isCorrupt, string path = "")
	{
		// isCorrupt is always reported false; the result is true only when both the AC save file
		// and the quest log exist for the active slot.
		isCorrupt = false;
		
		m_exists = File.Exists(Profil.GetSaveFilePath(Profils.Instance.activeProfil.slot)) && File.Exists(Profil.GetQuestLogFilePath(Profils.Instance.activeProfil.slot));
		
		return m_exists;
	}
	
	public void AutoSave()
	{
		System.Type type = GameModeForLevel.Instance.GetGameModeForScene(mGameConfig.CurrentScene);
		
		if(type != typeof(ABC_InGame_GameMode))
			return;

		
		if(!bAutoSaveEnabled)
			bAutoSaveEnabled = true;
		else
			SaveGame();
	}
				
	public void SaveData(string data)
	{	
		// isSaving stays true across the synchronous writes below and is cleared both on the early
		// return and at the end.
		isSaving = true;		
		
		if(obfuscate)
		{
			data = Obfuscator.StringObfuscate(data);
		}
		
		
		if( saveSystem == null )
		{			
			Debug.LogError("AC Save System is missing, cannot save game");
			
			isSaving = false;
			
			return;
		}else{
			// The profile gets newObjective before it is reset below, and SaveQuestLog also runs
			// before that reset, so both use the same objective number.
			Profils.Instance.SaveActiveProfil(newObjective);
			AC.Serializer.CreateSaveFile(Profil.GetSaveFilePath(Profils.Instance.activeProfil.slot), data);
			SaveQuestLog();
			if( Config<GameConfiguration>.Instance.autoPlayMode && newObjective != -1 && !Profils.Instance.activeProfil.isDebugProfil)
			{
				string path = Profils.Instance.activeProfil.directory;	
				// The game copy sits next to the quest log snapshot; newObjective is reset before
				// writing so the next save does not repeat it.
				path +="/"+newObjective.ToString()+"/game.sav";
				newObjective = -1;
				AC.Serializer.CreateSaveFile(path, data);
			}
		}
		
		BackupOnCloud(Profils.Instance.activeProfil.slot);
		
	    isSaving = false;
	}
	
	public void BackupOnCloud (int slot)
	{	
		if(!GenericCloudSave.Instance.IsCloudEnabled())
		{
			return;
		}
		
		// The upload result arrives asynchronously through this callback and is only logged.
		GenericCloudSave.Instance.SaveGame(new SaveDataBundle(slot),Profil.GetCloudSaveName(slot),(bool result)=>{
			Debug.Log("[Cloud] Profil backup result : "+result);
		});
	}
		
	public void SaveProfile ()
	{
		Profils.Instance.SaveActiveProfil(newObjective);
	}
	
	public void SaveProgress(string data)
	{
		// Writes only the AC save file: no profile, quest log, cloud backup or isSaving change.
		if( saveSystem == null )
		{			
			Debug.LogError("AC Save System is missing, cannot save game");
		}else {
			
			AC.Serializer.CreateSaveFile(Profil.GetSaveFilePath(Profils.Instance.activeProfil.slot), data);
		}
	}
	
    public void ReadFromDisk(string filename , System.IO.FileMode mode) 
	{
		Debug.Log("Readfile "+filename);
		
        m_isSaveError = false;
        m_loadedData = new MemoryStream();
        isLoading = true;
		isWritingOrReading = true;
        
		
		
		FileStream theStream = File.Open(filename, FileMode.Open);
		
		// Sizes the memory stream to the file and reads straight into its internal buffer; the
		// position stays at 0, so later deserialization reads from the start.
		m_loadedData.SetLength(theStream.Length);
		theStream.Read(m_loadedData.GetBuffer(), 0, (int)theStream.Length);

		
		if (theStream != null)
        {
            theStream.Close();
        }
		
        isLoading = false;
		isWritingOrReading = false;
        
    }
	
	
	private static string GetString(byte[] bytes)
	{
		// Reinterprets the bytes as two-byte chars, then replaces each NUL char with '#' so
		// embedded zeros stay visible in the string.
		char[] chars = new char[bytes.Length / sizeof(char)];
		Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
		
		for(int i = 0;i < chars.Length; ++i)
		{
			if(chars[i] == 0)
			{
				chars[i] = '#';
			}
		}
		return new string(chars);
	}

	public void WriteToDisk(MemoryStream stream,string filename , System.IO.FileMode mode)
	{
        m_isSaveError = false;
        isSaving = true;
		isWritingOrReading = true;
		
		// FileMode.Create truncates an existing file; WriteTo copies the stream's whole contents
		// regardless of its position, and closing it leaves the caller's stream unusable.
		FileStream theStream = File.Open(filename, FileMode.Create);

		stream.WriteTo(theStream);
		stream.Close();
		theStream.Close();
		
		isSaving = false;
		isWritingOrReading = false;		
	}
	
	
	public void LoadFromCloud(int slot)
	{
		// isLoading stays true until the cloud callback runs; a null bundle restores nothing but
		// still clears the flag.
		Galnovo.Singleton<SaveManager>.Instance.isLoading = true;
		
		string name = Profil.GetCloudSaveName(slot);
		
		GenericCloudSave.Instance.LoadSavedGame(name,Social.localUser, (SaveDataBundle bundle)=>{
			
			if(bundle != null)
			{
				bundle.RestoreData();
			}
			
			Galnovo.Singleton<SaveManager>.Instance.isLoading = false;
		});	
	}
	
	public void RequestInfoFromCloud()
	{
		Galnovo.Singleton<SaveManager>.Instance.isLoading = true;
		
		GenericCloudSave.Instance.OnDataFetched += OnCloudFetch;
		
		GenericCloudSave.Instance.FetchInfoFromCloud();
	}
	
	private void OnCloudFetch()
	{
		Galnovo.Singleton<SaveManager>.Instance.isLoading = false;
		
		// The handler removes itself, so each subscription made by RequestInfoFromCloud is
		// answered once.
		GenericCloudSave.Instance.OnDataFetched -= OnCloudFetch;
	}
	
	public bool IsNewerOnCloud(int slot)
	{
		Debug.Log("[Cloud] IsNewerOnCloud "+slot);
		string name = Profil.GetCloudSaveName(slot);
		
		DateTime saveTime;
		
		if(GenericCloudSave.Instance.GetModificationDate(name,out saveTime))
		{
			// Moving the cloud time back two minutes gives a tolerance: a cloud save at 10:05
			// counts as 10:03, so a local file written at 10:04 is not treated as older.
			saveTime = saveTime.AddMinutes(-2);
			
			Debug.Log("[Cloud] cloud modif date "+saveTime);
			
			
			// Cloud data counts as newer if its adjusted time is later than any one of the profile
			// file, the quest log or the AC save file; the last two are checked only when they
			// exist.
			DateTime profilDate = File.GetLastWriteTimeUtc(Profil.GetFullPath(slot));
			
			Debug.Log("[Cloud] Profil date "+profilDate);
			
			if(saveTime > profilDate)
			{
				return true;
			}
			
			if(File.Exists(Profil.GetQuestLogFilePath(slot)))
			{
				profilDate = File.GetLastWriteTimeUtc(Profil.GetQuestLogFilePath(slot));
				
				Debug.Log("[Cloud] QuestLog date "+profilDate);
				
				if(saveTime > profilDate)
				{
					return true;
				}					
			}
			
			if(File.Exists(Profil.GetSaveFilePath(slot)))
			{
				profilDate = File.GetLastWriteTimeUtc(Profil.GetSaveFilePath(slot));
				
				Debug.Log("[Cloud] AC Save date "+profilDate);
				
				if(saveTime > profilDate)
				{
					return true;
				}					
			}
		}
		else
		{
			Debug.Log("[Cloud] No date from cloud");
		}
		
		return false;
		
	}
	
	public void DeleteSave(string filepath)
	{
	
	}
	
	
	public void LoadData(SaveHelper.SaveLoadCallback loadErrorCallback,
	                     SaveHelper.SaveLoadCallback loadedCallback = null)
	{
		isLoading = true;
		
		if( saveSystem == null )
		{			
			Debug.LogError("AC Save System is missing, can not load game");
			isLoading = false;
		}else {
			// Each request gets its own helper GameObject that survives scene changes, so its
			// SaveHelper can finish and fire its callbacks after a scene switch.
			GameObject gameObjectHelper = new GameObject();

           	DontDestroyOnLoad(gameObjectHelper);

            SaveHelper gameObjectHelperScript = gameObjectHelper.AddComponent<SaveHelper>();
			

          	// Without a caller callback, a successful load returns to the main menu.
          	gameObjectHelperScript.m_callback += (loadedCallback != null)? loadedCallback : LoadMainMenu;
			gameObjectHelperScript.m_errorCallback += loadErrorCallback;
			
			gameObjectHelperScript.LoadActiveProfile();
			
		}
	}
		
	
	public void UpdateDataFromCloud(SaveHelper.SaveLoadCallback loadErrorCallback, SaveHelper.SaveLoadCallback loadedCallback = null)
	{
	
		if( saveSystem == null )
		{			
			Debug.LogError("AC Save System is missing, can not load game");
			isLoading = false;
		}else {
			GameObject gameObjectHelper = new GameObject();

           	DontDestroyOnLoad(gameObjectHelper);

            SaveHelper gameObjectHelperScript = gameObjectHelper.AddComponent<SaveHelper>();
				

          	// Unlike LoadData there is no default here, so a null loadedCallback adds no success
          	// handler.
          	gameObjectHelperScript.m_callback += loadedCallback;
			gameObjectHelperScript.m_errorCallback += loadErrorCallback;
			
			gameObjectHelperScript.GetInfoFromCloud();
			
		}
	}
	
	public void RestoreFromCloud(int slot,SaveHelper.SaveLoadCallback loadErrorCallback, SaveHelper.SaveLoadCallback loadedCallback = null)
	{
	
		if( saveSystem == null )
		{			
			Debug.LogError("AC Save System is missing, can not load game");
			isLoading = false;
		}else {
			GameObject gameObjectHelper = new GameObject();

           	DontDestroyOnLoad(gameObjectHelper);

            SaveHelper gameObjectHelperScript = gameObjectHelper.AddComponent<SaveHelper>();
				

          	gameObjectHelperScript.m_callback += loadedCallback;
			gameObjectHelperScript.m_errorCallback += loadErrorCallback;
			
			gameObjectHelperScript.RestoreFromCloud(slot);
			
		}
	}
	
	public void CheckAndRestoreFromCloud(SaveHelper.SaveLoadCallback loadErrorCallback, SaveHelper.SaveLoadCallback loadedCallback = null)
	{
	
		if( saveSystem == null )
		{			
			Debug.LogError("AC Save System is missing, can not load game");
			isLoading = false;
		}else {
			GameObject gameObjectHelper = new GameObject();

           	DontDestroyOnLoad(gameObjectHelper);

            SaveHelper gameObjectHelperScript = gameObjectHelper.AddComponent<SaveHelper>();
				

          	gameObjectHelperScript.m_callback += loadedCallback;
			gameObjectHelperScript.m_errorCallback += loadErrorCallback;
			
			gameObjectHelperScript.CheckAndRestoreFromCloud();
			
		}
	}
	
	public void LoadMainMenu()
	{
		Menus.SwitchTo(MenuMode.MENU.MAIN);
	}
	
	
	private void OnCloudResponse(byte[] data)
	{		
		char[] chars = new char[data.Length / sizeof(char)];
		Buffer.BlockCopy(data, 0, chars, 0, data.Length);
		
		isLoading = false;
	}
	
	private void OnCloudSaveResponse(bool success)
	{
		isSaving = false;
	}
	
	
	/// <summary>
    /// Clears all the saved status of the saveable Unity components, as well as any previously saved data stored with Serializer.
    /// </summary>
    public void ClearSave ()
	{
		// clear the AC Runtime Variables
		AC.RuntimeVariables runtimeVariables = AC.RuntimeVariables.Get();
		if (runtimeVariables != null)
		{
			runtimeVariables.Init();
		}
		
		// clear the AC inventory
        AC.RuntimeInventory runtimeInventory = AC.RuntimeInventory.instance;
        if (runtimeInventory)
			runtimeInventory.Init ();
		
		// After the AC runtime state, clears AC saved and per-level data, then resets the help
		// system, the quest log and BrainMgr state.
		Galnovo.Singleton<SaveManager>.Instance.ClearACSavedData();
		Galnovo.Singleton<AutomaticHelp>.Instance.Init();
		
		Config<QuestLog>.Instance.Reset();
	
		Galnovo.Singleton<BrainMgr>.Instance.Reset();
	}
	
	
	public void ClearACSavedData ()
	{
		if(acSaveSystem)
		{
			acSaveSystem.ClearAllData();
		}
		
		AC.LevelStorage lvlStorage = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<AC.LevelStorage>();
		
		if(lvlStorage)
		{
			lvlStorage.ClearAllLevelData();
		}
	}
	
	public void Start()
	{

	}
}
