/*
 * Wraps the Facebook SDK for login, link sharing and a page-like check, replaying whichever action
 * a missing permission interrupted. Each public action first calls CheckLogin; if that fails, it
 * records itself in lastRequest and calls Login, and HandleLoginFacebookResult re-runs the
 * recorded action after a successful login. The three OnSharedSucceed delegates are one-shot: each
 * is cleared just before it is invoked. Like opens the page in the browser and sets a flag, and
 * OnApplicationPause queries the user's likes when the app resumes.
 */
using UnityEngine;
using System.Collections.Generic;

using Facebook.Unity;
using Facebook.MiniJSON;
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;

public class ABCFacebookManager : Galnovo.SingletonMonoBehaviour<ABCFacebookManager>
{
	public delegate void OnSharedSucceed();
	 
	public enum FBActivity
	{
		None,
		ShareApp,
		ShareEnd,
		ShareTrophy,
		Like
	}

	/// <summary>
	/// One-shot callbacks: the handlers null each field before invoking it, so a callback that
	/// registers itself again is kept for the next success.
	/// </summary>
	OnSharedSucceed m_sharedDelegate, m_likeDelegate, m_loginDelegate;

	/// <summary>
	/// The action to replay after login; a later request overwrites an earlier one that is still
	/// pending.
	/// </summary>
	FBActivity lastRequest;
	/// <summary>
	/// Kept so ShareTrophy can be re-run with the same keys after a login round-trip.
	/// </summary>
	string ach_title, ach_desc;
	/// <summary>
	/// Set by Like and consumed by the next resume in OnApplicationPause, so the likes query runs
	/// once per page visit.
	/// </summary>
	bool m_CheckFBLike = false;

	public Action<bool>		m_resultCallback	= null;

	/// <summary>
	/// For Share APP
	/// </summary>
	public OnSharedSucceed sharedDelegate
	{
		get { return m_sharedDelegate; }
		set { m_sharedDelegate = value; }
	}

	/// <summary>
	/// For open FB page
	/// </summary>
	public OnSharedSucceed likeDelegate
	{
		get { return m_likeDelegate; }
		set { m_likeDelegate = value; }
	}

	/// <summary>
	/// For login
	/// </summary>
	public OnSharedSucceed loginDelegate
	{
		get { return m_loginDelegate; }
		set { m_loginDelegate = value; }
	}

	public void Init()
	{
		if (!FB.IsInitialized)
		{
			// OnHideUnity is passed as the SDK's hide callback, so the game freezes while Facebook
			// UI covers it.
			FB.Init(OnFacebookInitComplete, OnHideUnity);
		}
		else
		{
			FB.ActivateApp();
		}
	}

