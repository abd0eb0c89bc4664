/*
 * Quest-tree walks: whether a rebuild goes down to the children, and which way an entry moves among
 * its siblings.
 */
public enum RECURSE
{
	NO,
	YES
}

public enum MOVE
{
	UP,
	DOWN
}
