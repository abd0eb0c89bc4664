// Stand-in for Adventure Creator: global variables, defined by the variables manager and held at runtime.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public enum VariableLocation { Global, Local }
	public enum VariableType { Boolean, Integer, String, Float }

	[System.Serializable]
	public class GVar
	{
		public int id;
		public string label = "";
		public VariableType type = VariableType.Boolean;
		public int val;
		public float floatVal;
		public string textVal = "";
		public bool linkedToOptions;

		public GVar()
		{
		}

		public GVar(GVar other)
		{
			id = other.id;
			label = other.label;
			type = other.type;
			val = other.val;
			floatVal = other.floatVal;
			textVal = other.textVal;
			linkedToOptions = other.linkedToOptions;
		}

		public string GetValue()
		{
			switch (type)
			{
				case VariableType.Float:
					// Boolean values fall through to the integer case and give "0" or "1", unlike
					// Adventure Creator, which gives "False" or "True".
					return floatVal.ToString(System.Globalization.CultureInfo.InvariantCulture);
				case VariableType.String:
					return textVal;
			}
			return val.ToString();
		}

		public void SetValue(string value)
		{
			switch (type)
			{
				case VariableType.Float:
					float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatVal);
					break;
				case VariableType.String:
					textVal = value;
					break;
				default:
					int.TryParse(value, out val);
					break;
			}
		}
	}

	public class VariablesManager : ScriptableObject
	{
		public List<GVar> vars = new List<GVar>();
	}

	public partial class RuntimeVariables : MonoBehaviour
	{
		public List<GVar> globalVars = new List<GVar>();

		public void Awake()
		{
			Init();
		}

		// Sets every global back to the value the variables manager gives it.
		public void Init()
		{
			globalVars.Clear();
			VariablesManager manager = KickStarter.variablesManager;
			if (manager != null)
			{
				foreach (GVar var in manager.vars)
				{
					globalVars.Add(new GVar(var));
				}
			}
		}

		public GVar GetVariable(int id)
		{
			foreach (GVar var in globalVars)
			{
				if (var.id == id)
				{
					return var;
				}
			}
			return null;
		}

		// Reads the globals linked to the options back from the option data.
		public static void DownloadAll()
		{
			Options options = KickStarter.options;
			if (options.optionsData != null && !string.IsNullOrEmpty(options.optionsData.linkedVariables))
			{
				SaveSystem.AssignVariables(KickStarter.runtimeVariables.globalVars, options.optionsData.linkedVariables);
			}
		}
	}
}
