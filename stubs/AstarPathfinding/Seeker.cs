// Stand-in for A* Pathfinding: starts a path for its object; the path completes on the next frame or when waited for.
using UnityEngine;
using Pathfinding;

public class Seeker : MonoBehaviour
{
	private Path m_path;

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
	{
		m_path = new Path(start, end, callback);
		return m_path;
	}

	private void Update()
	{
		if (m_path != null)
		{
			m_path.Complete();
			m_path = null;
		}
	}
}
