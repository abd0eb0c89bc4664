/*
 * Axis indexes (X, Y, Z) and selection masks, one bit per axis (SELECT_X = 1 << X, ...). As
 * CollisionUtils uses it, Y and Z share their values with the X and Y selection bits.
 */
public enum AXIS
{
	X = 0,
	Y = 1,
	Z = 2,
	SELECT_Z = 1 << Z,
	SELECT_ALL = (1 << X) | (1 << Y) | (1 << Z)
}
