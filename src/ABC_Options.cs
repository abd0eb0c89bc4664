/*
 * Holds the player's option record and moves it between a prefs store and the running game. On
 * Awake it loads the saved record, or builds defaults on the first run. It then checks language,
 * voice and resolution against what the game configuration offers, and pushes language, volumes,
 * quality and input mode into their systems. ABCOptionsData is the serialized record. ABCOptions
 * keeps it in mOptionsData and also assigns it to the inherited optionsData, so both names point
 * at one object. SavePrefs writes that object back in the save system's current format, and only
 * when its text has changed. abcOptions is null until LoadPrefs has run.
 */
using UnityEngine;
using System;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using Galnovo;

/// <summary>
/// The whole object is serialized as one record, as JSON, XML or binary depending on the save
/// method. Field initializers give the values for a freshly created record.
/// </summary>
[Serializable]
/// <summary>
/// ABC options data.
/// </summary>
public class ABCOptionsData : AC.OptionsData
{
    /// <summary>
    /// Raised to s_ClassVersion after loading when it is lower, and never lowered. For example, a
    /// record saved with 0 becomes 1.
    /// </summary>
    public int currentVersion;

    /// <summary>
    /// Kept as "WIDTHxHEIGHT", for example "1920x1080". CheckResolution replaces it whenever it is
    /// not one of the listed resolutions.
    /// </summary>
    public string screenResolution;
    /// <summary>
    /// Static, so it is not written with the instance data. Loaded records are raised to this
    /// version number.
    /// </summary>
    public static int s_ClassVersion = 1;

    /// <summary>
    /// Voice index. SetAudioLang reports 0 as "UK" and 1 as "FR" to analytics.
    /// </summary>
    public int audioLang;

    public bool pad;
    public bool invertY;
    public bool invertX;
    public bool enableReplayKit;

    /// <summary>
    /// SavePrefs writes this from remaining_clues, and LoadPrefs parses it back with int.Parse. It
    /// must therefore always decrypt to a whole-number string.
    /// </summary>
    public string ermc; //encrypted remaining millconcepts

    public bool alreadyRated;
    public bool declinedRate;

    public int numLaunch;

    public bool alreadyShared;
    public bool alreadyLiked;
    public bool alreadyFollow;

    /// <summary>
    /// Applied to Unity's quality level by SetQualitySettings during Awake.
    /// </summary>
    public EGameQuality quality = EGameQuality.High;
    public float sensitivity = 0.5f;
}

/// <summary>
/// ABC options.
/// </summary>
public class ABCOptions : AC.Options
{
    // PlayerPref key
    public const string Options_Key = "ABC_OPTIONS";
    const string Options_CriticalData_Key = "ABC_OPTIONS_CRITICAL";

    static ABCOptions s_Instance = null;
    /// <summary>
    /// Resolves lazily from the object tagged as the persistent engine. If no such object or
    /// component exists yet, it returns null, and the next call searches again.
    /// </summary>
    public static ABCOptions Get()
    {
        if (s_Instance == null)
        {
            GameObject pe = GameObject.FindWithTag(Tags.persistentEngine);
            if (pe != null)
            {
                s_Instance = pe.GetComponent<ABCOptions>();
            }
        }

        return s_Instance;
    }

    const int s_Default_AudioLang = 0;

    ABCOptionsData mOptionsData;

    public ABCOptionsData abcOptions { get { return mOptionsData; } }

    protected override void Awake()
    {

        // we don't have voices yet since we dont have a game V1 release
        if (Config<GameConfiguration>.Instance.availableLanguages.Count == 1)
        {
            // With a single text language, the voice list is cut down to English before LoadPrefs
            // runs CheckVoice. The saved voice is then checked against that one entry.
            Config<GameConfiguration>.Instance.availableVoices.Clear();
            Config<GameConfiguration>.Instance.availableVoices.Add("EN");
        }

        // Cleared so that LoadPrefs always builds or reads a fresh record. optionsData and
        // abcOptions must not be read above this point.
        mOptionsData = null;
        LoadPrefs();

        // The stored int is cast straight to LANG. language therefore holds LANG values, already
        // corrected by CheckLanguage.
        LocalizationManager.Instance.ChangeLang((LANG)GetLang());

        AudioSourceManager.SetVolume(AudioSourceCategory.Music, optionsData.musicVolume);
        AudioSourceManager.SetVolume(AudioSourceCategory.Voice, optionsData.speechVolume);
        AudioSourceManager.SetVolume(AudioSourceCategory.SFX, optionsData.sfxVolume);

        // Reapplies the saved quality. The call also writes the same value back into abcOptions.
        SetQualitySettings(abcOptions.quality);

        AC.StateHandler.instance.ChangeInputMethod(false);

        OnLevelWasLoaded();
    }

