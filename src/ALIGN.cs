/*
 * Integer alignment: rounding up to a multiple, and the shift of the power of two that holds a value.
 */
public static class ALIGN
{
	/// <summary> The smallest shift s with (1 &lt;&lt; s) &gt;= value, e.g. 5 for 32 and 6 for 33. </summary>
	public static int GetNearestPow2AlignementShift(int value)
	{
		int shift = 0;
		while ((1 << shift) < value)
			++shift;
		return shift;
	}

	/// <summary> value rounded up to a multiple of alignment, e.g. Align(33, 32) is 64. </summary>
	public static int Align(int value, int alignment)
	{
		return (value + alignment - 1) / alignment * alignment;
	}
}
