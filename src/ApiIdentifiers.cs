/*
 * Static identifiers for ad networks, analytics, social, store and licensing services, read
 * directly by other components (ObbLoader passes googleAPIKey to the downloader). GetFacebookId
 * chooses a Facebook app id from the platform and the commercial version.
 */
using UnityEngine;

public class ApiIdentifiers
{
	public static string inmobiAccountId = "YOUR_INMOBI_ACCOUNT_ID";
	
	public static string inmobiStartInterPropId = "YOUR_INMOBI_INTERSTITIAL_PROP_ID";
	/// <summary>
	/// Placement ids are numeric and kept separate from the string property ids.
	/// </summary>
	public static long inmobiStartInterPlacementId = 0;
	
	public static string inmobiLoadingInterPropId = "YOUR_INMOBI_INTERSTITIAL_PROP_ID";
	public static long inmobiLoadingInterPlacementId = 0;
	
	public static string inmobiMenuBannerPropId = "YOUR_INMOBI_BANNER_PROP_ID";
	public static long inmobiMenuBannerPlacementId = 0;
	
	public static string inmobiPauseBannerPropId = "YOUR_INMOBI_BANNER_PROP_ID";
	public static long inmobiPauseBannerPlacementId = 0;

	public static string ggAdsStartInterId = "YOUR_ADMOB_START_INTERSTITIAL_ID";
	public static string ggAdsLoadingInterId = "YOUR_ADMOB_LOADING_INTERSTITIAL_ID";

	public static string ggAdsMenuBannerId = "YOUR_ADMOB_MENU_BANNER_ID";
	public static string ggAdsPauseBannerId = "YOUR_ADMOB_PAUSE_BANNER_ID";
	
	public static string twitterConsumerId = "YOUR_TWITTER_CONSUMER_KEY";
	public static string twitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
	
	public static string googleAnalyticsId = "YOUR_GOOGLE_ANALYTICS_ID";
	
	public static string facebookId = "YOUR_FACEBOOK_APP_ID_ANDROID_PREMIUM";
	
	/// <summary>
	/// A market: URI, which opens the store listing on Android.
	/// </summary>
	public static string rateNowID = "market://details?id=com.example.game";
	
	public static string chartboostId = "YOUR_CHARTBOOST_APP_ID";
	public static string chartboostSecret = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	public static string googleAPIKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	public static string googlePlayGamesAppId = "YOUR_GOOGLE_PLAY_GAMES_APP_ID";
	
	/// <summary>
	/// Matching is exact and case-sensitive. ("iOS", "FREEMIUM") returns the iOS freemium id, while
	/// ("ios", "PREMIUM") matches no branch and returns empty. PAYMIUM deliberately yields an empty
	/// id on every platform.
	/// </summary>
	public static string GetFacebookId(string platform, string version)
	{
		if(platform == "Android")
		{
			if(version == "PREMIUM")
				return "YOUR_FACEBOOK_APP_ID_ANDROID_PREMIUM";
			else if(version == "FREEMIUM")
				return "YOUR_FACEBOOK_APP_ID_ANDROID_FREEMIUM";
			else if(version == "PAYMIUM")
				return string.Empty;
		}
		else if(platform == "Amazon")
		{
			if(version == "PREMIUM")
				return "YOUR_FACEBOOK_APP_ID_AMAZON_PREMIUM";
			else if(version == "FREEMIUM")
				return "YOUR_FACEBOOK_APP_ID_AMAZON_FREEMIUM";
			else if(version == "PAYMIUM")
				return string.Empty;
		}
		else if(platform == "iOS")
		{
			if(version == "PREMIUM")
				return "YOUR_FACEBOOK_APP_ID_IOS_PREMIUM";
			else if(version == "FREEMIUM")
				return "YOUR_FACEBOOK_APP_ID_IOS_FREEMIUM";
			else if(version == "PAYMIUM")
				return string.Empty;
		}
		
		// Reached for unknown platforms, and for versions not listed under a known platform.
		return string.Empty;
	}
	
}
