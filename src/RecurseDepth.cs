/// <summary>
/// Tracks recursion depth. The max constructor starts at level zero, and the copy constructor makes
/// the next level down. maxLevelReached is set once the current level reaches the maximum; with a
/// max of 2, this happens after two nested copies.
/// </summary>
public struct RecurseDepth
{
	public int		curLevel;
	public int		maxLevel;
	public bool		maxLevelReached;

	public RecurseDepth(int max) 
	{ 
		curLevel		= 0; 
		maxLevel		= max; 
		maxLevelReached = curLevel >= maxLevel;
	}

	public RecurseDepth(RecurseDepth depth) 
	{ 
		curLevel		= depth.curLevel + 1; 
		maxLevel		= depth.maxLevel; 
		maxLevelReached = curLevel >= maxLevel;
	}
}
