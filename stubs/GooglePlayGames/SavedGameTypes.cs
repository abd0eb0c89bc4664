// Stand-in for Google Play Games: the saved-games client interface, its metadata and its statuses.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Google Play Games also has timeout and authentication errors, with Success as 1 and the
	/// errors negative; in this stub the three values run from 0.
	/// </summary>
	public enum SavedGameRequestStatus
	{
		Success,
		InternalError,
		BadInputError
	}

	public enum SelectUIStatus
	{
		SavedGameSelected,
		UserClosedUI,
		InternalError
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
		UseMostRecentlySaved
	}

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
		DateTime LastModifiedTimestamp { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void Delete(ISavedGameMetadata metadata);
		void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
	}
}
