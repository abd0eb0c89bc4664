/*
 * Stores one editor color per quest state in a config asset; OnEnable fills in defaults when the
 * array is missing, and GetEditorColor indexes the array by the state's numeric value, falling
 * back to white when there is no instance.
 */
using System.Xml.Serialization;
using UnityEngine;
using Galnovo;
using System;

[System.Serializable]
public class QuestLogDisplayConfig : Config<QuestLogDisplayConfig>
{
	[SerializeField]
	Color[] m_editorColors = null;

	public static Color GetEditorColor(QuestEntry.STATE state)
	{
		QuestLogDisplayConfig instance = QuestLogDisplayConfig.Instance;
		return instance != null ? instance.m_editorColors[(int)state] : Color.white;
	}

	public void OnEnable()
	{
		if(m_editorColors == null)
		{
			// The array is sized to the number of STATE values so that every state has a slot; a
			// state not set below keeps the default Color value.
			m_editorColors = new Color[Enum.GetValues(typeof(QuestEntry.STATE)).Length];
			m_editorColors[(int)QuestEntry.STATE.AVAILABLE] = new Color(1f, 0.5f, 0f, 1f);
			m_editorColors[(int)QuestEntry.STATE.IN_PROGRESS] = new Color(0.7f, 1.0f, 0.7f, 1f);
			m_editorColors[(int)QuestEntry.STATE.COMPLETED] = new Color(0.2f, 1.0f, 0.2f, 1f);
		}
	}
}
