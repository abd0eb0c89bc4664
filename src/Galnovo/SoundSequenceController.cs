/*
 * Play starts at index 0. Update polls the source every frame and, once its clip has stopped,
 * moves the index on and plays the next clip. The sequence therefore advances by polling rather
 * than through a callback.
 */
using UnityEngine;

namespace Galnovo
{
	/*
	 * Plays its clips one after the other on its AudioSource, from the first again when looping.
	 */
	public class SoundSequenceController : MonoBehaviour
	{
		public AudioClip[] clips;
		public bool loop;

		private AudioSource m_source;
		private int m_index = -1;

		public bool isPlaying { get { return m_index >= 0; } }

		public void Play()
		{
			m_index = 0;
			PlayCurrent();
		}

		public void Stop()
		{
			m_index = -1;
			if (m_source != null)
				m_source.Stop();
		}

		public float GetAudioTime()
		{
			return isPlaying && m_source != null ? m_source.time : 0f;
		}

		private void PlayCurrent()
		{
			if (clips == null || m_index >= clips.Length)
			{
				// Past the end of the list, the index wraps to 0 when loop is set and there are
				// clips, otherwise it becomes -1 (stopped). For example, with 3 clips, index 3
				// becomes 0 or -1.
				m_index = loop && clips != null && clips.Length > 0 ? 0 : -1;
				if (m_index < 0)
					return;
			}
			if (m_source == null)
				m_source = GetComponent<AudioSource>();
			if (m_source == null)
				m_source = gameObject.AddComponent<AudioSource>();
			m_source.clip = clips[m_index];
			m_source.Play();
		}

		private void Update()
		{
			if (isPlaying && m_source != null && !m_source.isPlaying)
			{
				m_index++;
				PlayCurrent();
			}
		}
	}
}
