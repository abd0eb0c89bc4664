// Stand-in for Google Play Games: the saved-games client keeps each saved game as a file (with its description and played time beside it) in persistentDataPath/SavedGames.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Keeps saved games as files on the local disk. The Play Games client stores them in the
	/// player's Google cloud storage.
	/// </summary>
	public class LocalSavedGameClient : ISavedGameClient
	{
		private class Metadata : ISavedGameMetadata
		{
			public bool IsOpen { get; set; }
			public string Filename { get; set; }
			public string Description { get; set; }
			public TimeSpan TotalTimePlayed { get; set; }
			public DateTime LastModifiedTimestamp { get; set; }
		}

		private static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "SavedGames"); }
		}

		private static string DataPath(string filename)
		{
			return Path.Combine(Folder, filename + ".sav");
		}

		private static Metadata Load(string filename, bool open)
		{
			Metadata meta = new Metadata { Filename = filename, IsOpen = open, Description = string.Empty };
			string path = DataPath(filename);
			if (File.Exists(path))
			{
				meta.LastModifiedTimestamp = File.GetLastWriteTimeUtc(path);
			}
			if (File.Exists(path + ".meta"))
			{
				string[] lines = File.ReadAllLines(path + ".meta");
				meta.Description = lines[0];
				meta.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[1]));
			}
			return meta;
		}

		/// <summary>
		/// source and resolutionStrategy are ignored in this stub. The Play Games client uses them
		/// to choose between cache and network and to settle conflicting copies of a save.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (string.IsNullOrEmpty(filename))
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			Directory.CreateDirectory(Folder);
			callback(SavedGameRequestStatus.Success, Load(filename, true));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (metadata == null || !metadata.IsOpen)
			{
				completedCallback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			string path = DataPath(metadata.Filename);
			completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (metadata == null || !metadata.IsOpen || updatedBinaryData == null)
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			string path = DataPath(metadata.Filename);
			File.WriteAllBytes(path, updatedBinaryData);
			TimeSpan played = updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed;
			File.WriteAllLines(path + ".meta", new string[] { updateForMetadata.UpdatedDescription ?? metadata.Description, played.Ticks.ToString() });
			callback(SavedGameRequestStatus.Success, Load(metadata.Filename, false));
		}

		public void Delete(ISavedGameMetadata metadata)
		{
			if (metadata != null && metadata.IsOpen)
			{
				File.Delete(DataPath(metadata.Filename));
				File.Delete(DataPath(metadata.Filename) + ".meta");
			}
		}

		public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
		{
			List<ISavedGameMetadata> list = new List<ISavedGameMetadata>();
			if (Directory.Exists(Folder))
			{
				foreach (string path in Directory.GetFiles(Folder, "*.sav"))
				{
					list.Add(Load(Path.GetFileNameWithoutExtension(path), false));
				}
			}
			callback(SavedGameRequestStatus.Success, list);
		}
	}
}
