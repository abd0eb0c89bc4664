// Stand-in for Unity (UnityEngine): the running player (paths from the environment, desktop platform, quit, levels).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
		WebGLPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM, WP8Player, PS4, XboxOne, tvOS, Switch
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		internal static string s_dataPath;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string version { get; set; } = "1.0";
		public static string productName { get; set; } = "Program";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Fixed at NotReachable here; Unity reports the device's actual network state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static string dataPath { get { return Path.GetFullPath(Environment.GetEnvironmentVariable("PROGRAM_ROOT") ?? "."); } }
		public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
		public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
		public static bool isLoadingLevel { get { return SceneManager.loading; } }

		public static string persistentDataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					s_dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("PROGRAM_DATA") ?? "data");
					Directory.CreateDirectory(s_dataPath);
				}
				return s_dataPath;
			}
		}

		public static RuntimePlatform platform
		{
			get
			{
				return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
					: RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				string language = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				return Enum.TryParse(language, out SystemLanguage found) ? found : SystemLanguage.English;
			}
		}

		public static void Quit()
		{
			Engine.Quit();
		}

		/// <summary>
		/// Only logs the address here; Unity opens it in the default browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

		/// <summary>
		/// True for any non-empty name here; Unity also checks that the level is in the build.
		/// </summary>
		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return !string.IsNullOrEmpty(levelName);
		}

		public static void LoadLevel(string name)
		{
			SceneManager.LoadScene(name);
		}

		public static void LoadLevel(int index)
		{
			SceneManager.LoadScene(index);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return SceneManager.LoadSceneAsync(name);
		}
	}
}
