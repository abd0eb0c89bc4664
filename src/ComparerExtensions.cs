/*
 * Extension that wraps a comparer in a ComparerReverser.
 */
using System.Collections.Generic;
using Galnovo;

public static class ComparerExtensions
{
    public static IComparer<T> Reverse<T>( this IComparer<T> comparer )
    {
        // A null comparer is checked here before it is wrapped.
        Assertion.Check( null != comparer, "Null parameter" );

        return new ComparerReverser<T>( comparer );
    }
}
