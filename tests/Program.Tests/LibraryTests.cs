using System.IO;
using Ini;
using Xunit;

public class LibraryTests : EngineTest
{
	[Fact]
	public void J49_IniParser_ReadsRepeatedSettingsOfASection()
	{
		string path = Path.Combine(m_data, "Settings.ini");
		File.WriteAllText(path, "[Localization]\nLanguage=EN\nLanguage=FR\nVoices=EN\n[Other]\nLanguage=DE\n");
		IniParser ini = new IniParser();
		ini.Parse(path);
		Setting[] languages = ini.GetSettings("Localization", "Language");
		Assert.Equal(new[] { "EN", "FR" }, System.Array.ConvertAll(languages, s => s.value));
		Assert.Single(ini.GetSettings("Localization", "Voices"));
	}
}
