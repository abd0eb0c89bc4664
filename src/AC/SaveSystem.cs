using System.IO;
using UnityEngine;

namespace AC
{
	public partial class SaveSystem
	{
		// The save game goes to the game's save manager, which writes it into the active profile.
		partial void HandOver(string data, ref bool handled)
		{
			SaveManager saveManager = Galnovo.Singleton<SaveManager>.Instance;
			if (saveManager != null)
			{
				saveManager.SaveData(data);
				handled = true;
			}
		}

		// Reads the save file (slot -1: the path given), restores it and loads its scene.
		public void LoadSaveGame(int slot, string path)
		{
			if (slot >= 0 || string.IsNullOrEmpty(path))
			{
				path = GetSaveFileName(slot);
			}
			if (!File.Exists(path))
			{
				Debug.LogWarning("No save game at " + path);
				return;
			}
			string text = Serializer.LoadSaveFile(path);
			SaveManager saveManager = Galnovo.Singleton<SaveManager>.Instance;
			if (saveManager != null && saveManager.obfuscate)
			{
				text = Obfuscator.StringObfuscate(text);
			}
			SaveData data = ApplySaveData(text);
			ABCLoadingManager.LoadLevel(data.sceneName, GameModeForLevel.Instance.GetGameModeForScene(data.sceneName), "LoadingScreen");
		}

		// Forgets a save game read but not yet put in place.
		public void ClearAllData()
		{
			pendingData = null;
		}
	}
}
