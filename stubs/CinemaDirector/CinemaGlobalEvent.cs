// Stand-in for Cinema Director: a timeline event that its cutscene triggers once at its fire time.
using UnityEngine;

namespace CinemaDirector
{
	public abstract class CinemaGlobalEvent : MonoBehaviour
	{
		[SerializeField]
		private float firetime;

		public float Firetime
		{
			get { return firetime; }
			set { firetime = value; }
		}

		public abstract void Trigger();
	}
}
