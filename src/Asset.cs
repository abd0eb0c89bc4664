/*
 * Loads a ScriptableObject of type T from Resources by its type name. Exist always returns true,
 * so Create is never reached and the other helpers return only empty results. With CREATE_SUBDIR
 * the path is the type name twice, for example QuestLog/QuestLog.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;

using Random = UnityEngine.Random;
using UnityEngine;
using Galnovo;

public static class Asset<T> where T : ScriptableObject
{
	const string m_resourcesDir = "Resources";

	public static bool GetResourceInfos(T instance, ref string dir, ref string name, string relativeTo)
	{
		dir = name = string.Empty;
		return false;
	}

	public static string CreateDirectory(ASSET_OPTION option)
	{
		return string.Empty;
	}

	public static bool Create(ASSET_OPTION option)
	{
		return false;
	}

	public static bool Exist()
	{
		return true;
	}

	public static T Load(ASSET_OPTION option)
	{
		T instance = null;

		if(Exist() || Create(option))
		{
			string name = typeof(T).ToString();
			string path = option == ASSET_OPTION.CREATE_SUBDIR ? name + "/" + name : name;
			instance = LoadFreezeChecker.ResourcesLoad<T>(path);
			// On failure the error is logged and null is returned.
			if(instance == null)
				Debug.LogError("ALARM : Loading " + path + " failed");
		}

		return instance;
	}
}
