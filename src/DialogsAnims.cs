/*
 * Serialized list of animation infos looked up by key, held by a DialogsAnims config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimInfos
{
	[SerializeField]
	private List<AnimInfo> m_list = new List<AnimInfo>();

	public List<AnimInfo> list
	{
		get { return m_list; }
	}

	/// <summary>
	/// Returns the first entry whose key matches; a null or empty key, or a key not in the list,
	/// gives null.
	/// </summary>
	public AnimInfo this[string key]
	{
		get
		{
			if(!string.IsNullOrEmpty(key))
			{
				foreach(AnimInfo info in m_list)
				{
					if(info.m_key == key)
						return info;
				}
			}
			return null;
		}
	}
}

[Serializable]
public class DialogsAnims : Config<DialogsAnims>
{
	[SerializeField]
	private AnimInfos m_infos = new AnimInfos();

	public AnimInfos infos
	{
		get { return m_infos; }
	}
}
