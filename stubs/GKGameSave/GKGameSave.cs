// Stand-in for the iOS cloud bridge: the cloud is unavailable and holds no file; a fetch finishes at once.
using System;

public class GKGameSave
{
	public static readonly GKGameSave Instance = new GKGameSave();

	public Action m_onFetchDone;
	public Action<byte[]> m_onLoadSuccess;

	public static bool IsCloudAvaiable()
	{
		return false;
	}

	public static void FetchInfosFromCloud()
	{
		if (Instance.m_onFetchDone != null)
		{
			Instance.m_onFetchDone();
		}
	}

	public static bool FileExistIncloud(string name)
	{
		return false;
	}

	public static DateTime GetModificationDate(string name)
	{
		return DateTime.MinValue;
	}

	public static void LoadFromCloud(string name)
	{
	}

	public static void SaveToCloud(byte[] data, string name)
	{
	}

	public static void DeleteFromCloud(string name)
	{
	}
}
