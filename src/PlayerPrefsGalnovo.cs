/*
 * The game's access to the player preferences: the same keys and values, kept by the engine's
 * PlayerPrefs, which writes them to disk on Save.
 */
using UnityEngine;

public static class PlayerPrefsGalnovo
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary> The text stored under key, empty when there is none. </summary>
	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
