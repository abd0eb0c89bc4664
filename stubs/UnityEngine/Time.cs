// Stand-in for Unity (UnityEngine): deterministic frame time, 1/30 s a frame.
namespace UnityEngine
{
	public static class Time
	{
		const float c_frame = 1f / 30f;
		static float s_timeScale = 1f;
		static float s_time;
		static float s_unscaledTime;
		static float s_levelLoadTime;
		static int s_frameCount;

		public static float deltaTime { get { return c_frame * s_timeScale; } }
		public static float unscaledDeltaTime { get { return c_frame; } }
		public static float time { get { return s_time; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		/// <summary>
		/// Counted in frames like unscaledTime, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
		/// <summary>
		/// Starts at 1/30 s, not Unity's 0.02 s.
		/// </summary>
		public static float fixedDeltaTime { get; set; } = c_frame;
		public static int frameCount { get { return s_frameCount; } }

		internal static void Advance()
		{
			s_frameCount++;
			s_time += deltaTime;
			s_unscaledTime += c_frame;
		}

		internal static void LevelLoaded()
		{
			s_levelLoadTime = s_time;
		}

		internal static void Reset()
		{
			s_timeScale = 1f;
			s_time = s_unscaledTime = s_levelLoadTime = 0f;
			s_frameCount = 0;
			fixedDeltaTime = c_frame;
		}
	}
}
