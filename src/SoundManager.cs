/*
 * Keeps a static set of speech folder keys of the form Speech/<voice code>/<path>, with the voice
 * code taken from the audio language option; each key maps to null, so no clips are held.
 * UnloadFolder drops a path under any voice. GetClip tries the clip in each registered folder
 * through LoadFreezeChecker.ResourcesLoad and returns the first clip found, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager
{
    public SoundManager()
    {
    }
    private static Dictionary<string, Dictionary<string, AudioClip>> loadedFolders = new Dictionary<string, Dictionary<string, AudioClip>>();
    public static void LoadFolder(string path)
    {
        string voiceCode = Lang.CodeToVoice(Lang.IntToVoiceCode(ABCOptions.Get().abcOptions.audioLang));
        string directory = "Speech/" + voiceCode + "/" + path;

        if (!loadedFolders.ContainsKey(directory))
        {
            loadedFolders.Add(directory, null);
        }
    }
    public static void UnloadFolder(string path)
    {
        string suffix = "/" + path;
        List<string> directories = new List<string>();
        foreach (string key in loadedFolders.Keys)
        {
            // Index 7 is just past "Speech/", so the next slash must be where the suffix begins:
            // with path "intro", Speech/en/intro is removed but Speech/en/act1/intro is not.
            if (key.StartsWith("Speech/") && key.EndsWith(suffix) && key.IndexOf('/', 7) == key.Length - suffix.Length)
            {
                directories.Add(key);
            }
        }
        foreach (string directory in directories)
        {
            loadedFolders.Remove(directory);
        }
    }
    public static AudioClip GetClip(string clipName)
    {
        foreach (KeyValuePair<string, Dictionary<string, AudioClip>> kvp in loadedFolders)
        {
            string route = kvp.Key + "/" + clipName;
            AudioClip clip = LoadFreezeChecker.ResourcesLoad(route) as AudioClip;
            if (clip != null)
            {
                return clip;
            }
        }
        return null;
    }
	private static Dictionary<string,AudioClip> CreateDictionary(AudioClip[] clips) {
		Dictionary<string, AudioClip> dictionary = new Dictionary<string, AudioClip>();
		for (int i=0 ; i<clips.Length ; i++) {
			dictionary.Add(clips[i].name, clips[i]);
		}
		return dictionary;
	}
}
