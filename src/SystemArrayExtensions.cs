/*
 * Extension that reports whether a Type array holds a given type using ==; a null array gives
 * false.
 */
using UnityEngine;
using Galnovo;
using System;

public static class SystemArrayExtensions
{
	public static bool Contains(this Type[] array, Type type)
	{
		int size = array != null ? array.Length : 0;
		for(int i = 0 ; i < size ; i++)
		{
			if(array[i] == type)
				return true;
		}

		return false;
	}
}
