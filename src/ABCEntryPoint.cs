/*
 * Game-specific entry point that sets up the session and reacts to level changes. Start registers
 * profile and scene listeners, tags persistent objects, bumps and saves the launch counter, and
 * starts the social, analytics, Facebook, save and notification services. InitGameConfigurator
 * applies language and voice lists from an external ini before the configurator initialises. On
 * each level change it reloads localization, notifies scene listeners, sets character hats,
 * refreshes notifications and, in auto-play mode, writes a resource dump per scene and quest
 * progress. Update keeps the auto-play time scale, ticks QA, the quest log and notifications, and
 * shows a ReplayKit preview once a static flag has been raised.
 */
using System.IO;
using AC;
using Galnovo;
using System;
using Ini;
using System.Linq;
using UnityEngine;
using Char = AC.Char;
using System.Collections.Generic;
using UnityEngine.iOS;

public class ABCEntryPoint : EntryPoint
{
	/// <summary>
	/// Static, so listeners outlive this component; Start notifies them with Start and
	/// OnApplicationQuit notifies them with Quit, each with a null argument.
	/// </summary>
	public static Listeners<APPLICATION_EVENT> applicationListeners = new Listeners<APPLICATION_EVENT>();

	/// <summary>
	/// Static list reached only through AddSceneEventListener and RemoveSceneEventListener;
	/// OnLevelChanged passes the new level name to every listener.
	/// </summary>
	private static Listeners<SCENE_EVENT> m_sceneEventslisteners = new Listeners<SCENE_EVENT>();

	public static SocialManager s_social = new SocialManager();

	private Char[] characters;
	private bool m_bLaunchedByCtrlT = false;
	/// <summary>
	/// Static request flag raised by DisplayReplayKitVideo and cleared by Update once the preview
	/// is shown, or by ResetDisplayReplayKitVideo.
	/// </summary>
	private static bool m_NeedDisplayReplayVideo = false;

    private static GoogleAnalyticsV4 googleAnalytics = null;
    public static GoogleAnalyticsV4 GoogleAnalytics
    {
        get
        {
            // Loaded on first access; if the resource load returns null, the field stays null and
            // the next access tries again.
            if (googleAnalytics == null)
            {
                string resourceName = "GAv3_Premium";
                googleAnalytics = LoadFreezeChecker.ResourcesLoad<GoogleAnalyticsV4>(resourceName);
            }
            return googleAnalytics;
        }
    }

	public static void AddSceneEventListener(Listeners<SCENE_EVENT>.Listener listener)
	{
		m_sceneEventslisteners.Add(listener);
	}
	
	public static void RemoveSceneEventListener(Listeners<SCENE_EVENT>.Listener listener)
	{
		m_sceneEventslisteners.Remove(listener);
	}
	
	
	public bool LaunchedByCtrlT 
	{
		get {return m_bLaunchedByCtrlT;}
	}

	/// <summary>
	/// Registered on the profile singleton in Start; the save is cleared only when the current
	/// profile has been loaded, and every other event is ignored.
	/// </summary>
	public static void OnProfilEvent(Profils.EVT evt, params object[] Params)
	{
		if(evt == Profils.EVT.action_currentLoaded )
		{
			Galnovo.Singleton<SaveManager>.Instance.ClearSave();
		}

	}

	public override void Start()
	{
		base.Start();
		
		// m_keyElement can be unassigned, so the Google key is set only when it exists.
		if(m_keyElement != null)
			m_keyElement.GoogleKey = ApiIdentifiers.googleAPIKey;
		

		Config<QuestLog>.Instance.InitGuid();

		Profils prof = Singleton<Profils>.Instance;
		if(prof != null)
			prof.listeners.Add(OnProfilEvent);

		GameObject log = GameObject.Find("LogManager");
		if(log)
			log.tag = Tags.doNotDeactivate;

		Application.targetFrameRate = 30;
		// The entry point, LogManager and the game manager all receive the same tag so they are
		// grouped with each other.
		transform.tag = Tags.doNotDeactivate;
		Singleton<GameManager>.Instance.SetTag(Tags.doNotDeactivate);

		AddSceneEventListener(SceneInfoCache.OnSceneEvent);

		// Start listeners are notified after the scene listener is added and before the help,
		// options, social and save services are started.
		applicationListeners.Notify(APPLICATION_EVENT.Start, null);

		Galnovo.Singleton<AutomaticHelp>.Instance.Init();
       
		if(Debug.isDebugBuild) {
			Config<GameConfiguration>.Instance.noImportantMessage = true;
		}

		// update num Launch
		ABCOptions.Get().abcOptions.numLaunch = (ABCOptions.Get().abcOptions.numLaunch + 1);
		ABCOptions.Get().SavePrefs();
		
		s_social.Init();
        Debug.Log("Starting Google Analytics Session");
		// First use of the lazy property, so the analytics resource is loaded here if nothing has
		// touched it earlier.
		GoogleAnalytics.StartSession();

		SingletonMonoBehaviour<ABCFacebookManager>.Instance.Init();
		
		Singleton<SaveManager>.Instance.Start(); 

		// The profile-loaded flag is reset on every Start, so a profile must be loaded again after
		// this point.
		Singleton<ABCGameConfigurator>.Instance.LoadedProfile = false;

		Notifications.Start();
        Debug.Log("Android running SDK : " + AndroidUtils.GetSDKLevel()); 
	}

