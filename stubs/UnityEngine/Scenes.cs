// Stand-in for Unity (UnityEngine.SceneManagement): scene loading without scene files (the host registers set-ups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal Scene(string name, int index)
		{
			this.name = name;
			buildIndex = index;
		}

		public string name { get; private set; }
		public int buildIndex { get; private set; }
		public bool isLoaded { get { return name != null && SceneManager.s_loaded.Contains(name); } }

		public bool IsValid()
		{
			return name != null;
		}
	}

	public static class SceneManager
	{
		class Load
		{
			public string m_name;
			public LoadSceneMode m_mode;
			public AsyncOperation m_op;
			public int m_frame;
		}

		internal static Dictionary<string, Action> s_setups = new Dictionary<string, Action>();
		internal static List<string> s_loaded = new List<string>();
		static List<string> s_buildList = new List<string>();
		static List<Load> s_loads = new List<Load>();
		static string s_active = string.Empty;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static bool loading { get { return s_loads.Count > 0; } }

		/// <summary>
		/// A scene's build index is the order in which this stub first meets its name, not its
		/// place in Unity's build settings; an unknown name is appended.
		/// </summary>
		internal static int BuildIndex(string name)
		{
			if (!s_buildList.Contains(name))
			{
				s_buildList.Add(name);
			}
			return s_buildList.IndexOf(name);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_active, s_buildList.IndexOf(s_active));
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			s_loads.Add(new Load { m_name = sceneName, m_mode = mode });
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadScene(s_buildList[sceneBuildIndex], mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Load load = new Load { m_name = sceneName, m_mode = mode, m_op = new AsyncOperation(), m_frame = Time.frameCount };
			s_loads.Add(load);
			return load.m_op;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return LoadSceneAsync(s_buildList[sceneBuildIndex], mode);
		}

		/// <summary>
		/// Runs at most one queued load per call; an async load waits at least one frame, then
		/// stays at 0.9 progress until allowSceneActivation is set, as in Unity.
		/// </summary>
		internal static void ProcessLoads()
		{
			Load load = s_loads.FirstOrDefault();
			if (load == null)
			{
				return;
			}
			if (load.m_op != null)
			{
				if (Time.frameCount <= load.m_frame)
				{
					return;
				}
				load.m_op.m_progress = 0.9f;
				if (!load.m_op.allowSceneActivation)
				{
					return;
				}
			}
			s_loads.Remove(load);
			if (load.m_mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.RootObjects().Where(go => !go.m_keep))
				{
					Engine.DestroyNow(go);
				}
				s_loaded.Clear();
				s_active = load.m_name;
			}
			s_loaded.Add(load.m_name);
			Time.LevelLoaded();
			if (s_setups.TryGetValue(load.m_name, out Action setup))
			{
				try
				{
					setup();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			Scene scene = new Scene(load.m_name, BuildIndex(load.m_name));
			Engine.SendLevelLoaded(scene.buildIndex);
			if (load.m_op != null)
			{
				load.m_op.m_progress = 1f;
				load.m_op.m_done = true;
			}
			sceneLoaded?.Invoke(scene, load.m_mode);
		}

		internal static void Reset()
		{
			s_setups.Clear();
			s_loaded.Clear();
			s_buildList.Clear();
			s_loads.Clear();
			s_active = string.Empty;
			sceneLoaded = null;
		}
	}
}
