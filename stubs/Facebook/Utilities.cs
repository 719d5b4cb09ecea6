// Stand-in for the Facebook SDK for Unity: Utilities.ToCommaSeparateList.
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