	/// <summary>
	/// Reads Settings.ini from an External folder beside the data path's parent. Each list is
	/// replaced only when its key has at least one entry, and entries are kept only if Lang knows
	/// them, so a key whose values are all unknown leaves that list empty instead of keeping the
	/// defaults.
	/// </summary>
	void LoadIni()
	{
		IniParser ini = new IniParser();
        ini.Parse(UnityEngine.Application.dataPath +  "/../External/Settings.ini");
        
		Setting[] res;
        res = ini.GetSettings("Localization", "Language");
        if (res.Length > 0)
        {
            Config<GameConfiguration>.Instance.m_availableLanguages.Clear();
            for (int i = 0; i < res.Length; ++i)
            {
                if(Lang.IsLangExist(res[i].value))
                    Config<GameConfiguration>.Instance.m_availableLanguages.Add(res[i].value);
            }
        }

        res = ini.GetSettings("Localization", "Voices");
        if (res.Length > 0)
        {
            Config<GameConfiguration>.Instance.availableVoices.Clear();
            for (int i = 0; i < res.Length; ++i)
            {
                if (Lang.IsVoiceExist(res[i].value))
                    Config<GameConfiguration>.Instance.availableVoices.Add(res[i].value);
            }
        }
	}

    /// <summary>
    /// Order matters: the base configurator runs first, then the ini overrides the language and
    /// voice lists, and only then are the game configurator and QA settings set up with those
    /// lists.
    /// </summary>
    protected override void InitGameConfigurator()
    {
        base.InitGameConfigurator();
        LoadIni();

        Singleton<ABCGameConfigurator>.Instance.Init();
    
        QASettings.Setup();
    }

	protected override void LoadStartScene()
	{
		// The game mode comes from the scene-name lookup, which yields null when StartScene is not
		// listed; no kinematic map is shown for the start scene.
		ABCLoadingManager.LoadLevel( StartScene, GameModeForLevel.Instance.GetGameModeForScene(StartScene), "LoadingScreen", ABCLoadingManager.KINEMATICS_MAPS.NONE);
	}
	
	protected override void OnLevelChanged(string newLevel)
	{
		// UPDATE LANGUAGE
		Singleton<LocalizationManager>.Instance.Reload(newLevel);
		
		m_sceneEventslisteners.Notify(SCENE_EVENT.changed, newLevel);

		characters = null;
		// The array is rebuilt on every level change so it holds only the characters of the new
		// scene.
		characters = GameObject.FindObjectsOfType<Char>();

		// Disable Hat for old chars in exterior in all scenes, except cinematic gamemode
		if(!(Singleton<GameManager>.Instance.GameMode is ABC_Cinematic_GameMode)) {
			// Outside cinematic mode, every character shows its hat when the new level counts as
			// exterior and hides it otherwise.
			bool hasHat = Singleton<ABCGameConfigurator>.Instance.IsInExterior(newLevel);
			for (int i = 0; i < characters.Length; ++i)
				characters[i].ControlHat(hasHat);
		}

		// reload notification
		Notifications.UpdateLocalNotifications();

		DumpMemory(newLevel);
	}

