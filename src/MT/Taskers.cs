using System;
using UnityEngine;

namespace MT
{
	public static class Alignement 
	{
		public static int Align(int value, int align)
		{
			// Rounds value up to a multiple of align, which must be a power of two; for example,
			// Align(100, 16) gives 115 & ~15 = 112.
			return (value + (align -1)) & ~(align -1);
		}
		
		public static bool IsPowerOfTwo(int value)
		{
			// Subtraction binds tighter than &, so this tests value & (value - 1); it also returns
			// true for 0.
			return ((value & value-1) == 0);
		}	
	}
	
	public static class Params 
	{
		public static bool Get<T>(out T param, T defaultValue, int index, params object[] paramsList)
		{
			// The runtime type must match T exactly: subclasses and numeric conversions are
			// refused. For example, asking for int from a long logs an error and returns the
			// default value with false.
			if(paramsList != null && index < paramsList.Length && paramsList[index] != null) {
				System.Type type = typeof(T);
				System.Type paramType = paramsList[index].GetType();
				if(paramType == type) {
					param = (T) paramsList[index];
					return true;
				} else {
					Debug.LogError("Param "+index+" invalid type - had:"+paramType+" expected:"+type);
				}
			}
			
			param = defaultValue;
			return false;
		}
		
		public static bool Get<T>(out T param, int index, params object[] paramsList)
		{
			return Get(out param, default(T), index, paramsList);
		}	
	}

}
