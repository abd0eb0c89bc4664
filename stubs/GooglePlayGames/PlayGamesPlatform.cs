// Stand-in for Google Play Games: the platform signs the local player in, records achievements (as the engine's local platform does) and keeps saved games as files.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		private static PlayGamesPlatform s_instance;

		private ISavedGameClient m_savedGame = new LocalSavedGameClient();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return s_instance ?? (s_instance = new PlayGamesPlatform()); }
		}

		public ISavedGameClient SavedGame
		{
			get { return m_savedGame; }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}
	}
}
