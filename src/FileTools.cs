/*
 * Thin wrappers over FileInfo and DirectoryInfo for existence checks, folder creation, listing and
 * renaming.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class FileTools
{
	public static bool FileExists(string filePath)
	{
		FileInfo fileInfo = new FileInfo(filePath);
		return fileInfo.Exists;
	}

	public static bool FolderExists(string path)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(path);
		return directoryInfo.Exists;
	}

	public static void CreateFolder(string path)
	{
		if (!FolderExists(path))
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			directoryInfo.Create();
		}
	}

	/// <summary>
	/// Returns bare file names, not paths, from the top level of the folder only, or null when the
	/// folder is missing. With ignoreMeta set, names ending in .meta are left out.
	/// </summary>
	public static string[] ListFilesInFolder(string path, bool ignoreMeta)
	{
		if (!FolderExists(path))
		{
			return null;
		}
		DirectoryInfo directoryInfo = new DirectoryInfo(path);
		List<string> list = new List<string>();
		FileInfo[] files = directoryInfo.GetFiles();
		foreach (FileInfo fileInfo in files)
		{
			if (!ignoreMeta || !fileInfo.Name.EndsWith(".meta"))
			{
				list.Add(fileInfo.Name);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Logs a warning and returns false when the source is missing or the destination already
	/// exists, so nothing is overwritten. MoveTo also moves the file when newFileName points into
	/// another folder.
	/// </summary>
	public static bool Rename(string fileName, string newFileName)
	{
		FileInfo source = new FileInfo(fileName);
		FileInfo destination = new FileInfo(newFileName);
		if (!source.Exists)
		{
			Debug.LogWarning(fileName + " no such file, aborting");
			return false;
		}
		if (destination.Exists)
		{
			Debug.LogWarning("destination: " + newFileName + " already exists, aborting");
			return false;
		}
		source.MoveTo(newFileName);
		return true;
	}
}
