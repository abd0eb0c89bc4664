using System.Collections.Generic;
using UnityEngine;

/*
 * Settings of the reconstitutions: fade and slow-motion lengths, and the data of each
 * reconstitution scene. Loaded once from Resources and kept until Clear.
 */
public class ReconstitutionSettings : ScriptableObject
{
	private const string s_FilePath = "Settings/ReconstitutionSettings";
	private static ReconstitutionSettings s_instance;

	public float fadeInLength = 1f;
	public float fadeOutLength = 1f;
	public float slowMotionSpeed = 1f;
	public List<ReconstitutionData> scenes = new List<ReconstitutionData>();

	public static ReconstitutionSettings Get
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = LoadFreezeChecker.ResourcesLoad(s_FilePath) as ReconstitutionSettings;
			}
			return s_instance;
		}
	}

	public static void Clear()
	{
		s_instance = null;
	}

	public ReconstitutionData GetSceneData(string scene)
	{
		return scenes.Find(data => data != null && data.scene == scene);
	}
}
