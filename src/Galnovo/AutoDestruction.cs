/*
 * Removes its GameObject once m_duration seconds of frame time have passed since Start.
 */
using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// A simple script which will destroy the game object "attached" to him after a certain duration.
	/// </summary>
	[AddComponentMenu("Scripts/Auto-Destruction")]
	public class AutoDestruction : MonoBehaviour
	{
		// Duration of the GameObject.
		[SerializeField] float m_duration;
		// Time left until the destruction.
		float m_timeLeft;

		/// <summary>
		/// Resets the timer on this script.
		/// </summary>
		void Start(){
			// The countdown begins in Start, so a duration of zero or less destroys the object on
			// its first Update.
			m_timeLeft = m_duration;
		}

		/// <summary>
		/// Counts down and destroys the game object when the time is up.
		/// </summary>
		void Update () {
			m_timeLeft -= Time.deltaTime;
			if(m_timeLeft <= 0) {
                Destroy(gameObject);
			}
		}
	}
}
