/*
 * Drives the front end the way a player would, from boot to the main menu, using the Game helpers.
 * The helpers send key and click commands and count frames so that fades and popups have time to
 * finish. Restart reboots inside a test, and the tests rely on what was written under m_data still
 * being there afterwards, as after a relaunch. Profile slot 0 lives in SlotDir. The tests write,
 * corrupt or delete its files directly, then check how the menus and Profils react.
 */
using System.IO;
using System.Linq;
using MenuMode;
using UnityEngine;
using Xunit;

// The start as a player runs it: boot, splash and start screens, profiles, cloud copies of a slot.
public class FrontEndTests : EngineTest
{
	/// <summary>
	/// Folder of profile slot 0. Profil0.bin and the slot's save files are read from here, and
	/// deleting the folder empties the slot.
	/// </summary>
	string SlotDir { get { return Path.Combine(m_data, "Profils", "0"); } }

	/// <summary>
	/// Acts as a relaunch. It resets the engine, then Game.Boot clears the game's singletons and
	/// static flags before booting again, so only what is on disk carries over.
	/// </summary>
	static void Restart()
	{
		Engine.Reset();
		Game.Boot();
	}

	static void ToProfiles()
	{
		// These are the same steps Game.ToMainMenu takes before picking a slot. Escape skips the
		// splash, Button_Start leaves the start screen, and the 45 frames let the cloud check end.
		// Slot clicks are refused while that check's popup is up.
		Game.Run("key Escape", "frames 20", "click Button_Start", "frames 45");
	}

