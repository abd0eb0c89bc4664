// Stand-in for Unity (UnityEngine): audio sources play a clip for its length in real time (a placeholder clip lasts 0 s); no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		bool m_playing, m_paused;
		float m_pos, m_stamp;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		static float Now { get { return Time.realtimeSinceStartup; } }

		float Position { get { return m_pos + (m_playing && !m_paused ? Now - m_stamp : 0f); } }

		public bool isPlaying
		{
			get { return m_playing && !m_paused && clip != null && (loop ? clip.length > 0f : Position < clip.length); }
		}

		public float time
		{
			get
			{
				float len = clip != null ? clip.length : 0f;
				return len <= 0f ? 0f : loop ? Position % len : Mathf.Min(Position, len);
			}
		}

		/// <summary>
		/// Only starts the clock here; Unity also plays the clip's sound.
		/// </summary>
		public void Play()
		{
			m_playing = true;
			m_paused = false;
			m_pos = 0f;
			m_stamp = Now;
		}

		public void Stop()
		{
			m_playing = m_paused = false;
			m_pos = 0f;
		}

		public void Pause()
		{
			if (m_playing && !m_paused)
			{
				m_pos = Position;
				m_paused = true;
			}
		}

		public void UnPause()
		{
			if (m_paused)
			{
				m_paused = false;
				m_stamp = Now;
			}
		}
	}
}
