// Stand-in for A* Pathfinding: a path from start to end, the straight line, handed to its callback once done.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();

		private Vector3 m_start;
		private Vector3 m_end;
		private OnPathDelegate m_callback;
		private bool m_done;

		public Path(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			m_start = start;
			m_end = end;
			m_callback = callback;
		}

		public void Complete()
		{
			if (m_done)
			{
				return;
			}
			m_done = true;
			vectorPath.Add(m_start);
			vectorPath.Add(m_end);
			if (m_callback != null)
			{
				m_callback(this);
			}
		}
	}
}
