// Stand-in for Unity (UnityEngine): the display of a desktop player (size, resolutions, quality level, cursor, device info).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		static readonly Resolution[] s_resolutions = { Res(800, 600), Res(1024, 768), Res(1280, 720), Res(1280, 800), Res(1366, 768), Res(1600, 900), Res(1680, 1050), Res(1920, 1080) };
		static int s_width = 1920, s_height = 1080;

		static Resolution Res(int w, int h)
		{
			return new Resolution { width = w, height = h };
		}

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		/// <summary>
		/// A fixed 96, where Unity reports the display's own value.
		/// </summary>
		public static float dpi { get { return 96f; } }
		public static Resolution currentResolution { get { return s_resolutions[s_resolutions.Length - 1]; } }
		public static Resolution[] resolutions { get { return (Resolution[])s_resolutions.Clone(); } }

		/// <summary>
		/// Only stores the size; fullscreen is ignored, and currentResolution stays the last listed
		/// resolution.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
		}
	}

	public static class QualitySettings
	{
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class SystemInfo
	{
		static string s_id;

		public static bool supportsImageEffects { get { return true; } }

		/// <summary>Stable for this machine: a hash of its name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					s_id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
				}
				return s_id;
			}
		}
	}
}
