/*
 * Reads an INI file into an ordered list of sections, each holding settings with a name, a value
 * and a comment. Callers can query, edit, add and remove these, and save writes the list back out.
 * Parse must run first, either directly or through the path constructor; until then data is null
 * and every method does nothing or returns null. Lookups match names exactly and take the first
 * hit in file order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Ini
{
	public class Setting
	{
		public string name
		{
			get;
			set;
		}

		public string value
		{
			get;
			set;
		}

		public string comment
		{
			get;
			set;
		}

		public Setting()
		{
		}
	}

	public class Section
	{
		public string name
		{
			get;
			set;
		}

		/// <summary>
		/// Null until assigned; Parse and AddSetting always give each new section a list.
		/// </summary>
		public List<Setting> settings
		{
			get;
			set;
		}

		public Section()
		{
		}
	}

	public class IniParser
	{
		private List<Section> data;

		public IniParser()
		{
		}

		public IniParser(string sPath)
		{
			Parse(sPath);
		}

		public void Parse(string sPath)
		{
			// A null or empty path leaves earlier data untouched. Any other path empties data
			// first, and data stays empty when the file is missing.
			if (!string.IsNullOrEmpty(sPath))
			{
				if (data == null)
				{
					data = new List<Section>();
				}
				else
				{
					data.Clear();
				}
				if (!File.Exists(sPath))
				{
					Debug.Log("File " + sPath + " does not exist");
					return;
				}
				StreamReader streamReader = new StreamReader(File.Open(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
				if (streamReader != null)
				{
					string line = null;
					int equalsIndex = 0;
					int semicolonIndex = 0;
					string currentSection = string.Empty;
					while ((line = streamReader.ReadLine()) != null)
					{
						line = line.Trim();
						// A bracketed line always adds a new section, and later lines go under its
						// name. Settings above the first header go to a section named by the empty
						// string, which AddSetting creates.
						if (line.StartsWith("[") && line.EndsWith("]"))
						{
							string sectionName = line.Substring(1, line.Length - 2);
							data.Add(new Section());
							data[data.Count - 1].name = sectionName;
							data[data.Count - 1].settings = new List<Setting>();
							currentSection = sectionName;
							continue;
						}
						equalsIndex = line.IndexOf("=");
						semicolonIndex = line.IndexOf(";");
						// An '=' at index 0 does not make a key. For 'volume = 5 ; loud', '=' is
						// at 7 and ';' at 11, which gives name 'volume', value '5' and comment
						// 'loud' once AddSetting trims them. A ';' before the '=' turns the whole
						// line into a comment.
						if (equalsIndex > 0)
						{
							if (semicolonIndex != -1)
							{
								if (semicolonIndex < equalsIndex)
								{
									AddSetting(currentSection, string.Empty, string.Empty, line.Substring(semicolonIndex + 1));
								}
								else
								{
									AddSetting(currentSection, line.Substring(0, equalsIndex), line.Substring(equalsIndex + 1, semicolonIndex - (equalsIndex + 1)), line.Substring(semicolonIndex + 1));
								}
							}
							else
							{
								AddSetting(currentSection, line.Substring(0, equalsIndex), line.Substring(equalsIndex + 1), string.Empty);
							}
						}
						else if (semicolonIndex != -1)
						{
							AddSetting(currentSection, string.Empty, string.Empty, line.Substring(semicolonIndex + 1));
						}
					}
					streamReader.Close();
				}
			}
		}

		public void save(string file)
		{
			if (data != null)
			{
				// Writes under Application.dataPath, appends .ini and replaces any existing file.
				StreamWriter streamWriter = new StreamWriter(Application.dataPath + "/" + file + ".ini");
				for (int i = 0; i < data.Count; i++)
				{
					if (data[i].name != string.Empty)
					{
						streamWriter.WriteLine("[" + data[i].name + "]");
					}
					for (int j = 0; j < data[i].settings.Count; j++)
					{
						// A setting with no name is written as ';comment', which Parse reads back
						// as the same kind of entry. A blank line separates sections.
						streamWriter.WriteLine(((data[i].settings[j].name != string.Empty) ? (data[i].settings[j].name + "=" + data[i].settings[j].value) : string.Empty) + ((data[i].settings[j].comment != string.Empty) ? (";" + data[i].settings[j].comment) : string.Empty));
					}
					if (i != data.Count - 1)
					{
						streamWriter.WriteLine(string.Empty);
					}
				}
				streamWriter.Close();
				Debug.Log(file + ".ini Saved");
			}
		}

		/// <summary>
		/// Changes only the first setting with that name, in the first section that holds it.
		/// Nothing is added when no such setting exists.
		/// </summary>
		public void UpdateSetting(string section, string name, string value)
		{
			if (data != null)
			{
				for (int i = 0; i < data.Count; i++)
				{
					if (data[i].name != section)
					{
						continue;
					}
					for (int j = 0; j < data[i].settings.Count; j++)
					{
						if (data[i].settings[j].name == name)
						{
							data[i].settings[j].value = value;
							return;
						}
					}
				}
			}
		}

		public Section GetSection(string section)
		{
			if (data != null)
			{
				for (int i = 0; i < data.Count; i++)
				{
					if (data[i].name == section)
					{
						return data[i];
					}
				}
				return null;
			}
			return null;
		}

		public Setting[] GetSettings(string name)
		{
			if (data == null)
			{
				return null;
			}
			return GetSettings(string.Empty, name);
		}

		public Setting[] GetSettings(string section, string name)
		{
			if (data != null)
			{
				List<Setting> list = new List<Setting>();
				for (int i = 0; i < data.Count; i++)
				{
					// An empty section name matches every section, so GetSettings(name) searches
					// the whole file. No match gives an empty array.
					if (!(section == string.Empty) && !(section != string.Empty && data[i].name == section))
					{
						continue;
					}
					for (int j = 0; j < data[i].settings.Count; j++)
					{
						if (data[i].settings[j].name == name)
						{
							list.Add(data[i].settings[j]);
						}
					}
				}
				return list.ToArray();
			}
			return null;
		}

		public void AddSetting(string section, string name, string value, string comment)
		{
			if (data != null)
			{
				// Trim throws on a null argument, so all four must be strings. The setting goes to
				// the first section with this name, or to a new section at the end, and duplicate
				// names are kept.
				section = section.Trim();
				name = name.Trim();
				value = value.Trim();
				comment = comment.Trim();
				for (int i = 0; i < data.Count; i++)
				{
					if (data[i].name == section)
					{
						data[i].settings.Add(new Setting());
						data[i].settings[data[i].settings.Count - 1].name = name;
						data[i].settings[data[i].settings.Count - 1].value = value;
						data[i].settings[data[i].settings.Count - 1].comment = comment;
						return;
					}
				}
				data.Add(new Section());
				data[data.Count - 1].name = section;
				data[data.Count - 1].settings = new List<Setting>();
				data[data.Count - 1].settings.Add(new Setting());
				data[data.Count - 1].settings[0].name = name;
				data[data.Count - 1].settings[0].value = value;
				data[data.Count - 1].settings[0].comment = comment;
			}
		}

		public void Remove(string section, string name)
		{
			if (data != null)
			{
				for (int i = 0; i < data.Count; i++)
				{
					// Removes only the first match; an empty section name matches any section.
					if (!(section == string.Empty) && !(section != string.Empty && data[i].name == section))
					{
						continue;
					}
					for (int j = 0; j < data[i].settings.Count; j++)
					{
						if (data[i].settings[j].name == name)
						{
							data[i].settings.RemoveAt(j);
							return;
						}
					}
				}
			}
		}

		public void Remove(string name)
		{
			if (data != null)
			{
				Remove(string.Empty, name);
			}
		}

		/// <summary>
		/// Returns the first matching value, string.Empty when none is found (the same as an empty
		/// value), and null before any Parse.
		/// </summary>
		public string Get(string section, string name)
		{
			if (data != null)
			{
				for (int i = 0; i < data.Count; i++)
				{
					if (data[i].name == section)
					{
						for (int j = 0; j < data[i].settings.Count; j++)
						{
							if (data[i].settings[j].name == name)
							{
								return data[i].settings[j].value;
							}
						}
					}
				}
				return string.Empty;
			}
			return null;
		}

		/// <summary>
		/// Searches all sections in order, so a name used in several sections returns the earliest
		/// one.
		/// </summary>
		public string Get(string name)
		{
			if (data != null)
			{
				for (int i = 0; i < data.Count; i++)
				{
					for (int j = 0; j < data[i].settings.Count; j++)
					{
						if (data[i].settings[j].name == name)
						{
							return data[i].settings[j].value;
						}
					}
				}
				return string.Empty;
			}
			return null;
		}
	}
}
