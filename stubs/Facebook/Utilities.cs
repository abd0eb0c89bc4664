// Stand-in for the Facebook SDK: list formatting for its log lines.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static class Utilities
	{
		public static string ToCommaSeparateList(IEnumerable<string> list)
		{
			return list == null ? string.Empty : string.Join(",", list);
		}
	}
}
