using UnityEngine;

namespace AC
{
	public partial class Player
	{
		// Stops at once: no path left and no speed kept.
		public void ForceStop()
		{
			EndPath();
			Rigidbody body = rigidBody;
			if (body != null)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
		}
	}
}
