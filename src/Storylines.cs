/*
 * Profile slots with a fixed role: Discard is the last slot, the debug profile's, whose progress is
 * not kept.
 */
public static class Storylines
{
	public const int Discard = Profils.MAX - 1;
}
