/*
 * Base cloud-save backend: the static Instance holds whichever backend is active, and each virtual
 * operation here only logs an error and then completes with a failure value (InternalError, null,
 * false or DateTime.MinValue), so callers always get their callback even on a platform with no
 * override. Subclasses call OnCloudFetch when a platform fetch finishes, which raises
 * OnDataFetched.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;


public class GenericCloudSave
{
	protected SaveDataBundle m_currentSaveBundle;

	protected static GenericCloudSave m_Instance = null;
	/// <summary>
	/// Shared by all backends; iOSCloudSave hides this property but reads and writes the same
	/// field, so the instance assigned last is the one every caller gets.
	/// </summary>
	public static GenericCloudSave Instance{ get{ return m_Instance; } set{ m_Instance = value;}}
	public SaveDataBundle CurrentSave{ get{ return m_currentSaveBundle; }}

	public System.Action OnSaveGameSelected;
	public System.Action<SaveDataBundle> OnSaveLoaded;

	public System.Action OnDataFetched;

	public virtual void ShowSaveSystemUI( ILocalUser user, System.Action<SelectUIStatus, ISavedGameMetadata> callback)
	{
		Debug.LogError("[Cloud] ShowSaveSystemUI not implemented");
		if (callback != null)
			callback(SelectUIStatus.InternalError, null);
	}

	protected virtual void CreateNewSave(ISavedGameMetadata save, Action<ISavedGameMetadata> saveCreatedCallback)
	{
		Debug.LogError("[Cloud] CreateNewSave not implemented");
		if (saveCreatedCallback != null)
			saveCreatedCallback(null);
	}

	protected virtual void OpenSavedGame(ISavedGameMetadata savedGame, Action<ISavedGameMetadata> callback)
	{
		Debug.LogError("[Cloud] OpenSavedGame not implemented");
		if (callback != null)
			callback(null);
	}

	public virtual void LoadSavedGame(string cloudName, ILocalUser user, Action<SaveDataBundle> onSaveLoadedCallback)
	{
		Debug.LogError("[Cloud] LoadSavedGame not implemented");
		if (onSaveLoadedCallback != null)
			onSaveLoadedCallback(null);
	}

	/// <summary>
	/// Public entry for uploads; it only forwards to CommitSaveToCloud, so the upload and the
	/// callback's bool both come from the override.
	/// </summary>
	public void SaveGame( SaveDataBundle file, string cloudName, System.Action<bool> callback)
	{
		CommitSaveToCloud(file, cloudName, callback);
	}

	protected virtual void CommitSaveToCloud( SaveDataBundle file, string fileName, Action<bool> callback)
	{
		Debug.LogError("[Cloud] CommitSaveToCloud not implemented");
		if (callback != null)
			callback(false);
	}



	public virtual void FetchInfoFromCloud()
	{
		Debug.LogError("[Cloud] FetchInfoFromCloud not implemented");
		// Raising the event even without a backend lets code waiting on OnDataFetched carry on.
		OnCloudFetch();
	}

	protected void OnCloudFetch()
	{
		Debug.Log("[Cloud] OnCloudFetch");
		if (OnDataFetched != null)
			OnDataFetched();
	}

	public virtual bool GetModificationDate( string cloudName, out DateTime date)
	{
		Debug.LogError("[Cloud] GetModificationDate not implemented");
		date = DateTime.MinValue;
		return false;
	}

	public virtual void DeleteFromCloud(string cloudName)
	{
		Debug.LogError("[Cloud] DeleteFromCloud not implemented");
	}

	public virtual bool IsCloudEnabled()
	{
		return true;
	}
}
