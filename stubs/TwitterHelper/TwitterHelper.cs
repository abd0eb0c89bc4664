// Stand-in for the Twitter helper: unavailable, every login fails.
using System;
using System.Net;

public class TwitterHelper
{
	public static readonly TwitterHelper Inst = new TwitterHelper();

	public void Login(Action onSuccess, Action<string> onError)
	{
		if (onError != null)
		{
			onError("Twitter is not available");
		}
	}

	public bool IsFollowing(string user, out HttpStatusCode status)
	{
		status = HttpStatusCode.ServiceUnavailable;
		return false;
	}

	public bool FollowUsers(string users, bool notify, out HttpStatusCode status)
	{
		status = HttpStatusCode.ServiceUnavailable;
		return false;
	}
}
