/*
 * The game's settings asset (Resources/GameConfiguration/GameConfiguration): the offered text
 * languages and voices (codes such as "EN"), automatic play for unattended runs, the automatic
 * help refill, tutorials and saving options, and one PlatformConfig per platform type.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConfiguration : Config<GameConfiguration>
{
	public List<string> m_availableLanguages = new List<string>();
	[SerializeField] List<string> m_availableVoices = new List<string>();
	[SerializeField] List<PlatformConfig> m_platforms = new List<PlatformConfig>();
	[SerializeField] float m_autoHelpRefillDuration = 0;

	public bool autoPlayMode;
	public float autoPlayTimeScale = 1;
	public bool noImportantMessage;
	public bool freeAutoHelpRefill;
	public bool disableTutorials;
	public bool securedSave;

	public List<string> availableLanguages { get { return m_availableLanguages; } }
	public List<string> availableVoices { get { return m_availableVoices; } }

	/// <summary> Seconds the automatic help gauge takes to refill; 0 or less: it does not refill over time. </summary>
	public static float autoHelpRefillDuration { get { return Instance != null ? Instance.m_autoHelpRefillDuration : 0; } }

	/// <summary> The settings of the platform the game runs on, null when the asset has none. </summary>
	public static PlatformConfig platformSpecific
	{
		get { return Instance != null ? Instance.m_platforms.Find(p => p.platform == QASettings.platformType) : null; }
	}
}