    int GetLang()
    {
        // Reads the field directly, so a call before LoadPrefs throws NullReferenceException.
        return mOptionsData.language;
    }

    /// <summary>
    /// Returns early on an unchanged index, so repeated selections send no analytics event. Indices
    /// other than 0 and 1 are stored without an event. Nothing is persisted until SavePrefs runs.
    /// </summary>
    public void SetAudioLang(int audioIndex)
    {
        if (abcOptions.audioLang == audioIndex)
            return;

        if (audioIndex == 0)
        {
            EventHitBuilder eventHit = new EventHitBuilder()
                                        .SetEventCategory("Main Menu")
                                        .SetEventAction("Audio Voice")
                                        .SetEventLabel("UK");

            ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);
        }

        if (audioIndex == 1)
        {
            EventHitBuilder eventHit = new EventHitBuilder()
                                        .SetEventCategory("Main Menu")
                                        .SetEventAction("Audio Voice")
                                        .SetEventLabel("FR");

            ABCEntryPoint.GoogleAnalytics.LogEvent(eventHit);
        }


        abcOptions.audioLang = audioIndex;
    }

    /// <summary>
    /// Maps the enum onto the project's quality list by index. Low gives 0, and High or any other
    /// value gives 1. For example, EGameQuality.High leads to SetQualityLevel(1).
    /// </summary>
    public void SetQualitySettings(EGameQuality quality)
    {
        abcOptions.quality = quality;
        int qualityLevel = 0;
        switch (quality)
        {
            case EGameQuality.Low:
                {
                    qualityLevel = 0;
                    break;
                }
            case EGameQuality.High:
                {
                    qualityLevel = 1;
                    break;
                }
            default:
                {
                    qualityLevel = 1;
                    break;
                }
        }
        QualitySettings.SetQualityLevel(qualityLevel);
    }


    /// <summary>
    /// Live clue count. It is set to 10 on the first launch and decrypted from ermc on later loads.
    /// SavePrefs encrypts it again.
    /// </summary>
    public int remaining_clues;
    /// <summary>
    /// Passed to both EncryptValue and DecryptValue, so it must hold the same value at save time
    /// and at load time.
    /// </summary>
    public string password;

    public int RemainingClues
    {
        get
        {
            //ERMC Valeur maximale
            return 999999888;
        }

        set
        {
            // Writes the live count that SavePrefs encrypts into ermc on the next save.
            remaining_clues = value;
        }
    }

    /// <summary>
    /// Settles mOptionsData.language in a fixed order. On the first launch it is seeded from the
    /// system language. An out-of-range index is reset to 0. The saved value is kept if its
    /// LANG_CODE name is available. Otherwise it falls back to the system language's code, then to
    /// the first configured language, then to English. The same integer serves as a LANG value and
    /// as an index into the LANG_CODE names.
    /// </summary>
    void CheckLanguage(bool bFirstLaunch)
    {
        string[] languageNames = Enum.GetNames(typeof(LANG_CODE));
        string sysLanguage = Application.systemLanguage.ToString();

        if (bFirstLaunch)
        {
            mOptionsData.language = (int)Lang.GetLanguageCode(sysLanguage);
        }

        string currentLanguage = string.Empty;

        // For example, if LANG_CODE has 4 names and the saved value is 4 or higher, the index
        // becomes 0 and the first name is tested.
        if (mOptionsData.language >= languageNames.Length)
        {
            currentLanguage = languageNames[0];
            mOptionsData.language = 0;
        }
        else
        {
            currentLanguage = languageNames[mOptionsData.language];

        }


        // The Language saved is not available anymore.
        // Try to adjust language based on the user system.
        foreach (string actualLanguage in Config<GameConfiguration>.Instance.availableLanguages)
        {
            if (currentLanguage == actualLanguage)
            {
                // Language is currently supported
                return;
            }
        }

        // Second attempt: match the system language's code against the configured list.
        string sysLanguageCode = Lang.LangToCode(sysLanguage);
        foreach (string actualLanguage in Config<GameConfiguration>.Instance.availableLanguages)
        {
            if (sysLanguageCode == actualLanguage)
            {
                LANG langCode = Lang.GetLanguageCode(sysLanguage);
                // Only English and French are accepted from the system. For example, a German
                // system with "DE" and "EN" both configured ends up on English, even though "DE"
                // matched.
                if (langCode != LANG.English && langCode != LANG.French
                    && Config<GameConfiguration>.Instance.availableLanguages.Contains("EN"))
                {
                    langCode = LANG.English;
                }
                mOptionsData.language = (int)langCode;
                return;
            }
        }

        // If nothing was found, we pickup the first one.
        if (Config<GameConfiguration>.Instance.availableLanguages.Count > 0)
        {
            // Converts the first configured code back to a language name, then to a LANG value.
            mOptionsData.language = (int)Lang.GetLanguageCode(Lang.CodeToLang(Config<GameConfiguration>.Instance.availableLanguages[0]));
        }
        else
        {
            mOptionsData.language = (int)Lang.GetLanguageCode("English");
        }


    }

    /// <summary>
    /// Same order of checks as CheckLanguage, applied to audioLang and availableVoices. Any
    /// matching system voice is accepted without the English/French restriction. The final default
    /// is an English voice.
    /// </summary>
    void CheckVoice(bool bFirstLaunch)
    {
        string sysLanguage = Application.systemLanguage.ToString();

        // If it's the first launch, we guess the voice from the system
        if (bFirstLaunch)
        {
            mOptionsData.audioLang = (int)Lang.GetVoiceCode(sysLanguage);
        }

        // Turns the stored int into a voice code so it can be compared with the configured
        // strings.
        string currentVoiceLang = Lang.IntToVoiceCode(mOptionsData.audioLang);


        // The VOICE saved is not available anymore.
        // Try to adjust voice based on the user system.
        foreach (string actualVoice in Config<GameConfiguration>.Instance.availableVoices)
        {
            if (currentVoiceLang == actualVoice)
            {
                // Language is currently supported
                return;
            }
        }

        string sysLanguageCode = Lang.VoiceToCode(sysLanguage);
        foreach (string actualVoice in Config<GameConfiguration>.Instance.availableVoices)
        {
            if (sysLanguageCode == actualVoice)
            {
                mOptionsData.audioLang = (int)Lang.GetVoiceCode(sysLanguage);
                return;
            }
        }

        // If nothing was found, we pickup the first one.
        if (Config<GameConfiguration>.Instance.availableVoices.Count > 0)
        {
            mOptionsData.audioLang = (int)Lang.GetVoiceCode(Lang.CodeToVoice(Config<GameConfiguration>.Instance.availableVoices[0]));
        }
        else
        {
            // default behavior : VO in English
            mOptionsData.audioLang = (int)Lang.GetVoiceCode("English");
        }

    }

    /// <summary>
    /// Keeps the saved resolution only if it is an exact string match in the populated list.
    /// Otherwise it takes the list's last entry, or the current screen resolution when the list is
    /// empty.
    /// </summary>
    void CheckResolution(bool first)
    {
        List<string> resolutions = MenuOptions.PopulateResolutionList();

        bool found = false;
        for (int i = 0; i < resolutions.Count; ++i)
        {
            if (resolutions[i] == mOptionsData.screenResolution)
            {
                found = true;
                break;
            }
        }

        // take highest resolution
        if (!found)
        {
            if (resolutions.Count > 0)
            {
                mOptionsData.screenResolution = resolutions[resolutions.Count - 1];
            }
            else
            {
                mOptionsData.screenResolution = Screen.currentResolution.width + "x" + Screen.currentResolution.height;
            }
        }
    }

    /// <summary>
    /// Loads options from PlayerPrefs into the optionsData variable.
    /// Is automatically called by the Options script, but also used by Menu Prefabs to create MenuProperties and might also be useful for your own needs.
    /// </summary>
    override public void LoadPrefs()
    {
        // A missing key means a first run. In that case defaults are built and seeded from the
        // system instead of being read.
        if (PlayerPrefsGalnovo.HasKey(Options_Key))
        {
            string OptionDataSaved = PlayerPrefsGalnovo.GetString(Options_Key);

            // The text is read only with the save method in effect now, so it must be the same
            // method that SavePrefs used to write it.
            if (AC.SaveSystem.GetSaveMethod() == AC.SaveMethod.JSON) mOptionsData = JsonConvert.DeserializeObject<ABCOptionsData>(OptionDataSaved);
            else if (AC.SaveSystem.GetSaveMethod() == AC.SaveMethod.XML) mOptionsData = (ABCOptionsData)AC.Serializer.DeserializeObjectXML<ABCOptionsData>(OptionDataSaved);
            else mOptionsData = AC.Serializer.DeserializeObjectBinary<ABCOptionsData>(OptionDataSaved);

            if (mOptionsData == null)
            {
                Log.Error("Could not deserialize abc options data, creating new data...");
                mOptionsData = new ABCOptionsData();
            }

            // Shares one object between the base class and this class, so later edits through
            // either name are saved together.
            optionsData = mOptionsData;

            string clues = SecureClues.DecryptValue(Options_Key, mOptionsData.ermc, password);
            // int.Parse throws if the decrypted text is not a whole number, and the language,
            // voice and resolution checks below would not run.
            remaining_clues = int.Parse(clues);

            // false keeps any saved language, voice and resolution that are still available
            // instead of re-seeding them from the system.
            CheckLanguage(false);
            CheckVoice(false);
            CheckResolution(false);

            if (mOptionsData != null && ABCOptionsData.s_ClassVersion > mOptionsData.currentVersion)
            {
                mOptionsData.currentVersion = ABCOptionsData.s_ClassVersion;
            }
        }
        else
        {
            // Done ONLY one time😀
            mOptionsData = new ABCOptionsData();

            optionsData = mOptionsData;

            mOptionsData.audioLang = s_Default_AudioLang;
            // Records the current screen resolution. CheckResolution replaces it with the last
            // listed entry if the list does not contain it.
            mOptionsData.screenResolution = Screen.currentResolution.width + "x" + Screen.currentResolution.height;

            CheckLanguage(true);
            CheckVoice(true);
            CheckResolution(true);

            // Stays plain in memory until the next SavePrefs encrypts it into ermc.
            remaining_clues = 10;
        }
    }

    // Options save 
    override public void SavePrefs()
    {
        AC.RuntimeVariables.DownloadAll();

        if (optionsData != null)
        {
            // The linked variables are refreshed only when this object has RuntimeVariables with
            // global variables. Otherwise linkedVariables keeps its earlier value.
            if (GetComponent<AC.RuntimeVariables>() != null
                && GetComponent<AC.RuntimeVariables>().globalVars != null)
            {
                optionsData.linkedVariables = AC.SaveSystem.CreateVariablesData(GetComponent<AC.RuntimeVariables>().globalVars, true, AC.VariableLocation.Global);
            }

            // ermc is rebuilt on every save, so it always matches remaining_clues once a save has
            // completed.
            string rckToString = remaining_clues.ToString();
            abcOptions.ermc = SecureClues.EncryptValue(Options_Key, rckToString, password);

            string newOptionDataToString = null;

            if (AC.SaveSystem.GetSaveMethod() == AC.SaveMethod.JSON) newOptionDataToString = JsonConvert.SerializeObject(abcOptions);
            else if (AC.SaveSystem.GetSaveMethod() == AC.SaveMethod.XML) newOptionDataToString = AC.Serializer.SerializeObjectXML<ABCOptionsData>(abcOptions);
            else newOptionDataToString = AC.Serializer.SerializeObjectBinary(abcOptions);

            // Compared with the stored text so that an unchanged record causes no write and no
            // flush.
            string currentOptionDataString = PlayerPrefsGalnovo.GetString(Options_Key);

            // Trap : Note that SetString() will still write to the PlayerPrefs (even if the value has not changed.
            // In one of my script is called every frame, that was a performance problem. So i put this check if there is changes detected.
            if (currentOptionDataString != newOptionDataToString)
            {
                PlayerPrefsGalnovo.SetString(Options_Key, newOptionDataToString);
                Debug.Log("Save prefs immediately");
                PlayerPrefsGalnovo.Save();
            }
        }
        else
        {
            Log.Error("Where have gone option data?!");
        }


        // Audio preferences are saved even when optionsData is missing.
        AudioSourceManager.SavePreferences();
    }


}