	private void OnFacebookInitComplete()
	{
		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
			// Continue with Facebook SDK
			Debug.Log("Facebook : OnInitComplete Called");
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// True only if logged in and every requested permission is already granted. For example,
	/// asking for publish_actions with a token holding only public_profile leaves one item after
	/// Except, so the result is false. An empty request while logged in gives true.
	/// </summary>
	public bool CheckLogin(params string[] permissions)
	{
		if (FB.IsLoggedIn)
		{
			var currentToken = AccessToken.CurrentAccessToken;

			// Check currentToken.Permissions contains requested permission
			var s = permissions.Except(currentToken.Permissions);
			if (s.Count() > 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		else
			return false;
	}

	public void Login(params string[] permissions)
	{
		Debug.Log("[Facebook] Request Login for permission " + Facebook.Unity.Utilities.ToCommaSeparateList(permissions));

		// When already logged in, only the missing permissions are requested; if none are missing,
		// no login runs and no result handler fires.
		var requestedPermissions = permissions.ToList();
		if (FB.IsLoggedIn)
		{
			var currentToken = AccessToken.CurrentAccessToken;

			// Check currentToken.Permissions contains requested permission
			// Then remove from requestedPermissions

			requestedPermissions = permissions.Except(currentToken.Permissions).ToList();
		}

		if (requestedPermissions.Count() > 0)
		{
			// The presence of user_likes sends the whole list through the read-permission login;
			// any other list goes through the publish login.
			if (requestedPermissions.Contains("user_likes"))
				FB.LogInWithReadPermissions(requestedPermissions.ToList(), this.HandleLoginFacebookResult);
			else
				FB.LogInWithPublishPermissions(requestedPermissions.ToList(), this.HandleLoginFacebookResult);
		}
	}

	public void Logout()
	{
		FB.LogOut();
	}
	
	public void Share()
	{
		if (CheckLogin("publish_actions"))
		{
			// Only this share path fires sharedDelegate; ShareEndGame and ShareTrophy use
			// HandleFacebookResult, which only logs.
			FacebookDelegate<IShareResult> doShare = HandleShareFacebookResult;
			FB.ShareLink(new Uri("http://www.game.example/"),string.Empty,string.Empty,callback:doShare);
		}
		else
		{
			lastRequest = FBActivity.ShareApp;
			Login("publish_actions");
		}
	}

	public void ShareEndGame()
	{
		if (CheckLogin("publish_actions"))
		{
			FacebookDelegate<IShareResult> doShare = HandleFacebookResult;
			FB.ShareLink(new Uri("http://www.game.example/"),LocalizationManager.GetTranslationByKey("menu_ase_facebook_fin"),
                         string.Empty,
                         callback: doShare);
		}
		else
		{
			lastRequest = FBActivity.ShareEnd;
			Login("publish_actions");
		}
	}

	public void Like()
	{
		if (CheckLogin("user_likes"))
		{
			m_CheckFBLike = true;
			Application.OpenURL("https://www.facebook.com/example.publisher");
		}
		else
		{
			lastRequest = FBActivity.Like;
			Login("user_likes");
		}
	}

	public void ShareTrophy(string _ach_title, string _ach_desc)
	{
		ach_title = _ach_title;
		ach_desc = _ach_desc;

		if(CheckLogin("publish_actions"))
		{
			// The integer Range excludes its upper bound, so index is 1, 2 or 3 and picks one of
			// three trophy text keys; the translated title fills that template's placeholder.
			int index = UnityEngine.Random.Range(1, 4);
			
			FacebookDelegate<IShareResult> doShare = HandleFacebookResult;
			FB.ShareLink(new Uri("http://www.game.example/"),
                         string.Format(LocalizationManager.GetTranslationByKey("menu_ase_facebook_trophy" + index.ToString()),LocalizationManager.GetTranslationByKey(_ach_title)),
                         LocalizationManager.GetTranslationByKey(_ach_desc),
                         callback: doShare);

		}
		else
		{
			lastRequest = FBActivity.ShareTrophy;
			Login("publish_actions");
		}
	}

	protected void HandleFacebookResult(IResult result)
	{
		if (result == null)
		{
			Debug.Log("Facebook : Null Response");
			return;
		}

		// Error is checked before Cancelled, so a result carrying both is reported as an error.
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Facebook : Error - " + result.Error);
		}
		else if (result.Cancelled)
		{
			Debug.Log("Facebook : Cancel");
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log("Facebook : Success - " + result.RawResult);
		}
		else
		{
			Debug.Log("Facebook : Empty Response");
		}
	}

	protected void HandleLoginFacebookResult(IResult result)
	{
		if (result == null)
		{
			Debug.Log("Facebook Login: Null Response");
			return;
		}

		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Facebook Login: Error - " + result.Error);
		}
		else if (result.Cancelled)
		{
			Debug.Log("Facebook Login: Cancel");
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log("Facebook Login: Success - " + result.RawResult);

			// Cleared before replaying so a later, unrelated login does not repeat the action; if
			// the replay still lacks permissions, it sets lastRequest again itself.
			FBActivity request = lastRequest;
			lastRequest = FBActivity.None;

			if (request == FBActivity.ShareApp)
			{
				Share();
			}
			else if (request == FBActivity.ShareEnd)
			{
				ShareEndGame();
			}
			else if (request == FBActivity.ShareTrophy)
			{
				ShareTrophy(ach_title, ach_desc);
			}
			else if (request == FBActivity.Like)
			{
				Like();
			}

			// Runs after the replayed action has been started, and only on a non-empty success.
			if(m_loginDelegate != null)
			{
				OnSharedSucceed prevDelegate = m_loginDelegate;
				m_loginDelegate = null;
				prevDelegate();
			}
		}
		else
		{
			Debug.Log("Facebook Login: Empty Response");
		}
	}

	protected void HandleShareFacebookResult(IResult result)
	{
		if (result == null)
		{
			Debug.Log("Facebook Share: Null Response");
			return;
		}

		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Facebook Share: Error - " + result.Error);
		}
		else if (result.Cancelled)
		{
			Debug.Log("Facebook Share: Cancel");
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			Debug.Log("Facebook Share: Success - " + result.RawResult);

			if(m_sharedDelegate != null)
			{
				OnSharedSucceed prevDelegate = m_sharedDelegate;
				m_sharedDelegate = null;
				prevDelegate();
			}
		}
		else
		{
			Debug.Log("Facebook Share: Empty Response");
		}
	}

	void OnApplicationPause(bool pause)
	{
		if(!pause && m_CheckFBLike)
		{
			m_CheckFBLike = false;
			Debug.Log("[Facebook] Check if liked");
			if(FB.IsLoggedIn)
			{
				// The likes query needs the user_likes grant that Like requested before opening
				// the page.
				FB.API("/me/likes", HttpMethod.GET, delegate(IGraphResult result) 
				{ 
					if(!string.IsNullOrEmpty(result.Error))
						Debug.Log("[Facebook] Retrieving likes error : " + result.Error);
					else
					{
						Debug.Log("[Facebook] Graph result : " + result.RawResult);
						
						// The response is read as a "data" list of dictionaries, and each entry's
						// "id" is compared with the page id; the delegate is cleared on the first
						// match, so later matches cannot fire it again.
						var likePages = result.ResultDictionary["data"] as List<object>;
						foreach (Dictionary<string, object> page in likePages)
						{
							if (page["id"] as string == "YOUR_FACEBOOK_PAGE_ID")
							{
								Debug.Log("[Facebook] User has liked");

								if(m_likeDelegate != null)
								{
									OnSharedSucceed prevDelegate = m_likeDelegate;
									m_likeDelegate = null;
									prevDelegate();
								}
							}
						}
					}
				});
			}
		}
	}
}
