/*
 * The first overload reads prop as a bit index (prop 3 tests mask 8), while the second ANDs both
 * values as masks.
 */
using UnityEngine;
using Galnovo;

public static class ABC_EnumExtensions
{
    public static bool HasProperty(this EABCUIFlags member, EABCUIFlags prop)
    {
		return ((int)member & (1 << (int)prop)) != 0;
    }

	public static bool HasProperty(this EABCUIStateFlags member, EABCUIStateFlags prop)
	{
		int result = (int)member & (int)prop;
		return result != 0;
	}
}
