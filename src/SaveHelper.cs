/*
 * Runs one asynchronous save step on its own object, then calls m_callback when it succeeded or
 * m_errorCallback when it failed, and destroys the object. The steps: load the profiles (when
 * m_willLoadProfiles is set right after creation), load the active profile and its quest log, look
 * for a save of the active profile, fetch the cloud's save list, restore a slot from the cloud, or
 * restore every slot whose cloud copy is newer.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Galnovo;

public class SaveHelper : MonoBehaviour
{
	public delegate void SaveLoadCallback();

	public SaveLoadCallback m_callback;
	public SaveLoadCallback m_errorCallback;
	public bool m_willLoadProfiles;

	const int m_fetchOnly = -1;
	const int m_newerSlots = -2;

	bool m_running;

	void Start()
	{
		if (m_willLoadProfiles && !m_running)
		{
			Singleton<Profils>.Instance.Load();
			Finish(true);
		}
	}

	public void LoadActiveProfile()
	{
		Run(LoadActiveProfileStep());
	}

	public void HasSave()
	{
		Run(HasSaveStep());
	}

	public void GetInfoFromCloud()
	{
		Run(CloudStep(m_fetchOnly));
	}

	public void RestoreFromCloud(int slot)
	{
		Run(CloudStep(slot));
	}

	public void CheckAndRestoreFromCloud()
	{
		Run(CloudStep(m_newerSlots));
	}

	void Run(IEnumerator step)
	{
		m_running = true;
		StartCoroutine(step);
	}

	IEnumerator LoadActiveProfileStep()
	{
		yield return null;
		Profil profil = Profils.current;
		bool ok = profil != null;
		if (ok && !profil.isDebugProfil)
		{
			SaveManager saveManager = Singleton<SaveManager>.Instance;
			ok = File.Exists(profil.fullPath);
			if (ok)
			{
				Singleton<Profils>.Instance.LoadActiveProfil();
				MemoryStream stream = saveManager.m_loadedData;
				ok = profil.Deserialize(stream, new WrapFormatter());
				stream.Close();
			}
			if (ok)
				saveManager.LoadQuestLog();
		}
		Finish(ok);
	}

	IEnumerator HasSaveStep()
	{
		yield return null;
		SaveManager saveManager = Singleton<SaveManager>.Instance;
		bool isCorrupt = false;
		if (Profils.current != null)
			saveManager.HasSave(out isCorrupt);
		else
			saveManager.m_exists = false;
		Finish(!isCorrupt);
	}

	/// <summary> Fetches the cloud's save list, then restores the given slot, or each slot newer on the cloud. </summary>
	IEnumerator CloudStep(int slot)
	{
		yield return null;
		GenericCloudSave cloud = GenericCloudSave.Instance;
		if (cloud == null || !cloud.IsCloudEnabled())
		{
			Finish(false);
			yield break;
		}
		SaveManager saveManager = Singleton<SaveManager>.Instance;
		saveManager.RequestInfoFromCloud();
		while (saveManager.isLoading)
			yield return null;

		bool ok = true;
		if (slot >= 0)
		{
			bool done = false;
			cloud.LoadSavedGame(Profil.GetCloudSaveName(slot), Social.localUser, (SaveDataBundle bundle) =>
			{
				if (bundle != null)
					bundle.RestoreData();
				ok = bundle != null;
				done = true;
			});
			while (!done)
				yield return null;
		}
		else if (slot == m_newerSlots)
		{
			for (int i = 0; i < Profils.MAX - 1; ++i)
			{
				if (!saveManager.IsNewerOnCloud(i))
					continue;
				saveManager.LoadFromCloud(i);
				while (saveManager.isLoading)
					yield return null;
			}
			Singleton<Profils>.Instance.Load();
		}
		Finish(ok);
	}

	void Finish(bool success)
	{
		if (this == null)
			return;
		SaveLoadCallback callback = success ? m_callback : m_errorCallback;
		m_callback = m_errorCallback = null;
		Destroy(gameObject);
		if (callback != null)
			callback();
	}
}
