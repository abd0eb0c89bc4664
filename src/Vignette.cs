/*
 * Holds one serialized entry: a localized title and description, a date, and sprite and sound
 * strings, each exposed through a read-only property.
 */
using System;
using UnityEngine;

[Serializable]
public class Vignette
{
	[SerializeField] Loc m_title = null;
	[SerializeField] Loc m_desc = null;
	[SerializeField] DateTime m_date = DateTime.Now;
	[SerializeField] string m_sprite = null;
	[SerializeField] string m_snd = null;

	public Loc title { get { return m_title; } }
	public Loc desc { get { return m_desc; } }
	public DateTime date { get { return m_date; } }
	public string sprite { get { return m_sprite; } }
	public string snd { get { return m_snd; } }
}
