/*
 * Fill and membership helpers for arrays.
 */
using UnityEngine;

public static class ArrayExtensions
{
    public static void Populate<T>( this T[] a_array, T a_value )
    {
        for (int i = 0; i < a_array.Length; ++i)
        { 
            a_array[i] = a_value;
        }
    }

    /// <summary>
    /// Uses object.Equals, so null matches null. A null array throws.
    /// </summary>
    public static bool Contains<T>( this T[] a_array, T a_value )
    {
        int i = 0;
        while (i < a_array.Length && !object.Equals(a_array[i], a_value))
        {
            ++i;
        }

        // True only when the loop stopped on a match before the end.
        return (i < a_array.Length);
    }
}
