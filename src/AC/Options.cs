using UnityEngine;

namespace AC
{
	public partial class Options
	{
		const string c_prefsKey = "Options";

		protected virtual void Awake()
		{
			LoadPrefs();
		}

		// Reads the option data from the prefs, in the save method's form; new data when there is none.
		public virtual void LoadPrefs()
		{
			string text = PlayerPrefs.GetString(c_prefsKey, "");
			optionsData = string.IsNullOrEmpty(text) ? new OptionsData() : Serializer.Deserialize<OptionsData>(text);
		}

		public virtual void SavePrefs()
		{
			if (optionsData != null)
			{
				PlayerPrefs.SetString(c_prefsKey, Serializer.Serialize(optionsData));
				PlayerPrefs.Save();
			}
		}
	}
}
