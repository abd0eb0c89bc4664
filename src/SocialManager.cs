/*
 * Sets up Google Play Games with saved games enabled, signs the user in and reports achievements
 * at full progress. Init must run before LogIn or UnlockAchievement, because it registers the
 * platform that Social calls go through. After a successful login, the achievement descriptions
 * are loaded and written to the on-screen log.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialManager
{
	public void Init()
	{
		OnScreenLog.Log("[Social] Using Google Play Games", "Social", true);

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();

		// InitializeInstance has to come before Activate so the activated platform uses this
		// configuration.
		PlayGamesPlatform.InitializeInstance(config);
		
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		
		LogIn();
	}
	
	public void LogIn()
	{
		Social.localUser.Authenticate((bool success) =>
		{
			if (success)
			{
				OnScreenLog.Log("[Social] You've successfully logged in", "Social", true);
				
				Social.LoadAchievementDescriptions(descriptions =>
				{
					// An empty description array is reported as a load failure.
					if (descriptions.Length > 0)
					{
						OnScreenLog.Log("[Social] Got " + descriptions.Length + " achievement descriptions", "Social", true);
						string logDescriptions = "Achievement Descriptions:\n";
						foreach (var description in descriptions)
						{
							logDescriptions += "\t" + description.id + " " +
								description.title + " " +
									description.unachievedDescription + "\n";
						}
						
						OnScreenLog.Log("[Social] " + logDescriptions, "Social", true);
					}
					else
					{
						OnScreenLog.Log("[Social] Failed to load achievement descriptions", "Social", true);
					}
				});
			}
			else
			{
				OnScreenLog.Log("[Social] Login failed for some reason", "Social", true);
				OnScreenLog.Log("[Social] Name: " + Social.localUser.userName, "Social", true);
			}
		});
	}

	void serviceNotReadyHandler(string error)
	{
		OnScreenLog.Log("[Social] Service is not ready", "Social", true);
	}
	
	void serviceReadyHandler()
	{
		OnScreenLog.Log("[Social] Service is ready", "Social", true);
	}
	
	void updateAchievementSucceeded (string achievementId)
	{
		OnScreenLog.Log("[Social] Achievement unlocked.", "Social", true);
	}
	
	void updateAchievementFailed(string achievementId, string error)
	{
		OnScreenLog.Log("[Social] Failed to unlock achievement.", "Social", true);
	}

	public void UnlockAchievement(string achievement)
	{
		Debug.Log("[Trophy] " + achievement + " - Auth : " + Social.localUser.authenticated);
		// Without authentication the report is skipped, with only the debug log recording it.
		if(Social.localUser.authenticated)
		{
			// Progress 100 marks the achievement as fully unlocked.
			Social.ReportProgress(achievement, 100.0f, (success) =>
			{
				if (success)
				{
					OnScreenLog.Log("[Trophy] Achievement unlocked!", "Trophy", true);
				}
				else
				{
					OnScreenLog.Log("[Trophy] Failed to unlock achievement", "Trophy", true);
				}
			});
		}
	}
}
