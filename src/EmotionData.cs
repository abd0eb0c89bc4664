/*
 * Serializable emotion settings, with randomised ranges, loaded as one resource table whose names
 * are cached as a list.
 */
using UnityEngine;
using System.Collections.Generic;

// For lazy people
[System.Serializable]
public class FloatRange
{
	public float min, max;
	public float value
	{
		// Each read draws a new random number, so two reads of the same range usually differ.
		get { return Random.Range(min, max); }
	}
}

[System.Serializable]
public class EmotionData
{
	public string	name;
	public enum		Category { Relax, Suspicious, Tense };
	public Category category = Category.Suspicious;
	
	public Color emotionColor = Color.white;
	public float lifeSpan;
	
	public FloatRange speedRange;
	public FloatRange startAlpha;
	public FloatRange sizeRange;
	
	public EmotionData()
	{
	}
}

public class EmotionTable : ScriptableObject
{
	const string				s_FilePath = "Settings/EmotionTable";
	public EmotionData			globalEmotionData;
	public List<EmotionData>	table;

	static public EmotionTable Get
	{
		get
		{
			Object obj = LoadFreezeChecker.ResourcesLoad(s_FilePath);
			if (obj == null)
			{
				Galnovo.Log.Error("Could not load emotion table");
			}
			// Returns null if loading fails or the asset is not an EmotionTable; the error is
			// logged but not thrown.
			return obj as EmotionTable;
		}
	}

	private string[] cachedEmotions;

	public string[] GetList()
	{
		// The cache is rebuilt only when missing or when the entry count changes.
		if (cachedEmotions == null || table.Count != cachedEmotions.Length)
		{
			BuildCache();
		}
		
		return cachedEmotions;
	}
	
	private void BuildCache()
	{
		cachedEmotions = new string[table.Count];
		for (int i = 0; i < table.Count; i++)
		{
			cachedEmotions[i] = table[i].name;
		}
	}
}
