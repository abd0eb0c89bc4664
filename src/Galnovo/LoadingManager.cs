using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galnovo
{
	/*
	 * Level loading through a loading screen. LoadLevel disposes the running game mode and loads the
	 * loading screen, whose LoadingManager (kept across the load) loads the level in the background
	 * after m_deferredDuration, lets it in once m_changeScene is set and m_minDuration has passed, then
	 * has the GameManager make the level's game mode and load it; m_loadingInProgress ends there and
	 * the manager goes away. While LoadLockGameMode holds, a request waits for the release.
	 */
	public class LoadingManager : MonoBehaviour
	{
		public static string m_levelToLoad;
		public static Type m_gameModeToLoad;
		private static string s_loadingScreen;
		private static bool s_locked;
		private static bool s_pending;

		[SerializeField]
		protected float m_minDuration;
		[SerializeField]
		protected float m_deferredDuration;
		protected float m_elapsedTime;
		protected AsyncOperation m_asyncStatus;
		protected bool m_changeScene = true;
		protected bool m_loadingInProgress = true;
		private GameMode m_gameMode;

		public static void LoadLevel(string levelName, Type gameMode, string loadingScreen)
		{
			m_levelToLoad = levelName;
			m_gameModeToLoad = gameMode;
			s_loadingScreen = loadingScreen;
			if (s_locked)
			{
				s_pending = true;
				return;
			}
			Singleton.Broadcast("OnLoadingScene".GetHashCode());
			Singleton<GameManager>.Instance.DisposeGameMode();
			SceneManager.LoadScene(string.IsNullOrEmpty(loadingScreen) ? levelName : loadingScreen);
		}

		public static void LoadLockGameMode(bool locked)
		{
			s_locked = locked;
			if (!locked && s_pending)
			{
				s_pending = false;
				LoadLevel(m_levelToLoad, m_gameModeToLoad, s_loadingScreen);
			}
		}

		protected virtual void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		protected virtual void Start()
		{
			StartCoroutine(LoadLevelRoutine());
		}

		protected virtual IEnumerator BeforeLevelLoad()
		{
			yield break;
		}

		protected virtual void Update()
		{
			m_elapsedTime += Time.unscaledDeltaTime;
			if (m_asyncStatus != null && m_changeScene && m_elapsedTime >= m_minDuration)
				m_asyncStatus.allowSceneActivation = true;
			if (!m_loadingInProgress)
				Destroy(gameObject);
		}

		private IEnumerator LoadLevelRoutine()
		{
			while (m_elapsedTime < m_deferredDuration)
				yield return null;
			yield return StartCoroutine(BeforeLevelLoad());
			m_asyncStatus = SceneManager.LoadSceneAsync(m_levelToLoad);
			m_asyncStatus.allowSceneActivation = false;
			yield return m_asyncStatus;
			if (m_gameMode != null)
			{
				yield return StartCoroutine(m_gameMode.CallLoad());
				m_gameMode.StartScene();
				m_gameMode.enabled = true;
				// Made during the load, the mode missed the engine's message.
				m_gameMode.SendMessage("OnLevelWasLoaded", SceneManager.GetActiveScene().buildIndex, SendMessageOptions.DontRequireReceiver);
			}
			m_loadingInProgress = false;
		}

		// The level is in: its game mode is made now, before the objects of the level first update.
		private void OnLevelWasLoaded(int level)
		{
			if (m_asyncStatus != null && m_gameMode == null && m_gameModeToLoad != null)
				m_gameMode = Singleton<GameManager>.Instance.CreateGameMode(m_gameModeToLoad);
		}
	}
}
