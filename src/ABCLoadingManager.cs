/*
 * Loading screen shown between scenes. Awake resets the fade and fills the tip labels; Start may
 * fade in a kinematic map and starts a coroutine that preloads per-character animator controllers
 * for the target level. Update waits for the map display time, the async load and the controllers,
 * then fades out and flags the scene change; in in-game mode it then enters the navigation state
 * with a fade in. LoadLevel records the previous scene and stores the map choice in a static field
 * that the loading scene reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using System;

using Random = UnityEngine.Random;

public class ABCLoadingManager : LoadingManager
{	
	/// <summary>
	/// The first three values index m_kinematicsObjects; NONE, 3, means no map, and the code
	/// compares against the literal 3.
	/// </summary>
	public enum KINEMATICS_MAPS
	{
		ANDOVER = 0,
		BEXHILL = 1,
		CHURSTON = 2,
		NONE = 3
		
	}

    [SerializeField]
    float m_fadeInMapDuration = 0.8f;

	[SerializeField]
    float m_minDisplayMapDuration = 2.5f;

	[SerializeField]
    float m_fadeOutMapDuration = 0.8f;

	[SerializeField]
	private GameObject m_kinematicsContainer;
	
	[SerializeField]
	private GameObject[] m_kinematicsObjects;
	
	/// <summary>
	/// Static so the choice made by LoadLevel before the loading scene exists is read by the new
	/// instance; it is reset to 3 after the map or final fade out.
	/// </summary>
	private static int m_indexKinematicsToDisplay = (int)KINEMATICS_MAPS.NONE;
	
	private bool m_mapIsDispaly = false;
	private bool m_endUpdate = false;
	private bool m_fadeOutLaunched = false;
    
	
	/// <summary>
	/// Tip keys run from 01 to TipsNumber; the last one is the trophy tip that appends an unlocked
	/// achievement.
	/// </summary>
	public int TipsNumber = 6;
	private bool m_controllerLoaded = false;
	private bool m_fadeOutMapLaunched = false;
	/// <summary>
	/// Static, so only the first loading screen of the session hides the tips, and every later one
	/// shows them.
	/// </summary>
	public static bool m_firstLoading = false;
	private Animation m_currentAnim;


	protected override void Awake()
	{
		base.Awake();
        
		// faire disparaitre le mask au cas ou
		if(MonoBehaviourSingleton<Fade>.instance)
		{
			MonoBehaviourSingleton<Fade>.instance.Reset();
		}
			
		// gere les tips ici
		GameObject labeltip = GameObject.Find("Label_tip");
		GameObject labeltip2 = GameObject.Find("Label_tip2");
		if(m_firstLoading == false)
		{
			labeltip.transform.parent.gameObject.SetActive(false);			
			m_firstLoading = true;
		}
		else
		{
			labeltip.SetActive(true);
			labeltip2.SetActive(true);
			
			int tipsRandomValue = 1;
			
			// Random.Range on ints excludes the maximum: with TipsNumber 6, a profile with
			// achievements draws 1 to 6 and one without draws 1 to 5, never the trophy tip. With
			// no current profile the tip stays 1.
			if(Profils.current != null)
			{
				if(Profils.current.datas.achievements.count > 0)
				{
					tipsRandomValue = UnityEngine.Random.Range(1, TipsNumber + 1);
				}
				else
				{
					// except trophies tips
					tipsRandomValue = UnityEngine.Random.Range(1, TipsNumber);
				}
			}
			
			UILabel labelLine2 = labeltip2.GetComponent<UILabel>();
			if(labelLine2)
			{
				// Tip 01 is written first as a fallback, so the label still has text when the
				// trophy branch finds no usable achievement.
				labelLine2.text = LocalizationManager.GetTranslationByKey("menu_loading_tips_01");
				if(tipsRandomValue == TipsNumber)
				{
					// trophy tips
					var indexs = Profils.current.datas.GetUnlockedAchievementIndexes();
					
					if(indexs != null)
					{
						int count = indexs.Count;
						
						if(count > 0)
						{
							int rnd = UnityEngine.Random.Range(0, count);
							int desc = indexs[rnd];
							
							// Guards the unlocked index against the achievement list length; out
							// of range leaves the tip 01 text.
							if(Config<Achievements>.Instance.list.Count > desc)
							{
								AchievementDesc achievement = Config<Achievements>.Instance.list[desc];
								
								// Result is the trophy tip text, a newline, then the achievement
								// description followed by a full stop and space.
								string tip = LocalizationManager.GetTranslationByKey("menu_loading_tips_" + tipsRandomValue.ToString("00"));
								tip += "\n";
								tip += achievement.desc.txt;
								tip += ". ";
								
								labelLine2.text = tip;
							}
						}
					}
				}
				else
				{
					labelLine2.text = LocalizationManager.GetTranslationByKey("menu_loading_tips_" + tipsRandomValue.ToString("00"));
				}
			}
		}
	}

	protected override IEnumerator BeforeLevelLoad()
	{
		yield break;
	}
    
	protected override void Start()
	{
		base.Start();
		
		StartKinematics();
		StartCoroutine(launchload());
	}
    
	void LateUpdate()
	{
		// force to stop the player, before scene load asynchonous
		if(AC.KickStarter.player != null)
			AC.KickStarter.player.ForceStop();	
	}
    
	protected override void Update()
	{
		// The map stays up for fade in plus minimum display, 0.8 + 2.5 = 3.3 s by default, and
		// until controllers are loaded and any map animation has stopped; the fade out is then
		// started once.
		if(m_mapIsDispaly == true && m_elapsedTime >= m_fadeInMapDuration + m_minDisplayMapDuration && m_controllerLoaded == true && m_fadeOutMapLaunched == false)
		{
            // display map during time
			if(m_currentAnim == null || m_currentAnim.isPlaying == false)
			{
				Fade.Start(FADE.OUT, m_fadeOutMapDuration, FadeTerminated);
				m_fadeOutMapLaunched = true;
			}
		}
        	
        // End of Loading
        if(m_mapIsDispaly == false && m_asyncStatus != null && m_asyncStatus.progress >= 0.9f && m_elapsedTime >= m_deferredDuration && m_controllerLoaded == true && m_fadeOutLaunched == false)
        {
            // display the end of loading with Fade IN

            // destroy the map
            if(m_kinematicsContainer != null)
                Destroy(m_kinematicsContainer);

			// In-game mode sets m_changeScene only when its fade out ends, through
			// FadeEndTerminated; other modes change scene at once.
			if(LoadingManager.m_gameModeToLoad == typeof(ABC_InGame_GameMode))
			{
				Fade.Start(FADE.OUT, m_fadeOutMapDuration, FadeEndTerminated);
				m_fadeOutLaunched = true;
			}
			else
			{
            	m_changeScene = true;
            	m_fadeOutLaunched = true;
			}
		}
		
		// Launch Navigation Fade in
		if(m_changeScene && !m_loadingInProgress && m_endUpdate == false)
		{
			// The navigation state is entered only when the game mode has no state yet, and
			// m_endUpdate limits this block to one run per loading screen.
			if(LoadingManager.m_gameModeToLoad == typeof(ABC_InGame_GameMode) && Singleton<GameManager>.Instance.GameMode.CurrentState == null)
			{
				Singleton<GameManager>.Instance.GameMode.ChangeState<NavigationState>();
				(Singleton<GameManager>.Instance.GameMode.CurrentState as SOLMEREN.GameState).FadeIn(0.5f);
			}
			
			m_endUpdate = true;
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Hides the base static method: records the current scene as LastScene, starts the base load,
	/// then stores the map index that the next loading screen will read.
	/// </summary>
	public static new void LoadLevel(string levelName, System.Type gameMode, string loadingScreen, KINEMATICS_MAPS mapToShow = KINEMATICS_MAPS.NONE)
	{
        // save the last good scene, when try debug scene
        Singleton<ABCGameConfigurator>.Instance.LastScene = Application.loadedLevelName;
		// load Level
		LoadingManager.LoadLevel(levelName, gameMode, loadingScreen);
		
		switch(mapToShow)
		{
		case KINEMATICS_MAPS.ANDOVER: m_indexKinematicsToDisplay = 0; break;
		case KINEMATICS_MAPS.BEXHILL: m_indexKinematicsToDisplay = 1; break;
		case KINEMATICS_MAPS.CHURSTON: m_indexKinematicsToDisplay = 2; break;
		default: m_indexKinematicsToDisplay = 3; break;
		}
	}
	
	private void StartKinematics()
	{
		// A map is shown only when the container is assigned and a map was requested; the minimum
		// load time grows to all three durations, 0.8 + 2.5 + 0.8 = 4.1 s by default.
		if(m_kinematicsContainer != null && m_indexKinematicsToDisplay != 3)
		{	
			m_mapIsDispaly = true;
            m_minDuration = m_fadeInMapDuration + m_minDisplayMapDuration + m_fadeOutMapDuration;
            m_kinematicsContainer.SetActive(true);
            Fade.Start(FADE.IN, m_fadeInMapDuration, FadeTerminated);
		}
		
		m_changeScene = false;
	}

    /// <summary>
    /// After fade in, the chosen map is activated and its first child Animation played; after fade
    /// out, the container is destroyed and the map state is reset so the load can finish.
    /// </summary>
    void FadeTerminated(FADE fade)
    {
        if (fade == FADE.IN)
        {
            m_kinematicsObjects[m_indexKinematicsToDisplay].SetActive(true);
			m_currentAnim = m_kinematicsObjects[m_indexKinematicsToDisplay].GetComponentInChildren<Animation>();
			if(m_currentAnim != null)
				m_currentAnim.Play();
        }

        if (fade == FADE.OUT)
        {
            Destroy(m_kinematicsContainer);
            m_mapIsDispaly = false;
            m_indexKinematicsToDisplay = 3;
        }
    }
    
	/// <summary>
	/// Callback of the final in-game fade out; it releases the scene change that Update is waiting
	/// for.
	/// </summary>
	void FadeEndTerminated(FADE fade)
    {
        if (fade == FADE.OUT)
        {
			m_changeScene = true;
			m_indexKinematicsToDisplay = 3;
		}
	}
	
	/// <summary>
	/// With a map, the wait covers its fade in plus 0.2 s, otherwise 0.5 s. It then clears the
	/// preloaded list and unloads unused assets before preloading the controllers.
	/// </summary>
	IEnumerator launchload()
	{
		if(m_indexKinematicsToDisplay != 3)
		{
			yield return new WaitForSeconds(m_fadeInMapDuration + 0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		ControllersConfig config = Config<ControllersConfig>.Instance;
		config.m_animatorPreLoadedChar.Clear();
		Resources.UnloadUnusedAssets();
		List<string> charList = config.NamesInControllerConfig();
		StartCoroutine(LoadControllerAnimator(config, charList));
	}
	
	/// <summary>
	/// Each name is followed through controller config to the scene config of the level being
	/// loaded, and names missing any link or a prefab name are skipped. Each loaded controller adds
	/// 0.5 s, so three add 1.5 s; m_controllerLoaded, which Update waits on, is set only after the
	/// last one.
	/// </summary>
	IEnumerator LoadControllerAnimator(ControllersConfig config, List<string> charList)
	{	
		foreach(string name in charList)
		{
			ControllerConfig controllerConfig = config != null ? config[name] : null;
			SceneConfig sceneConfig = controllerConfig != null ? controllerConfig[LoadingManager.m_levelToLoad] : null;
			string controllerName = sceneConfig != null ? sceneConfig.controllerPrefabName : null;
			
			if(string.IsNullOrEmpty(controllerName) == false)
			{
				RuntimeAnimatorController newController = null;
				
				newController = LoadFreezeChecker.ResourcesLoad(controllerName) as RuntimeAnimatorController;
				if(newController != null)
				{
					config.m_animatorPreLoadedChar.Add(new AnimatorControllerChar(name, newController));
					yield return new WaitForSeconds(0.5f);
				}
			}
		}
		m_controllerLoaded = true;
		Debug.Log("Load controller done : " + config.m_animatorPreLoadedChar.Count + " animator controller loaded");
		yield break;
	}
}
