/*
 * Cloud backend over Google Play Games saved games: each profile slot is one saved game holding a
 * SaveDataBundle, named by the slot's cloud name. FetchInfoFromCloud lists the saved games and
 * their modification times, which GetModificationDate then answers from. The cloud is on while the
 * player is signed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class AndroidGPGCloudSave : GenericCloudSave
{
	/// <summary>
	/// Metadata from the last successful fetch; a failed fetch keeps the previous list, and
	/// GetModificationDate searches only this list.
	/// </summary>
	List<ISavedGameMetadata> m_saves = new List<ISavedGameMetadata>();

	ISavedGameClient client { get { return PlayGamesPlatform.Instance.SavedGame; } }

	public override bool IsCloudEnabled()
	{
		return Social.localUser.authenticated;
	}

	public override void FetchInfoFromCloud()
	{
		// Reads from the network only; OnCloudFetch runs whether or not the fetch succeeded.
		client.FetchAllSavedGames(DataSource.ReadNetworkOnly, (SavedGameRequestStatus status, List<ISavedGameMetadata> saves) =>
		{
			if (status == SavedGameRequestStatus.Success)
				m_saves = saves;
			else
				Debug.LogError("[Cloud] Fetch failed: " + status);
			OnCloudFetch();
		});
	}

	public override bool GetModificationDate(string cloudName, out DateTime date)
	{
		// Matching is by filename; with no match, date is DateTime.MinValue and the result is
		// false.
		ISavedGameMetadata save = m_saves.Find(s => s.Filename == cloudName);
		date = save != null ? save.LastModifiedTimestamp : DateTime.MinValue;
		return save != null;
	}

	/// <summary>
	/// Opens the saved game by name and resolves conflicts in favour of the copy with the longest
	/// playtime; the callback gets null on any failure.
	/// </summary>
	void Open(string cloudName, Action<ISavedGameMetadata> callback)
	{
		client.OpenWithAutomaticConflictResolution(cloudName, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata save) =>
		{
			callback(status == SavedGameRequestStatus.Success ? save : null);
		});
	}

	public override void LoadSavedGame(string cloudName, ILocalUser user, Action<SaveDataBundle> onSaveLoadedCallback)
	{
		Open(cloudName, save =>
		{
			if (save == null)
			{
				onSaveLoadedCallback(null);
				return;
			}
			client.ReadBinaryData(save, (SavedGameRequestStatus status, byte[] data) =>
			{
				// A failed or empty read gives a null bundle, which is still stored as the current
				// bundle and passed on.
				SaveDataBundle bundle = status == SavedGameRequestStatus.Success && data.Length > 0 ? SaveDataBundle.FromByteArray(data) : null;
				m_currentSaveBundle = bundle;
				onSaveLoadedCallback(bundle);
			});
		});
	}

	protected override void CommitSaveToCloud(SaveDataBundle file, string fileName, Action<bool> callback)
	{
		Open(fileName, save =>
		{
			if (save == null)
			{
				callback(false);
				return;
			}
			// The description is set to the file name and the played time to the bundle's play
			// time, read as seconds.
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
				.WithUpdatedDescription(fileName)
				.WithUpdatedPlayedTime(TimeSpan.FromSeconds(file.m_PlayTime))
				.Build();
			// The callback reports only whether the commit succeeded.
			client.CommitUpdate(save, update, SaveDataBundle.ToByteArray(file), (SavedGameRequestStatus status, ISavedGameMetadata saved) =>
			{
				callback(status == SavedGameRequestStatus.Success);
			});
		});
	}

	public override void DeleteFromCloud(string cloudName)
	{
		// Deletion is tried only when the open succeeds, and no result is reported.
		Open(cloudName, save =>
		{
			if (save != null)
				client.Delete(save);
		});
	}
}
