// Stand-in for Adventure Creator: the option data (language, volumes, subtitles, linked variables) the options component keeps.
using UnityEngine;

namespace AC
{
	[System.Serializable]
	public class OptionsData
	{
		public int language;
		public bool showSubtitles = true;
		public float sfxVolume = 1f;
		public float musicVolume = 1f;
		public float speechVolume = 1f;
		public string linkedVariables = "";
	}

	public partial class Options : MonoBehaviour
	{
		public OptionsData optionsData;

		public static void SetLanguage(int language)
		{
			Options options = KickStarter.options;
			if (options.optionsData != null)
			{
				options.optionsData.language = language;
				options.SavePrefs();
			}
		}

		public static int GetLanguage()
		{
			Options options = KickStarter.options;
			return options.optionsData != null ? options.optionsData.language : 0;
		}

		protected void OnLevelWasLoaded()
		{
			SetVolume(SoundType.Music);
			SetVolume(SoundType.SFX);
		}

		// The game plays no sounds of Adventure Creator's own: the volume is kept in optionsData only.
		public void SetVolume(SoundType type)
		{
		}
	}
}
