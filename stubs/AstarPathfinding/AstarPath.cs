// Stand-in for A* Pathfinding: waiting for a path completes it at once.
using Pathfinding;

public static class AstarPath
{
	public static void WaitForPath(Path path)
	{
		path.Complete();
	}
}
