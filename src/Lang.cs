/*
 * Language names and codes. LANG and LANG_CODE list the text languages in the same order, so one
 * int is both a LANG value and an index into the LANG_CODE names; VOICE_CODE lists the spoken
 * languages, in the order of their first LANG values. Lang converts between names ("French"),
 * codes ("FR") and ints.
 */
using System;

public enum LANG { English, French, German, Spanish, Italian, Portuguese }

public enum LANG_CODE { EN, FR, DE, ES, IT, PT }

public enum VOICE_CODE { EN, FR }

public static class Lang
{
	/// <summary> The language the texts are shown in now. </summary>
	public static LANG Get()
	{
		return LocalizationManager.IsInstanced ? LocalizationManager.Instance.lang : LANG.English;
	}

	public static bool IsLangExist(string code)
	{
		return code != null && Enum.IsDefined(typeof(LANG_CODE), code);
	}

	public static bool IsVoiceExist(string code)
	{
		return code != null && Enum.IsDefined(typeof(VOICE_CODE), code);
	}

	/// <summary> Language name to LANG; an unknown name gives English. </summary>
	public static LANG GetLanguageCode(string language)
	{
		return language != null && Enum.IsDefined(typeof(LANG), language) ? (LANG)Enum.Parse(typeof(LANG), language) : LANG.English;
	}

	/// <summary> Language name to its code, "French" to "FR"; empty for an unknown name. </summary>
	public static string LangToCode(string language)
	{
		return language != null && Enum.IsDefined(typeof(LANG), language) ? ((LANG_CODE)GetLanguageCode(language)).ToString() : string.Empty;
	}

	public static string CodeToLang(string code)
	{
		return IsLangExist(code) ? ((LANG)CodeToInt(code)).ToString() : string.Empty;
	}

	public static int CodeToInt(string code)
	{
		return IsLangExist(code) ? (int)Enum.Parse(typeof(LANG_CODE), code) : 0;
	}

	/// <summary> Language name to the voice spoken in it; English when there is no such voice. </summary>
	public static VOICE_CODE GetVoiceCode(string language)
	{
		string code = VoiceToCode(language);
		return code.Length > 0 ? (VOICE_CODE)Enum.Parse(typeof(VOICE_CODE), code) : VOICE_CODE.EN;
	}

	/// <summary> Language name to its voice code, "French" to "FR"; empty when there is no such voice. </summary>
	public static string VoiceToCode(string language)
	{
		string code = LangToCode(language);
		return IsVoiceExist(code) ? code : string.Empty;
	}

	/// <summary> Voice code to the language name, "FR" to "French". </summary>
	public static string CodeToVoice(string code)
	{
		return IsVoiceExist(code) ? CodeToLang(code) : string.Empty;
	}

	public static string IntToVoiceCode(int voice)
	{
		return ((VOICE_CODE)voice).ToString();
	}
}
