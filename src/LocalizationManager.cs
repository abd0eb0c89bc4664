/*
 * Holds the translations of the current language, read from the text assets
 * Resources/Localization/<CODE>.txt (one "key=value" line each, "\n" for a line break, keys in any
 * case) and, for the current level, Localization/<level>/<CODE>.txt when it exists. ChangeLang and
 * Reload load the table again, refresh every registered Loc and tell the listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galnovo;

public enum LOC_EVENT
{
	LOC_LANGUAGE_CHANGE,
	ON_LOCALIZATION_LOADED,
	LOADING_COMPLETE
}

public class LocalizationManager : Singleton<LocalizationManager>
{
	const string m_folder = "Localization/";

	LANG m_lang = LANG.English;
	string m_level = string.Empty;
	Dictionary<string, string> m_texts;
	readonly HashSet<Loc> m_locs = new HashSet<Loc>();
	readonly Listeners<LOC_EVENT> m_listeners = new Listeners<LOC_EVENT>();

	public Listeners<LOC_EVENT> listeners { get { return m_listeners; } }
	public LANG lang { get { return m_lang; } }

	public static string GetTranslationByKey(string key)
	{
		return GetTranslationByKey(key, key);
	}

	/// <summary> The text of key in the current language, or fallback when it has none. </summary>
	public static string GetTranslationByKey(string key, string fallback)
	{
		string text;
		if (string.IsNullOrEmpty(key))
			return fallback ?? string.Empty;
		return Instance.texts.TryGetValue(key, out text) ? text : fallback;
	}

	Dictionary<string, string> texts
	{
		get
		{
			if (m_texts == null)
				Load();
			return m_texts;
		}
	}

	public void ChangeLang(LANG lang)
	{
		m_lang = lang;
		Load();
		Refresh();
		m_listeners.Notify(LOC_EVENT.LOC_LANGUAGE_CHANGE);
		m_listeners.Notify(LOC_EVENT.ON_LOCALIZATION_LOADED);
		m_listeners.Notify(LOC_EVENT.LOADING_COMPLETE);
	}

	public void Reload(string level)
	{
		m_level = level ?? string.Empty;
		Load();
		Refresh();
		m_listeners.Notify(LOC_EVENT.ON_LOCALIZATION_LOADED);
		m_listeners.Notify(LOC_EVENT.LOADING_COMPLETE);
	}

	public void AddLoc(Loc loc)
	{
		lock (m_locs)
			m_locs.Add(loc);
	}

	public void RemoveLoc(Loc loc)
	{
		lock (m_locs)
			m_locs.Remove(loc);
	}

	void Refresh()
	{
		Loc[] locs;
		lock (m_locs)
		{
			locs = new Loc[m_locs.Count];
			m_locs.CopyTo(locs);
		}
		foreach (Loc loc in locs)
			loc.Update();
	}

	void Load()
	{
		string code = ((LANG_CODE)m_lang).ToString();
		m_texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Read(m_folder + code);
		if (m_level.Length > 0)
			Read(m_folder + m_level + "/" + code);
	}

	void Read(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null || string.IsNullOrEmpty(asset.text))
			return;
		foreach (string line in asset.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
				m_texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}
}
