using System.Collections.Generic;

namespace Galnovo
{
	/*
	 * A comparer giving the reverse order of another.
	 */
	public class ComparerReverser<T> : IComparer<T>
	{
		private IComparer<T> m_comparer;

		public ComparerReverser(IComparer<T> comparer)
		{
			m_comparer = comparer;
		}

		public int Compare(T x, T y)
		{
			return m_comparer.Compare(y, x);
		}
	}
}