	/// <summary>
	/// Bits per pixel for the listed formats; any other format returns 0, which makes its computed
	/// size 0 in CalculateTextureSizeBytes.
	/// </summary>
	private int GetBitsPerPixel(TextureFormat format)
	{
		switch(format)
		{
		case TextureFormat.Alpha8 : //	 Alpha-only texture format, 8 bit integer
			return 8;
		case TextureFormat.ARGB4444 : //	 A 16 bits/pixel texture format. Texture stores color with an alpha channel.
			return 16;
		case TextureFormat.RGBA4444 : //	 A 16 bits/pixel texture format. Texture stores color with an alpha channel.
			return 16;
		case TextureFormat.RGB24 : //	 Color texture format, 8-bits per channel.
			return 24;
		case TextureFormat.RGBA32 : //	 Color and alpha texture format, 8 bit integer per channel.
			return 32;
		case TextureFormat.ARGB32 : //	 Color with alpha texture format, 8 bits per channel.
			return 32;
		case TextureFormat.RGB565 : //	 A 16 bit color texture format.
			return 16;
		case TextureFormat.DXT1 : //	 Compressed color texture format.
			return 4;
		case TextureFormat.DXT5 : //	 Compressed color with alpha channel texture format.
			return 8;
		case TextureFormat.PVRTC_RGB2 : //	 PowerVR (iOS) 2 bits/pixel compressed color texture format.
			return 2;
		case TextureFormat.PVRTC_RGBA2 : //	 PowerVR (iOS) 2 bits/pixel compressed with alpha channel texture format.
			return 2;
		case TextureFormat.PVRTC_RGB4 : //	 PowerVR (iOS) 4 bits/pixel compressed color texture format.
			return 4;
		case TextureFormat.PVRTC_RGBA4 : //	 PowerVR (iOS) 4 bits/pixel compressed with alpha channel texture format.
			return 4;
		case TextureFormat.ETC_RGB4 : //	 Compressed color texture format.
			return 4;
		case TextureFormat.ATC_RGB4 : //	 ATC (ATITC) 4 bits/pixel compressed RGB texture format.
			return 4;
		case TextureFormat.ATC_RGBA8 : //	 ATC (ATITC) 8 bits/pixel compressed RGBA texture format.
			return 8;
		case TextureFormat.BGRA32 : //	 Color with alpha texture format, 8 bits per channel.
			return 32;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Integer estimate from size and format. A Texture2D sums every mip level while halving width
	/// and height, e.g. 256x256 RGBA32 with 3 mips gives 262144 + 65536 + 16384 = 344064 bytes. A
	/// Cubemap counts six faces of the top level only, and any other texture type returns 0.
	/// </summary>
	private int CalculateTextureSizeBytes(Texture tTexture)
	{
		int tWidth = tTexture.width;
		int tHeight = tTexture.height;
		
		if (tTexture is Texture2D)
		{
			Texture2D tTexture2D = tTexture as Texture2D;
			int bitsPerPixel = GetBitsPerPixel(tTexture2D.format);
			int mipMapCount = tTexture2D.mipmapCount;
			int mipLevel = 1;
			int tSize = 0;
			while (mipLevel <= mipMapCount)
			{
				tSize += tWidth * tHeight * bitsPerPixel / 8;
				tWidth = tWidth / 2;
				tHeight = tHeight / 2;
				mipLevel++;
			}
			return tSize;
		}

		if  (tTexture is Cubemap)
		{
			Cubemap tTextureCube = tTexture as Cubemap;
			
			int bitsPerPixel = GetBitsPerPixel(tTextureCube.format);
			int rozmiar = tWidth * tHeight *6 * bitsPerPixel / 8;
			
			return rozmiar;
		}
		
		return 0;
	}

	/// <summary>
	/// Runs only in auto-play mode with a quest log, its quests and a current profile. The key
	/// joins the level name and the count of completed child quests, so the same scene is dumped
	/// again once more quests are complete, while a repeat of the previous key is skipped.
	/// </summary>
	private void DumpMemory(string level)
	{
		if(!Config<GameConfiguration>.Instance.autoPlayMode)
			return;

		if(Config<QuestLog>.Instance == null || Config<QuestLog>.Instance.quests == null || Profils.current == null)
			return;

		string key = level + "_" + Config<QuestLog>.Instance.quests.completedChilds.Count;
		if(key != lastScene)
		{
			Profils.current.CreateDirectory(Application.persistentDataPath + "/Dump/");
			lastScene = key;

			string text = string.Empty;
			text += "Current scene : " + level + "\n";
			int memUsedForTextures = 0;
			uint memUsed = 0;
			// Position just after the scene line, kept so the texture total can be inserted there
			// once every texture has been summed.
			int memLinePos = text.Length;

			text += "Textures\n";
			var textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
			// Sorting by name joined with instance ID keeps the order of entries stable from one
			// dump to the next.
			textures = textures.ToList().OrderBy(o => o.name + o.GetInstanceID()).ToArray();
			foreach(Texture tex in textures)
			{
				int mem = CalculateTextureSizeBytes(tex);
				memUsedForTextures += mem;
				text += "" + tex.name + ";" + tex.GetInstanceID() + ";" + tex.hideFlags + ";" + mem + "\n";
			}

			// The total line lands just after the scene line, ahead of the texture list.
			text = text.Insert(memLinePos, "Memory used : " + memUsedForTextures + ", " + memUsed + "\n");

			text += "Mesh\n";
			var meshes = Resources.FindObjectsOfTypeAll(typeof(Mesh));
			meshes = meshes.ToList().OrderBy(o => o.name + o.GetInstanceID()).ToArray();
			// Meshes, animation clips and audio clips are listed in the same
			// name;id;hideFlags;size layout but with a size of 0; only textures receive a computed
			// size.
			foreach(Mesh tex in meshes)
			{
				int mem = 0;
				text += "" + tex.name + ";" + tex.GetInstanceID() + ";" + tex.hideFlags + ";" + mem + "\n";
			}

			text += "AnimationClip\n";
			var aclips = Resources.FindObjectsOfTypeAll(typeof(AnimationClip));
			aclips = aclips.ToList().OrderBy(o => o.name + o.GetInstanceID()).ToArray();
			foreach(AnimationClip tex in aclips)
			{
				int mem = 0;
				text += "" + tex.name + ";" + tex.GetInstanceID() + ";" + tex.hideFlags + ";" + mem + "\n";
			}

			text += "Sounds\n";
			var sounds = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
			sounds = sounds.ToList().OrderBy(o => o.name + o.GetInstanceID()).ToArray();
			foreach(AudioClip tex in sounds)
			{
				int mem = 0;
				text += "" + tex.name + ";" + tex.GetInstanceID() + ";" + tex.hideFlags + ";" + mem + "\n";
			}

			// One file per key in the Dump folder; a dump with the same key replaces the earlier
			// file.
			System.IO.File.WriteAllText(Application.persistentDataPath + "/Dump/" + key + ".txt", text);
		}
	}

	/// <summary>
	/// Key of the last dump; it starts empty and a key always contains an underscore, so the first
	/// auto-play level change always writes a dump.
	/// </summary>
	string lastScene = string.Empty;

	public override void Update()
	{
		base.Update();

		if(Config<GameConfiguration>.Instance.autoPlayMode)
		{
			// Auto-play reapplies its time scale every frame, so any other change to
			// Time.timeScale lasts at most one frame.
			if(Time.timeScale != Config<GameConfiguration>.Instance.autoPlayTimeScale)
				Time.timeScale = Config<GameConfiguration>.Instance.autoPlayTimeScale;
		}

		QASettings.Update();
        
        QuestLog log = Config<QuestLog>.Instance;
        if(log != null)
            log.Update();

        Notifications.Update();

        // The preview opens only when a request is pending, recording is allowed, the option is
        // on, nothing is recording and a recording exists. The flag is cleared only after the
        // preview, so an unmet condition keeps the request alive for the next frame.
        if (m_NeedDisplayReplayVideo && ReplayKit.CanRecord() 
		                             && ABCOptions.Get().abcOptions.enableReplayKit
		                             && !ReplayKit.isRecording 
		                             && ReplayKit.recordingAvailable) 
		{
			Debug.Log("[ReplayKit] Preview");
			ReplayKit.Preview();
			m_NeedDisplayReplayVideo = false;
		}
	}
	
	void OnApplicationQuit()
	{
		applicationListeners.Notify(APPLICATION_EVENT.Quit, null);
	}
	
	/// <summary>
	/// Notifications are refreshed when the app is paused, not when it resumes.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			Notifications.UpdateLocalNotifications();
		}
	}

	public static void DisplayReplayKitVideo() {
		m_NeedDisplayReplayVideo = true;
	}
	
	public static void ResetDisplayReplayKitVideo() {
		m_NeedDisplayReplayVideo = false;
	}
}
