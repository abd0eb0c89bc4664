/*
 * Volume and pause per sound category. Each AudioSource marked with an AudioSourceSpecifier plays
 * at its own volume times its category's volume; SetVolume and Pause apply to the marked sources
 * now present, and new ones take the current volume when they start. The volumes are kept in the
 * player preferences by SavePreferences and read back at the first use.
 */
using UnityEngine;

namespace Galnovo
{
	public enum AudioSourceCategory { SFX, Music, Voice }

	public static class AudioSourceManager
	{
		const string m_prefsKey = "Galnovo.AudioVolume.";

		static readonly float[] s_volumes = { Read(AudioSourceCategory.SFX), Read(AudioSourceCategory.Music), Read(AudioSourceCategory.Voice) };

		static float Read(AudioSourceCategory category)
		{
			return PlayerPrefs.GetFloat(m_prefsKey + category, 1f);
		}

		public static float GetVolume(AudioSourceCategory category)
		{
			return s_volumes[(int)category];
		}

		public static void SetVolume(AudioSourceCategory category, float volume)
		{
			s_volumes[(int)category] = Mathf.Clamp01(volume);
			foreach (AudioSourceSpecifier specifier in Object.FindObjectsOfType<AudioSourceSpecifier>())
			{
				if (specifier.category == category)
					specifier.ApplyVolume();
			}
		}

		public static void Pause(AudioSourceCategory category, bool pause)
		{
			foreach (AudioSourceSpecifier specifier in Object.FindObjectsOfType<AudioSourceSpecifier>())
			{
				if (specifier.category == category)
					specifier.Pause(pause);
			}
		}

		public static void SavePreferences()
		{
			for (int i = 0; i < s_volumes.Length; ++i)
				PlayerPrefs.SetFloat(m_prefsKey + (AudioSourceCategory)i, s_volumes[i]);
			PlayerPrefs.Save();
		}
	}
}
