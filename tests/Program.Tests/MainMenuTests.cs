/*
 * Drives the main menu and its pages, and checks both what the screen shows and the options record
 * that is stored. Most tests start from Game.ToMainMenu. Restart resets the engine and boots again
 * on the same stored data, to show what survives a new launch. Saved reads the record back from
 * PlayerPrefsGalnovo with the binary serializer. The debug variable, the save method and the
 * screen resolution are process-wide, so the constructor and Dispose put them back for the next
 * test. Click sends OnClick directly to an object that Game.Run cannot name uniquely.
 */
using System;
using System.Linq;
using System.Reflection;
using AC;
using MenuMode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu and its pages (options, trophies, episodes, Facebook, debug), and the options record they save.
public class MainMenuTests : EngineTest
{
	/// <summary>
	/// Every test starts with the debug variable unset. J18 sets it before the menu is built.
	/// </summary>
	public MainMenuTests()
	{
		Environment.SetEnvironmentVariable("PROGRAM_DEBUG", null);
	}

	/// <summary>
	/// Binary saving and 1920x1080 are what J10_FirstRun expects as the defaults. Leaving another
	/// value here would change later tests.
	/// </summary>
	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("PROGRAM_DEBUG", null);
		KickStarter.settingsManager.saveMethod = SaveMethod.Binary;
		Screen.SetResolution(1920, 1080, true);
		base.Dispose();
	}

	// A new process on the same data: boot, skip the splash, start, pick the profile in slot A.
	static void Restart()
	{
		// Escape skips the splash, and the frame counts let each screen settle before the next
		// click. Each call counts as one more launch in numLaunch.
		Engine.Reset();
		Game.Boot();
		Game.Run("key Escape", "frames 20", "click Button_Start", "frames 45", "click Button_Profil_A", "frames 25");
	}

	// The options record as it is stored (binary, the default save method).
	static ABCOptionsData Saved()
	{
		// This always reads binary, so it does not apply to a test that switches the save method.
		return Serializer.DeserializeObjectBinary<ABCOptionsData>(PlayerPrefsGalnovo.GetString(ABCOptions.Options_Key));
	}

	static void Click(GameObject go)
	{
		// Two frames after the notify let the page react before the caller reads the screen.
		UICamera.Notify(go, "OnClick", null);
		Engine.RunFrames(2);
	}

	[Fact]
	public void J06_MainMenu_ShowsTheProfileAndOpensItsPages()
	{
		Game.ToMainMenu();
		string screen = Game.Screen();
		// A fresh profile shows 0% progress and an ego score of 0 out of 1080, with no timeline
		// notification.
		Assert.Contains("Main/Label_Name: label \"Alice\"", screen);
		Assert.Contains("Main/Label_Progression: label \"0%\"", screen);
		Assert.Contains("Main/EgoScore: label \"0 / 1080\"", screen);
		Assert.DoesNotContain("Timeline_Notification", screen);

		// The achievement is unlocked while the main page is open. Its notification shows once the
		// main page comes back from Options.
		Profils.current.datas.UnlockAchievement(0);
		Game.Run("click Button_Options", "frames 3");
		Assert.DoesNotContain("Label_Name", Game.Screen());
		Assert.Contains("Options/Tab_Lang", Game.Screen());
		Game.Run("click Button_OptionsBack", "frames 3");
		Assert.Contains("Main/Timeline_Notification", Game.Screen());

		Game.Run("click Button_profil", "frames 30");
		Assert.Equal((int)MENU.PROFILS, Menus.cur);
	}

	[Fact]
	public void J07_Play_NewGameAsksForTheIntroSceneInCinematicMode()
	{
		Game.ToMainMenu();
		// A new game loads the intro scene in cinematic mode within 120 frames.
		Game.Run("click Button_Play", "frames 120");
		Assert.Equal("cin_intro_01", SceneManager.GetActiveScene().name);
		Assert.IsType<ABC_Cinematic_GameMode>(Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode);
	}

	[Fact]
	public void J07_Play_AFinishedGameIsResetBeforeTheIntro()
	{
		Game.ToMainMenu();
		// A progression of 1 counts as a finished game. Play sets it back to -1 before loading the
		// intro.
		Profils.current.datas.progression = 1f;
		Game.Run("click Button_Play", "frames 120");
		Assert.Equal(-1f, Profils.current.datas.progression);
		Assert.Equal("cin_intro_01", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void J08_RateNow_RatedAnswerIsSavedAndHidesTheButton()
	{
		Game.ToMainMenu();
		Assert.False(Saved().alreadyRated);
		// The RATED answer is given before the click, so the rating dialog receives it. The flag
		// is saved at once and the button disappears.
		Game.Run("answer RATED", "click Button_RateNow", "frames 3");
		Assert.True(Saved().alreadyRated);
		Assert.DoesNotContain("Button_RateNow", Game.Screen());
	}

	[Fact]
	public void J08_RateDialog_OpensByItselfOnTheThirdLaunchAndDeclines()
	{
		Game.ToMainMenu();
		// ToMainMenu is launch 1, and each Restart adds one. Nothing asks on launch 2. On launch 3
		// the rate dialog opens by itself and, with no answer given, is saved as declined, not
		// rated.
		Restart();
		Assert.Equal(2, Saved().numLaunch);
		Assert.False(Saved().declinedRate);
		Restart();
		Assert.Equal(3, Saved().numLaunch);
		Assert.True(Saved().declinedRate);
		Assert.False(Saved().alreadyRated);
	}

	[Fact]
	public void J09_Options_ChangesAreSavedOnCloseAndKeptAfterRestart()
	{
		Game.ToMainMenu();
		// Choosing the language switches the interface at once, as the French tab label shows.
		Game.Run("click Button_Options", "frames 3", "click Voice_FR", "click Toggle_Subtitles", "click LangGrid/Item_1#2");
		Assert.Contains("Tab_Lang/Label: label \"Langue\"", Game.Screen());
		Game.Run("click Tab_Volume", "frames 2");
		// The sliders are set directly through UISlider.value, not by dragging.
		Ui.Find("Slider_Music").GetComponent<UISlider>().value = 0.25f;
		Game.Run("click Tab_Video", "click Button_LowQuality", "click Tab_Controls", "frames 2", "click Button_Pad", "frames 2", "click InvertY", "frames 2");
		Ui.Find("Sensitivity").GetComponent<UISlider>().value = 0.8f;
		// invertY is not saved while the page is open. Closing the page with Back writes the
		// record.
		Assert.False(Saved().invertY);
		Game.Run("click Button_OptionsBack", "frames 3");
		Assert.True(Saved().invertY);

		Restart();
		ABCOptionsData options = ABCOptions.Get().abcOptions;
		// After the restart every change is back: voice language 1, subtitles off, music 0.25, low
		// quality, pad, sensitivity 0.8 and the menu text in French.
		Assert.Equal(1, options.audioLang);
		Assert.False(options.showSubtitles);
		Assert.Equal(0.25f, options.musicVolume);
		Assert.Equal(EGameQuality.Low, options.quality);
		Assert.True(options.pad);
		Assert.Equal(0.8f, options.sensitivity);
		Assert.Contains("Button_Play/Label: label \"Jouer\"", Game.Screen());
		Game.Run("click Button_Options", "frames 3");
		string screen = Game.Screen();
		Assert.Contains("Voice_FR: toggle on", screen);
		Assert.Contains("Toggle_Subtitles: toggle off", screen);
	}

	[Fact]
	public void J09_Resolution_IsKeptWhenConfirmedAndRevertedAfter10Seconds()
	{
		Game.ToMainMenu();
		Game.Run("click Button_Options", "frames 3", "click Tab_Video", "frames 2");
		// The popup value is set directly. Changing it applies 1280x720 at once and opens a
		// confirmation that counts down from 10.
		UIScrollablePopupList list = UnityEngine.Object.FindObjectOfType<MenuOptions>().resolutionPopupList;
		list.value = "1280x720";
		Engine.RunFrames(2);
		Assert.Contains("Texte: label \"Keep this resolution?\\n10\"", Game.Screen());
		Assert.Equal(1280, Screen.width);
		// After 150 frames the dialog is still up. After 210 more, with no answer, the resolution
		// and the saved value both go back to 1920x1080.
		Engine.RunFrames(150);
		Assert.Contains("Keep this resolution?", Game.Screen());
		Assert.Equal(1280, Screen.width);
		Engine.RunFrames(210);
		Assert.Equal(1920, Screen.width);
		Assert.Equal("1920x1080", ABCOptions.Get().abcOptions.screenResolution);
		Assert.DoesNotContain("Texte", Game.Screen());

		list.value = "1280x720";
		// Confirming with YES keeps 1280x720 well past the point where it would have reverted.
		Game.Run("frames 30", "click Button_YES", "frames 400");
		Assert.Equal(1280, Screen.width);
		Assert.Equal("1280x720", ABCOptions.Get().abcOptions.screenResolution);
	}

	[Fact]
	public void J09_VolumePage_PadRowsAreMusicSpeechAndSound()
	{
		Game.ToMainMenu();
		Game.Run("click Button_Options", "frames 3", "click Tab_Controls", "frames 2", "click Button_Pad", "frames 2");
		// The pad's left shoulder twice: from the controls page back to the volume page.
		Engine.PressButton("ButtonTriggerLU");
		Engine.RunFrames(5);
		Engine.PressButton("ButtonTriggerLU");
		Engine.RunFrames(5);
		// Left once on the first row, twice on the second, three times on the third.
		for (int row = 0; row < 3; ++row)
		{
			// Each left push on this row is followed by a neutral axis, so that it counts as a
			// separate press.
			for (int push = 0; push <= row; ++push)
				Game.Run("axis Horizontal -1", "axis Horizontal 0");
			// The vertical push moves on to the next row.
			Game.Run("axis Vertical -1", "axis Vertical 0");
		}
		// Expected values of 0.9, 0.8 and 0.7 after one, two and three presses fit a step of 0.1
		// down from 1. The slider shows the same value as the data.
		OptionsData options = ABCOptions.Get().optionsData;
		Assert.Equal(0.9f, options.musicVolume, 3);
		Assert.Equal(0.8f, options.speechVolume, 3);
		Assert.Equal(0.7f, options.sfxVolume, 3);
		Assert.Contains("PageVolume/Slider_Speech: slider 0.80", Game.Screen());
	}

	[Fact]
	public void J10_FirstRun_SavesDefaultsWithTheClueCounterEncrypted()
	{
		Game.ToMainMenu();
		ABCOptionsData saved = Saved();
		// The first run saves the defaults with numLaunch at 1. ermc is stored encrypted under the
		// options key, so its text differs from "10" but decrypts to it.
		Assert.Equal(1, saved.numLaunch);
		Assert.Equal((int)LANG.English, saved.language);
		Assert.Equal(0, saved.audioLang);
		Assert.Equal("1920x1080", saved.screenResolution);
		Assert.Equal(EGameQuality.High, saved.quality);
		Assert.Equal(0.5f, saved.sensitivity);
		Assert.NotEqual("10", saved.ermc);
		Assert.Equal("10", SecureClues.DecryptValue(ABCOptions.Options_Key, saved.ermc, null));
	}

	[Fact]
	public void J10_LoadPrefs_ReplacesWhatTheGameDoesNotOffer()
	{
		// German text, voice 7 and a 123x45 resolution are not offered. Loading replaces them with
		// English, voice 0 and 1024x768, keeps Low quality and turns ermc into 42 remaining clues.
		ABCOptionsData data = new ABCOptionsData { language = (int)LANG.German, audioLang = 7, screenResolution = "123x45", quality = EGameQuality.Low };
		data.ermc = SecureClues.EncryptValue(ABCOptions.Options_Key, "42", null);
		PlayerPrefsGalnovo.SetString(ABCOptions.Options_Key, Serializer.SerializeObjectBinary(data));
		PlayerPrefsGalnovo.Save();
		// Boot loads the record written just above.
		Game.Boot();
		ABCOptions options = ABCOptions.Get();
		Assert.Equal((int)LANG.English, options.abcOptions.language);
		Assert.Equal(0, options.abcOptions.audioLang);
		Assert.Equal("1024x768", options.abcOptions.screenResolution);
		Assert.Equal(EGameQuality.Low, options.abcOptions.quality);
		Assert.Equal(42, options.remaining_clues);
	}

	[Theory]
	[InlineData(SaveMethod.JSON, "{")]
	[InlineData(SaveMethod.XML, "<")]
	[InlineData(SaveMethod.Binary, "AAEAAAD")]
	public void J10_SavePrefs_RoundTripsInEachSaveMethod(SaveMethod method, string start)
	{
		Game.Boot();
		// Each method writes its own kind of text, checked by its first characters after any byte
		// order mark. The fields are then cleared, and LoadPrefs must bring all three back.
		KickStarter.settingsManager.saveMethod = method;
		ABCOptions options = ABCOptions.Get();
		options.abcOptions.invertX = true;
		options.abcOptions.screenResolution = "1280x720";
		options.remaining_clues = 7;
		options.SavePrefs();
		Assert.StartsWith(start, PlayerPrefsGalnovo.GetString(ABCOptions.Options_Key).TrimStart('\uFEFF'));
		options.abcOptions.invertX = false;
		options.remaining_clues = 0;
		options.LoadPrefs();
		Assert.True(options.abcOptions.invertX);
		Assert.Equal("1280x720", options.abcOptions.screenResolution);
		Assert.Equal(7, options.remaining_clues);
	}

	[Fact]
	public void J14_Achievements_ShowUnlockedTrophiesAndMarkTheUnseen()
	{
		Game.ToMainMenu();
		// Achievements 0 and 3 are unlocked. The tiles named Item_1 are gathered in grid order,
		// one for each achievement.
		Profils.current.datas.UnlockAchievement(0);
		Profils.current.datas.UnlockAchievement(3);
		Game.Run("click Button_Achievements", "frames 3");
		Transform[] tiles = Ui.Find("Achievements/ScrollView/Grid").GetComponentsInChildren<Transform>().Where(t => t.name == "Item_1").ToArray();
		Assert.Equal(Config<Achievements>.Instance.count, tiles.Length);
		Assert.Equal("trophy_01", tiles[0].Find("Icone").GetComponent<UISprite>().spriteName);
		Assert.Equal("trophy_unknown", tiles[1].Find("Icone").GetComponent<UISprite>().spriteName);
		Assert.Equal("Ego bronze", tiles[0].Find("Label").GetComponent<UILabel>().text);
		Assert.Equal("Farsight bronze", tiles[3].Find("Label").GetComponent<UILabel>().text);
		// The gallery centres on the last one unlocked, which is then seen; the other stays marked new.
		Assert.Contains("Label_Description: label \"Earn the first Farsight trophy\"", Game.Screen());
		Assert.True(tiles[0].Find("New").gameObject.activeSelf);
		Assert.False(tiles[3].Find("New").gameObject.activeSelf);
		Assert.Equal(new[] { 0 }, Profils.current.datas.achievements.list);

		// A locked tile shows no share button. The unlocked tile shows its description, and
		// sharing from it logs in.
		Click(tiles[1].gameObject);
		Assert.DoesNotContain("Button_ShareTrophy", Game.Screen());
		Click(tiles[0].gameObject);
		Assert.Contains("Label_Description: label \"Earn your first ego points\"", Game.Screen());
		Game.Run("click Button_ShareTrophy");
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
	}

	[Fact]
	public void J15_Episodes_TabsSwitchThePages()
	{
		Game.ToMainMenu();
		// Each tab shows its own page label and hides the other one.
		Game.Run("click Button_Episodes", "frames 2", "click Button_ShowConsommables");
		Assert.Contains("Label_Consommables", Game.Screen());
		Assert.DoesNotContain("Label_Episodes", Game.Screen());
		Game.Run("click Button_ShowEpisodes");
		Assert.Contains("Episodes/PageEpisodes/Label_Episodes: label \"The episodes of the case\"", Game.Screen());
		Assert.DoesNotContain("Label_Consommables", Game.Screen());
	}

	[Fact]
	public void J17_Facebook_LoginThenShareSavesTheRewardFlag()
	{
		// Logs out first, so the page starts on "Log in".
		Facebook.Unity.FB.LogOut();
		Game.ToMainMenu();
		Game.Run("click Button_Facebook", "frames 2");
		Assert.Contains("Label_Login: label \"Log in\"", Game.Screen());
		Assert.Contains("Label_RecompShare", Game.Screen());
		Game.Run("click Button_Login", "frames 2");
		Assert.Contains("Label_Login: label \"Log out\"", Game.Screen());
		// Sharing saves alreadyShared and hides the share reward label. Liking is a separate flag
		// and stays false.
		Game.Run("click Button_Share", "frames 2");
		Assert.True(Saved().alreadyShared);
		Assert.DoesNotContain("Label_RecompShare", Game.Screen());
		Assert.False(Saved().alreadyLiked);
		Game.Run("click Button_FacebookBack", "frames 2");
		Assert.Contains("Main/Button_Play", Game.Screen());
	}

	[Fact]
	public void J18_DebugMenu_JumpsToTheObjectiveWithItsItems()
	{
		// Set before the menu is built, so that the debug button is there.
		Environment.SetEnvironmentVariable("PROGRAM_DEBUG", "1");
		Game.ToMainMenu();
		Game.Run("click Button_Debug", "frames 2");
		Assert.Contains("Debug/Item_1/Label: label \"Obj1  lon_sco_01_street_morning\\nMeet the inspector\"", Game.Screen());
		// Next moves the list on to the following objective.
		Game.Run("click Button_Nxt", "frames 2");
		Assert.Contains("Debug/Item_1/Label: label \"Obj2  lon_sco_01_street_morning\\nQuestion the witness\"", Game.Screen());
		Game.Run("click Debug/Item_1");
		// Items whose first step is done and last step is not: the letter (id 1) and the ring (id 0).
		Assert.Equal(new[] { 1, 0 }, RuntimeInventory.instance.localItems.Select(i => i.id));
		// The jump puts the profile in DEBUG mode. Once the level has loaded, the objectives page
		// lists the chosen objective.
		Assert.Equal(Profils.MODE.DEBUG, Profils.Instance.mode);
		Game.Run("frames 150", "click Button_Objectives", "frames 10");
		Assert.Equal("lon_sco_01_street_morning", SceneManager.GetActiveScene().name);
		Assert.Contains("OBJECTIVE(Clone)/ScrollView/Grid/Objective/Label: label \"Question the witness\"", Game.Screen());
	}
}
