/*
 * Swap extensions for List<T>, by index or by element, that do nothing for a null list or
 * out-of-range indices.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
	public static void Swap<T>(this List<T> list, int a, int b)
	{
		if (list != null && a >= 0 && a < list.Count && b >= 0 && b < list.Count)
		{
			T value = list[a];
			list[a] = list[b];
			list[b] = value;
		}
	}

	/// <summary>
	/// Uses each element's first index. If either element is absent, IndexOf gives -1 and the index
	/// overload leaves the list unchanged.
	/// </summary>
	public static void Swap<T>(this List<T> list, T lhs, T rhs)
	{
		if (list != null && lhs != null && rhs != null)
		{
			list.Swap(list.IndexOf(lhs), list.IndexOf(rhs));
		}
	}
}
