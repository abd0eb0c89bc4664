// Stand-in for Adventure Creator: save games written and read as real files, in XML, binary or JSON as the save method says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AC
{
	public enum SaveMethod { Binary, XML, JSON }

	// What a save game holds: the scene, the player's place, the inventory and the globals.
	[Serializable]
	public class SaveData
	{
		public string sceneName = "";
		public bool hasPlayer;
		public float playerX, playerY, playerZ, playerRotY;
		public List<int> itemIDs = new List<int>();
		public List<int> itemCounts = new List<int>();
		public int selectedItem = -1;
		public string variables = "";
	}

	public static class Serializer
	{
		public static void CreateSaveFile(string path, string data)
		{
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}
			File.WriteAllText(path, data, Encoding.UTF8);
		}

		public static string LoadSaveFile(string path)
		{
			return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : "";
		}

		public static string SerializeObjectXML<T>(T data)
		{
			using (StringWriter writer = new StringWriter())
			{
				new XmlSerializer(typeof(T)).Serialize(writer, data);
				return writer.ToString();
			}
		}

		public static T DeserializeObjectXML<T>(string text)
		{
			using (StringReader reader = new StringReader(text))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
		}

		public static string SerializeObjectBinary(object data)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, data);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		public static T DeserializeObjectBinary<T>(string text)
		{
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(text)))
			{
				return (T)new BinaryFormatter().Deserialize(stream);
			}
		}

		public static string Serialize<T>(T data)
		{
			switch (SaveSystem.GetSaveMethod())
			{
				case SaveMethod.XML:
					return SerializeObjectXML(data);
				case SaveMethod.JSON:
					return JsonConvert.SerializeObject(data);
			}
			return SerializeObjectBinary(data);
		}

		public static T Deserialize<T>(string text)
		{
			switch (SaveSystem.GetSaveMethod())
			{
				case SaveMethod.XML:
					return DeserializeObjectXML<T>(text);
				case SaveMethod.JSON:
					return JsonConvert.DeserializeObject<T>(text);
			}
			return DeserializeObjectBinary<T>(text);
		}

		public static T returnComponent<T>(int constantID) where T : Component
		{
			ConstantID found = ConstantID.Find(constantID);
			return found != null ? found.GetComponent<T>() : null;
		}
	}

	public partial class SaveSystem : MonoBehaviour
	{
		protected SaveData pendingData;

		partial void HandOver(string data, ref bool handled);

		public static SaveMethod GetSaveMethod()
		{
			return KickStarter.settingsManager.saveMethod;
		}

		public static string GetSaveFileName(int slot)
		{
			return Path.Combine(Application.persistentDataPath, "save_" + slot + ".save");
		}

		// The globals as "id:value" pairs joined with '|'; only those linked to the options when asked.
		public static string CreateVariablesData(List<GVar> vars, bool linkedOnly, VariableLocation location)
		{
			StringBuilder text = new StringBuilder();
			foreach (GVar var in vars)
			{
				if (linkedOnly && !var.linkedToOptions)
				{
					continue;
				}
				if (text.Length > 0)
				{
					text.Append('|');
				}
				text.Append(var.id).Append(':').Append(var.GetValue().Replace("|", "").Replace(":", ""));
			}
			return text.ToString();
		}

		public static void AssignVariables(List<GVar> vars, string data)
		{
			foreach (string pair in data.Split('|'))
			{
				int colon = pair.IndexOf(':');
				int id;
				if (colon > 0 && int.TryParse(pair.Substring(0, colon), out id))
				{
					foreach (GVar var in vars)
					{
						if (var.id == id)
						{
							var.SetValue(pair.Substring(colon + 1));
						}
					}
				}
			}
		}

		// Gathers the save data and writes it, unless the game takes it over.
		public void SaveSaveGame(int slot)
		{
			string data = Serializer.Serialize(CreateSaveData());
			bool handled = false;
			HandOver(data, ref handled);
			if (!handled)
			{
				Serializer.CreateSaveFile(GetSaveFileName(slot), data);
			}
		}

		/// <summary>
		/// Gathers only the active scene's name, the Player-tagged object's position and Y
		/// rotation, the inventory and the globals. Adventure Creator's own save also stores the
		/// data of each scene object's Remember components, which this stub leaves out.
		/// </summary>
		protected SaveData CreateSaveData()
		{
			SaveData data = new SaveData();
			data.sceneName = SceneManager.GetActiveScene().name;
			GameObject playerObject = GameObject.FindWithTag("Player");
			if (playerObject != null)
			{
				data.hasPlayer = true;
				data.playerX = playerObject.transform.position.x;
				data.playerY = playerObject.transform.position.y;
				data.playerZ = playerObject.transform.position.z;
				data.playerRotY = playerObject.transform.eulerAngles.y;
			}
			RuntimeInventory inventory = KickStarter.runtimeInventory;
			foreach (InvItem item in inventory.localItems)
			{
				data.itemIDs.Add(item.id);
				data.itemCounts.Add(item.count);
			}
			data.selectedItem = inventory.selectedItem != null ? inventory.selectedItem.id : -1;
			data.variables = CreateVariablesData(KickStarter.runtimeVariables.globalVars, false, VariableLocation.Global);
			return data;
		}

		// Restores the inventory and the globals now; the player's place once the saved scene is loaded.
		protected SaveData ApplySaveData(string text)
		{
			SaveData data = Serializer.Deserialize<SaveData>(text);
			RuntimeInventory inventory = KickStarter.runtimeInventory;
			inventory.localItems.Clear();
			inventory.selectedItem = null;
			for (int i = 0; i < data.itemIDs.Count; i++)
			{
				inventory.Add(data.itemIDs[i], data.itemCounts[i], false, -1);
			}
			if (data.selectedItem >= 0)
			{
				inventory.SelectItemByID(data.selectedItem);
			}
			RuntimeVariables variables = KickStarter.runtimeVariables;
			variables.Init();
			AssignVariables(variables.globalVars, data.variables);
			pendingData = data;
			return data;
		}

		void OnLevelWasLoaded(int level)
		{
			if (pendingData == null || pendingData.sceneName != SceneManager.GetActiveScene().name)
			{
				return;
			}
			if (pendingData.hasPlayer)
			{
				Player player = KickStarter.player;
				player.Teleport(new Vector3(pendingData.playerX, pendingData.playerY, pendingData.playerZ));
				player.SetRotation(Quaternion.Euler(0f, pendingData.playerRotY, 0f));
			}
			pendingData = null;
		}
	}
}
