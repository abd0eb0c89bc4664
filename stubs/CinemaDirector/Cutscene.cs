// Stand-in for Cinema Director: a cutscene that plays over frames, pauses, skips and stops, and triggers its child events at their fire times.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CinemaDirector
{
	public class Cutscene : MonoBehaviour
	{
		public enum CutsceneState
		{
			Inactive,
			Playing,
			Paused
		}

		[SerializeField]
		private float duration = 30f;

		private float m_runningTime;
		private CutsceneState m_state = CutsceneState.Inactive;
		private List<CinemaGlobalEvent> m_fired = new List<CinemaGlobalEvent>();

		public float Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		public float RunningTime
		{
			get { return m_runningTime; }
		}

		public CutsceneState State
		{
			get { return m_state; }
		}

		public void Play()
		{
			if (m_state == CutsceneState.Inactive)
			{
				m_runningTime = 0f;
				m_fired.Clear();
			}
			m_state = CutsceneState.Playing;
		}

		public void Pause()
		{
			if (m_state == CutsceneState.Playing)
			{
				m_state = CutsceneState.Paused;
			}
		}

		public void Skip()
		{
			if (m_state != CutsceneState.Inactive)
			{
				Advance(duration);
			}
		}

		public void Stop()
		{
			m_state = CutsceneState.Inactive;
			m_runningTime = 0f;
			m_fired.Clear();
		}

		private void Update()
		{
			if (m_state == CutsceneState.Playing)
			{
				Advance(m_runningTime + Time.deltaTime);
			}
		}

		/// <summary>
		/// Events are taken from all children on each step, with no tracks or track groups. Cinema
		/// Director reaches its timeline items through the cutscene's track groups and tracks.
		/// </summary>
		private void Advance(float time)
		{
			m_runningTime = Mathf.Min(time, duration);
			foreach (CinemaGlobalEvent evt in GetComponentsInChildren<CinemaGlobalEvent>().OrderBy(e => e.Firetime))
			{
				if (evt.Firetime <= m_runningTime && !m_fired.Contains(evt))
				{
					m_fired.Add(evt);
					evt.Trigger();
				}
			}
			if (m_runningTime >= duration)
			{
				m_state = CutsceneState.Inactive;
			}
		}
	}
}
