/*
 * Lazily loads a single asset of type T on first access to Instance, using the CREATE_SUBDIR path.
 * While the load keeps returning null, every access tries again.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Random = UnityEngine.Random;
using UnityEngine;
using Galnovo;

[System.Serializable]
public class Config<T> : ScriptableObject where T : ScriptableObject
{
	static T m_instance = null;
	public static T Instance { get { Load(); return m_instance; } }

	public static void Load()
	{
		if(m_instance == null)
			m_instance = Asset<T>.Load(ASSET_OPTION.CREATE_SUBDIR);
	}
}
