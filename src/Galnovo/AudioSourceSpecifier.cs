/*
 * Puts the AudioSource beside it in a sound category: its volume as set on the source is scaled by
 * the category's volume, and the category's pause stops and resumes it.
 */
using UnityEngine;

namespace Galnovo
{
	[RequireComponent(typeof(AudioSource))]
	public class AudioSourceSpecifier : MonoBehaviour
	{
		public AudioSourceCategory category = AudioSourceCategory.SFX;

		AudioSource m_source;
		float m_volume = 1f;
		bool m_paused;

		void Awake()
		{
			m_source = GetComponent<AudioSource>();
			if (m_source != null)
				m_volume = m_source.volume;
			ApplyVolume();
		}

		public void ApplyVolume()
		{
			if (m_source != null)
				m_source.volume = m_volume * AudioSourceManager.GetVolume(category);
		}

		public void Pause(bool pause)
		{
			if (m_source == null || pause == m_paused)
				return;
			m_paused = pause;
			if (pause)
				m_source.Pause();
			else
				m_source.UnPause();
		}
	}
}
