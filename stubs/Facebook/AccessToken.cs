// Stand-in for the Facebook SDK for Unity: the access token of the logged-in player.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public class AccessToken
	{
		/// <summary>
		/// null until a login.
		/// </summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public IEnumerable<string> Permissions { get; private set; }

		internal AccessToken(IEnumerable<string> permissions)
		{
			Permissions = permissions;
		}

		internal static void Reset()
		{
			CurrentAccessToken = null;
		}
	}
}
