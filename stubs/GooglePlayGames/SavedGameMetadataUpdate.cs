// Stand-in for Google Play Games: the description and played time a commit writes into a saved game's metadata.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public class SavedGameMetadataUpdate
	{
		public string UpdatedDescription { get; private set; }
		public TimeSpan? UpdatedPlayedTime { get; private set; }

		public class Builder
		{
			private SavedGameMetadataUpdate m_update = new SavedGameMetadataUpdate();

			public Builder WithUpdatedDescription(string description)
			{
				m_update.UpdatedDescription = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
			{
				m_update.UpdatedPlayedTime = playedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return m_update;
			}
		}
	}
}