	[Fact]
	public void J01_Boot_CountsLaunchReadsIniAndShowsTheFirstMenu()
	{
		Directory.CreateDirectory(Path.Combine(m_data, "External"));
		// Language is listed twice, FR then XX. After the boot only FR is expected in the
		// available lists.
		File.WriteAllText(Path.Combine(m_data, "External", "Settings.ini"), "[Localization]\nLanguage=FR\nLanguage=XX\nVoices=FR\n");
		System.Environment.SetEnvironmentVariable("PROGRAM_ROOT", Path.Combine(m_data, "Data"));
		Game.Boot();
		Assert.Equal("Menus", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.IsType<ABC_Menus_GameMode>(Galnovo.Singleton<Galnovo.GameManager>.Instance.GameMode);
		Assert.Equal((int)MENU.DISCLAIMER, Menus.cur);
		Assert.Equal(new[] { "FR" }, Config<GameConfiguration>.Instance.availableLanguages);
		Assert.Equal(new[] { "FR" }, Config<GameConfiguration>.Instance.availableVoices);
		Assert.True(Social.localUser.authenticated);
		// A second boot makes two launches in this test, so the counter read afterwards is 2.
		Restart();
		Assert.Equal(2, ABCOptions.Get().abcOptions.numLaunch);
	}

	[Fact]
	public void J02_MenuNavigation_SwitchFadesAndBackReturns()
	{
		Game.ToMainMenu();
		Assert.Equal((int)MENU.MAIN, Menus.cur);
		// SwitchTo does not change Menus.cur at once. Two frames in, the fade is pending and MAIN
		// is still current. The switch lands within the next 30 frames.
		Menus.SwitchTo(MENU.PROFILS);
		Engine.RunFrames(2);
		Assert.True(Fade.pending);
		Assert.Equal((int)MENU.MAIN, Menus.cur);
		Engine.RunFrames(30);
		Assert.Equal((int)MENU.PROFILS, Menus.cur);
		// The 15 frames let the profiles page settle before Back is clicked. Back leads to MAIN,
		// the page this one was switched from.
		Game.Run("frames 15", "click Button_Back", "frames 30");
		Assert.Equal((int)MENU.MAIN, Menus.cur);
	}

	[Fact]
	public void J02_MenuHistory_PreviousPageAndRevisitClamp()
	{
		MenuHistory history = new MenuHistory();
		foreach (MENU menu in new[] { MENU.START, MENU.PROFILS, MENU.MAIN, MENU.CREDITS })
			history.Push((int)menu);
		// With CREDITS on top, the previous page is MAIN, the entry just below it.
		Assert.Equal((int)MENU.MAIN, history.GetPrvPage());
		// Pushing a page that is already in the history goes back to that entry and drops the ones
		// after it. The page before PROFILS is then START.
		history.Push((int)MENU.PROFILS);
		Assert.Equal((int)MENU.START, history.GetPrvPage());
	}

	[Fact]
	public void J03_Splash_ShowsScreensInOrderThenStart()
	{
		Game.Boot();
		Engine.RunFrames(30);
		GameObject camera = Ui.Find("MENU_SplashScreen(Clone)/Camera");
		// Only textures that are set count, so the check sees the two splash screens in the order
		// they are shown.
		Assert.Equal(new[] { "01_Disclaimer", "02_Studio" }, camera.GetComponentsInChildren<UITexture>().Where(t => t.mainTexture != null).Select(t => t.mainTexture.name));
		// After 90 frames the splash is still up. After 180 it has handed over to START.
		Engine.RunFrames(60);
		Assert.Equal((int)MENU.SPLASH, Menus.cur);
		Engine.RunFrames(90);
		Assert.Equal((int)MENU.START, Menus.cur);
		Assert.Contains("Button_Start/Label: label \"Touch the screen to start\"", Game.Screen());
		Game.Run("click Button_Start", "frames 20");
		Assert.Equal((int)MENU.PROFILS, Menus.cur);
	}

	[Fact]
	public void J03_Splash_EscapeSkipsToStart()
	{
		Game.Boot();
		Game.Run("key Escape", "frames 20");
		Assert.Equal((int)MENU.START, Menus.cur);
	}

	[Fact]
	public void J03_Start_LeftWhenTheHeldMouseIsReleased()
	{
		Game.Boot();
		Game.Run("key Escape", "frames 20");
		// The start screen reacts to the release, not the press. Twenty frames held leave it on
		// START, and twenty frames after release it is on PROFILS.
		Engine.SetMouseButton(0, true);
		Engine.RunFrames(20);
		Assert.Equal((int)MENU.START, Menus.cur);
		Engine.SetMouseButton(0, false);
		Engine.RunFrames(20);
		Assert.Equal((int)MENU.PROFILS, Menus.cur);
	}

	[Fact]
	public void J04_Profiles_CreateSelectAndDeleteWithConfirmation()
	{
		Game.ToMainMenu("Alice");
		// Creating the profile writes Profil0.bin to slot 0 straight away, with no game save
		// needed.
		Assert.True(File.Exists(Path.Combine(SlotDir, "Profil0.bin")));
		Restart();
		ToProfiles();
		Assert.Contains("Button_Profil_A/Profil/Profil_A: label \"Alice\"", Game.Screen());
		Game.Run("click Button_Profil_A", "frames 25");
		Assert.Equal((int)MENU.MAIN, Menus.cur);
		Assert.Equal("Alice", Profils.current.datas.name);
		Menus.SwitchTo(MENU.PROFILS);
		// This click opens the delete confirmation. Nothing is removed until YES, after which the
		// slot folder and the current profile are both gone and the slot offers creation again.
		Game.Run("frames 45", "click Button_Profil_A/A", "frames 2");
		Assert.Contains("POPUP_YesNo(Clone)/Texte: label \"Delete this profile?\"", Game.Screen());
		Game.Run("click Button_YES", "frames 2");
		Assert.False(Directory.Exists(SlotDir));
		Assert.Null(Profils.current);
		Assert.Contains("Button_Profil_A/Create_Profil: label \"New profile\"", Game.Screen());
	}

	[Fact]
	public void J04_ProfileName_KeepsLettersDigitsSingleSpacesUpTo13()
	{
		// Worked example. The ! and _ are dropped and the double space folds into one, giving "Jo
		// hnDoe 12345678". That is then cut to 13 characters: "Jo hnDoe 1234".
		Game.ToMainMenu("Jo!  hn_Doe 12345678");
		Assert.Equal("Jo hnDoe 1234", Profils.current.datas.name);
	}

	[Fact]
	public void J04_ProfileName_EmptyIsRefused()
	{
		Game.Boot();
		ToProfiles();
		// YES with no name typed keeps the menu on PROFILS, and no profile or folder is made for
		// slot 0.
		Game.Run("click Button_Profil_A", "click Button_YES", "frames 25");
		Assert.Equal((int)MENU.PROFILS, Menus.cur);
		Assert.Null(Profils.Get(0));
		Assert.False(Directory.Exists(SlotDir));
	}

	[Fact]
	public void J04_Profiles_ASlotClickedDuringTheCloudCheckIsRefused()
	{
		Game.Boot();
		// Only 20 frames after Start, against the 45 of ToProfiles, so the cloud check's popup is
		// still up when the slot is clicked.
		Game.Run("key Escape", "frames 20", "click Button_Start", "frames 20");
		Assert.Contains("POPUP_Cancel(Clone)/Texte: label \"Looking for cloud saves...\"", Game.Screen());
		Game.Run("click Button_Profil_A", "frames 25");
		// Twenty-five frames later the popup has gone, yet the earlier click created no profile.
		Assert.DoesNotContain("POPUP_", Game.Screen());
		Assert.Null(Profils.Get(0));
	}

	[Fact]
	public void J04_Profile_FailingItsCrcIsRefused()
	{
		Game.ToMainMenu("Alice");
		string file = Path.Combine(SlotDir, "Profil0.bin");
		byte[] bytes = File.ReadAllBytes(file);
		// Changes one byte inside the stored name so the file no longer passes its CRC. On the
		// next boot the profile is dropped and its slot folder deleted.
		int at = System.Text.Encoding.ASCII.GetString(bytes).IndexOf("Alice");
		bytes[at] = (byte)'B';
		File.WriteAllBytes(file, bytes);
		Restart();
		Assert.Null(Profils.Get(0));
		Assert.False(Directory.Exists(SlotDir));
	}

	[Fact]
	public void J05_Cloud_SlotFilesGoUpAndComeBack()
	{
		Game.ToMainMenu("Alice");
		// Saving the game here means all three slot files exist to be compared after the cloud
		// restore.
		AC.KickStarter.saveSystem.SaveSaveGame(0);
		string[] names = { "Profil0.bin", "game.sav", "questlog.sav" };
		byte[][] saved = names.Select(n => File.ReadAllBytes(Path.Combine(SlotDir, n))).ToArray();
		// Deleting the local folder leaves only the cloud copy, so after the reboot slot 0 is
		// empty.
		Directory.Delete(SlotDir, true);
		Restart();
		ToProfiles();
		Assert.Null(Profils.Get(0));
		Game.Run("click Button_Cloud_A", "frames 2");
		Assert.Contains("POPUP_YesNo(Clone)/Texte: label \"Replace with the cloud save of ", Game.Screen());
		// YES replaces the empty slot with the cloud copy. The files must come back byte for byte,
		// and the profile must load again.
		Game.Run("click Button_YES", "frames 45");
		Assert.Equal(saved, names.Select(n => File.ReadAllBytes(Path.Combine(SlotDir, n))).ToArray());
		Assert.Equal("Alice", Profils.Get(0).datas.name);
		Assert.Contains("Button_Profil_A/Profil/Profil_A: label \"Alice\"", Game.Screen());
	}
}
