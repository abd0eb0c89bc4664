// Stand-in for the Facebook SDK: the local user's token with the permissions granted so far.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; set; }

		public IEnumerable<string> Permissions { get; private set; }

		public AccessToken(IEnumerable<string> permissions)
		{
			Permissions = permissions;
		}
	}
}
