/*
 * Packs one save slot's three local files (profile, quest log, extra save) into a serializable
 * object and back. FillData reads the slot's files from disk, ToByteArray and FromByteArray turn
 * the bundle into BinaryFormatter bytes for cloud transfer and back, and RestoreData writes the
 * fields to disk again, deleting any file whose field is null so the slot matches the bundle.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


[System.Serializable]

public class SaveDataBundle
{
	public int m_Slot;
	public byte[] m_GameSave;	// base data
	public byte[] m_Quest;		// Quest log
	public byte[] m_AC;			// AC save file
	/// <summary>
	/// ToByteArray does not write this field, so a bundle from FromByteArray always has 0 here;
	/// only FillData sets it, from the local profile.
	/// </summary>
	[System.NonSerialized]
	public int m_PlayTime = 0;

	/// <summary>
	/// Used only when reading: any type name other than SaveDataBundle, byte[] or int throws, and
	/// FromByteArray turns that exception into a null result.
	/// </summary>
	sealed class SaveDataBundleBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(SaveDataBundle).FullName)
				return typeof(SaveDataBundle);
			if (typeName == typeof(byte[]).FullName)
				return typeof(byte[]);
			if (typeName == typeof(int).FullName)
				return typeof(int);
			throw new SerializationException("Unexpected type in save bundle: " + typeName);
		}
	}

	public SaveDataBundle(int slot)
	{
		FillData(slot);
	}

	public void FillData(int slot)
	{
		m_Slot = slot;

		// If the slot directory is missing, only m_Slot changes and the three arrays keep their
		// earlier values (null for a new bundle).
		if (Directory.Exists(Profil.GetFullSaveDirectory(m_Slot)))
		{
			if (File.Exists(Profil.GetFullPath(m_Slot)))
				m_GameSave = File.ReadAllBytes(Profil.GetFullPath(m_Slot));
			else
				m_GameSave = null;

			if (File.Exists(Profil.GetQuestLogFilePath(m_Slot)))
				m_Quest = File.ReadAllBytes(Profil.GetQuestLogFilePath(m_Slot));
			else
			{
				Debug.Log("[Cloud] FillData, QuestLog not found");
				m_Quest = null;
			}

			if (File.Exists(Profil.GetSaveFilePath(m_Slot)))
				m_AC = File.ReadAllBytes(Profil.GetSaveFilePath(m_Slot));
			else
			{
				Debug.Log("[Cloud] FillData, AC Save not found");
				m_AC = null;
			}

			// The playtime comes from a second read: when Deserialize on the profile path returns
			// true, the profile is read from SaveManager's m_loadedData stream, which is then
			// closed; otherwise m_PlayTime keeps its earlier value.
			Profil profil = new Profil(string.Empty, 0, false);
			if (profil.Deserialize(Profil.GetFullPath(m_Slot)))
			{
				var stream = Galnovo.Singleton<SaveManager>.Instance.m_loadedData;
				profil.Deserialize(stream, new WrapFormatter());
				if (stream != null)
					stream.Close();

				Debug.Log("[Cloud] Read PlayTime from profil : " + profil.playtime);
				m_PlayTime = profil.playtime;
			}
			else
				Debug.LogError("[Cloud] Could not read playtime from profil");
			
			Debug.Log(string.Concat("[Cloud] FillData : m_GameSave = ", m_GameSave != null ? m_GameSave.Length : 0, " - m_Quest = ", m_Quest != null ? m_Quest.Length : 0, " - m_Quest = ", m_AC != null ? m_AC.Length : 0));
		}
		else
			Debug.Log("[Cloud] FillData is empty, directory not existing");
	}

	public void RestoreData()
	{
		Debug.Log(string.Concat("[Cloud] RestoreData : m_GameSave = ", m_GameSave != null ? m_GameSave.Length : 0, 
			" - m_Quest = ", m_Quest != null ? m_Quest.Length : 0, 
			" - m_Quest = ", m_AC != null ? m_AC.Length : 0));

		// The writes below need the folder to exist, and CreateDirectory does nothing if it
		// already does.
		Directory.CreateDirectory(Profil.GetFullSaveDirectory(m_Slot));

		if (m_GameSave != null)
			File.WriteAllBytes(Profil.GetFullPath(m_Slot), m_GameSave);
		else
		{
			// A null field deletes the local file, so restoring a bundle from a slot with no quest
			// log also removes any quest log now on disk.
			Debug.Log("[Quest] RestoreData, not Profil, deleting file if existing");
			if (File.Exists(Profil.GetFullPath(m_Slot)))
				File.Delete(Profil.GetFullPath(m_Slot));
		}

		if (m_Quest != null)
			File.WriteAllBytes(Profil.GetQuestLogFilePath(m_Slot), m_Quest);
		else
		{
			Debug.Log("[Quest] RestoreData, not QuestLog, deleting file if existing");
			if (File.Exists(Profil.GetQuestLogFilePath(m_Slot)))
				File.Delete(Profil.GetQuestLogFilePath(m_Slot));
		}

		if (m_AC != null)
			File.WriteAllBytes(Profil.GetSaveFilePath(m_Slot), m_AC);
		else
		{
			Debug.Log("[Quest] RestoreData, not AC Save, deleting file if existing");
			if (File.Exists(Profil.GetSaveFilePath(m_Slot)))
				File.Delete(Profil.GetSaveFilePath(m_Slot));
		}
	}

	public static SaveDataBundle FromByteArray(byte[] array)
	{
		// Null or empty input and any deserialization failure both give null, so callers must
		// check the result.
		if (array == null || array.Length == 0)
		{
			Debug.LogWarning("Serialization of zero sized array!");
			return null;
		}
		else
		{
			using (var ms = new MemoryStream(array))
			{
				try
				{
					var binaryFormatter = new BinaryFormatter();
					binaryFormatter.Binder = new SaveDataBundleBinder();
					SaveDataBundle result = (SaveDataBundle)binaryFormatter.Deserialize(ms);
					return result;
				}
				catch (System.Exception e)
				{
					Debug.LogError("Error when reading stream: " + e.Message);
				}
			}
			return null;
		}
	}

	public static byte[] ToByteArray(SaveDataBundle bundle)
	{
		var binaryFormatter = new BinaryFormatter();
		
		using (var ms = new MemoryStream())
		{
			binaryFormatter.Serialize(ms, bundle);
			return ms.ToArray();
		}
	}
}
