/*
 * File helpers: create a file's parent directory, list the files that match a pattern, collect
 * distinct file names and check whether a text file contains a string. GetFilesShortNames builds
 * on GetFiles and treats its null result as an empty list.
 */
using System.IO;
using System.Collections.Generic;
using Galnovo;
using System;

public static class FilesUtils
{
	public enum STRIP_EXTENSION
	{
		NO,
		YES
	}

	public enum SearchOption
	{
		TopDirectoryOnly,
		AllDirectories
	}

	/// <summary>
	/// Returns false when the path has no directory part or creation throws; an existing directory
	/// counts as success.
	/// </summary>
	public static bool CreateDir(string filename)
	{
		string dirname = System.IO.Path.GetDirectoryName(filename);
		if(string.IsNullOrEmpty(dirname))
			return false;
		
		if(!System.IO.Directory.Exists(dirname))
		{
			try
			{
				System.IO.Directory.CreateDirectory(dirname);
			}
			catch(Exception)
			{
				return false;
			}
		}

		return true;
	}

	public static FileInfo[] GetFiles(string rootDir, string pattern, SearchOption option)
	{
		// An empty root or pattern yields null rather than an empty array.
		if(string.IsNullOrEmpty(rootDir))
			return null;
		
		if(string.IsNullOrEmpty(pattern))
			return null;
		
		FileInfo[] fileInfos = null;
		switch(option)
		{
		case (SearchOption.AllDirectories): // On avait un problème avec le système par défaut de GetFiles, ça ne gérait pas l'exlusion d'extension dans le pattern, ex : "*.jpg"
		{
			List<DirectoryInfo>	directories	= new List<DirectoryInfo>();
			List<FileInfo>		files		= new List<FileInfo>();

			directories.Add(new DirectoryInfo(rootDir));

			// Queue walk: it takes the first directory, adds that directory's matching files, then
			// appends its subdirectories, so every level below rootDir is searched breadth-first.
			while(directories.Count > 0)
			{
				DirectoryInfo directory = directories[0]; 
				directories.RemoveAt(0);
				files.AddRange(directory.GetFiles(pattern));
				directories.AddRange(directory.GetDirectories());
			}

			fileInfos = files.ToArray();
		}
		break;
		case (SearchOption.TopDirectoryOnly):
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(rootDir);
			// Matches only the files directly inside rootDir.
			fileInfos = directoryInfo.GetFiles(pattern);
		}
		break;
		default:
			Assertion.UnreachableCode();
			break;
		}

		return fileInfos;
	}

	public static List<string> GetFilesShortNames(string rootDir, string pattern, STRIP_EXTENSION stripExtension, SearchOption option) 
	{
		List<string> names = new List<string>();

		FileInfo[] fileInfos = FilesUtils.GetFiles(rootDir, pattern, option);
		if(fileInfos != null)
		{
			foreach(var fileInfo in fileInfos)
			{
				string name = stripExtension == STRIP_EXTENSION.YES ? System.IO.Path.GetFileNameWithoutExtension(fileInfo.FullName) : System.IO.Path.GetFileName(fileInfo.FullName);
				// Duplicates are dropped, so with YES, a.png and a.jpg give a single "a".
				if(!names.Contains(name))
					names.Add(name);
			}
		}

		return names;
	}

	public static bool FileContainsString(string filename, string occurence)
	{
		if(string.IsNullOrEmpty(filename))
			return false;

		if(string.IsNullOrEmpty(occurence))
			return false;

		bool found = false;
		// File.Open throws when the file is missing instead of returning false.
		System.IO.Stream		fileStream = System.IO.File.Open(filename, System.IO.FileMode.Open);
		System.IO.StreamReader	file		= fileStream != null ? new System.IO.StreamReader(fileStream) : null;
		if(file != null)
		{
			string line = string.Empty;
			// Matching is done line by line and stops at the first hit, so a string that spans a
			// line break is not found.
			while((line = file.ReadLine()) != null)
			{
				if(line.Contains(occurence))
				{
					found = true;
					break;
				}
			}

			file.Close();
			fileStream.Close();
		}

		return found;
	}
}
