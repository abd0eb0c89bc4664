/*
 * iOS backend that passes each cloud operation to the static GKGameSave plugin. Fetch and load are
 * asynchronous: the constructor subscribes to GKGameSave's fetch-done and load-success events,
 * which call OnCloudFetch (raising OnDataFetched) and OnLoadSuccess (decoding the bytes and
 * handing the bundle to the stored callback).
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;

public class iOSCloudSave : GenericCloudSave
{
	/// <summary>
	/// Returns null when the shared instance is not an iOSCloudSave.
	/// </summary>
	public static new iOSCloudSave Instance { get { return GenericCloudSave.m_Instance as iOSCloudSave; } set { GenericCloudSave.m_Instance = value; } }

	Action<SaveDataBundle> m_onSaveLoadedCallback;

	public iOSCloudSave()
		: base()
	{
		GKGameSave.Instance.m_onFetchDone += OnCloudFetch;
		GKGameSave.Instance.m_onLoadSuccess += OnLoadSuccess;
	}

	~iOSCloudSave()
	{
		GKGameSave.Instance.m_onFetchDone -= OnCloudFetch;
		GKGameSave.Instance.m_onLoadSuccess -= OnLoadSuccess;
	}

	public override void FetchInfoFromCloud()
	{
		GKGameSave.FetchInfosFromCloud();
	}

	public override bool GetModificationDate(string cloudName, out DateTime date)
	{
		date = DateTime.MinValue;
		bool result = GKGameSave.FileExistIncloud(cloudName);
		if (result)
			date = GKGameSave.GetModificationDate(cloudName);
		return result;
	}

	void OnLoadSuccess(byte[] data)
	{
		var bundle = SaveDataBundle.FromByteArray(data);
		if (m_onSaveLoadedCallback != null)
			m_onSaveLoadedCallback(bundle);
	}

	public override void LoadSavedGame(string cloudName, ILocalUser user, Action<SaveDataBundle> onSaveLoadedCallback)
	{
		SaveDataBundle file = null;
		// Only one callback is kept, so if a second load starts before the first completes, both
		// results go to the newer callback.
		m_onSaveLoadedCallback = onSaveLoadedCallback;
		if (GKGameSave.FileExistIncloud(cloudName))
		{
			GKGameSave.LoadFromCloud(cloudName);
		}
		else if (onSaveLoadedCallback != null)
		{
			onSaveLoadedCallback(file);
		}
	}

	public override bool IsCloudEnabled()
	{
		return GKGameSave.IsCloudAvaiable();
	}

	protected override void CommitSaveToCloud(SaveDataBundle file, string cloudName, System.Action<bool> callback)
	{
		byte[] data = SaveDataBundle.ToByteArray(file);
		GKGameSave.SaveToCloud(data, cloudName);

		// Reports true as soon as SaveToCloud returns; the bool does not come from the plugin.
		if (callback != null)
			callback(true);
	}

	public override void DeleteFromCloud(string cloudName)
	{
		GKGameSave.DeleteFromCloud(cloudName);
	}
}
