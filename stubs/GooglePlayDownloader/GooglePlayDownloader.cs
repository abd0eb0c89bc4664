// Stand-in for the Google Play OBB downloader: the expansion file is always present, so nothing is fetched.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static void SetPublicKey(string key)
	{
	}

	public static string GetExpansionFilePath()
	{
		return Application.persistentDataPath;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Path.Combine(expansionFilePath, "main.obb");
	}

	public static void FetchOBB()
	{
	}
}
