// Stand-in for the Facebook SDK: init and login succeed for a local user, shares complete, graph calls answer empty; no network.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
	public static class FB
	{
		private const string LocalUserId = "local";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		/// <summary>
		/// Empty in this stub; the Facebook SDK logs an app activation event here.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null)
			{
				callback(new Result(new Dictionary<string, object> { { "postId", LocalUserId } }));
			}
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			if (callback != null)
			{
				// Every query gets an empty data list here without any request being sent; the
				// Facebook SDK sends the query to the Graph API.
				callback(new Result(new Dictionary<string, object> { { "data", new List<object>() } }));
			}
		}

		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IEnumerable<string> granted = IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : Enumerable.Empty<string>();
			AccessToken.CurrentAccessToken = new AccessToken(granted.Union(permissions ?? Enumerable.Empty<string>()).ToList());
			if (callback != null)
			{
				callback(new Result(new Dictionary<string, object> { { "user_id", LocalUserId }, { "granted_permissions", AccessToken.CurrentAccessToken.Permissions } }));
			}
		}
	}
}
