// Stand-in for Unity (UnityEngine): log lines to standard output; drawing helpers draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Read from an environment variable here, unlike Unity, where it is true in the Editor and
		/// in development builds.
		/// </summary>
		public static bool isDebugBuild
		{
			get
			{
				string value = Environment.GetEnvironmentVariable("PROGRAM_DEBUG");
				return !string.IsNullOrEmpty(value) && value != "0";
			}
		}

		static void Write(string prefix, object message)
		{
			if (Engine.LogEnabled)
			{
				Console.Out.WriteLine(prefix + (message ?? "Null"));
			}
		}

		public static void Log(object message, Object context = null) { Write(string.Empty, message); }
		public static void LogWarning(object message, Object context = null) { Write("Warning: ", message); }
		public static void LogError(object message, Object context = null) { Write("Error: ", message); }
		public static void LogException(Exception exception, Object context = null) { Write("Exception: ", exception); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}
}
