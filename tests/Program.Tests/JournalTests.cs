/*
 * Drives the credits, the journal with its timeline, reconstitution and log tabs, the shop and
 * paywall, and the language settings, then checks what each page shows and saves. Most tests start
 * from Game.ToMainMenu or Game.Boot and set profile data through Datas() or a singleton. They then
 * run clicks and frames through Game.Run and read labels, sprites and audio sources through Find.
 * Open switches to a menu with no click, for pages that no button reaches here. Datas() reads
 * Profils.current on every call, so each test sets the flags a page needs before opening that
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galnovo;
using MenuMode;
using UnityEngine;
using Xunit;

// Front-end pages: credits, journal (timeline, reconstitutions, log tabs), shop and paywall, languages.
public class JournalTests : EngineTest
{
	/// <summary>
	/// Switches to the menu directly, then gives it 30 frames to build before the caller looks
	/// anything up.
	/// </summary>
	static void Open(MENU menu)
	{
		Menus.SwitchTo(menu);
		Engine.RunFrames(30);
	}

	static GameObject Find(string path)
	{
		return Ui.Find(path);
	}

	/// <summary>
	/// The current profile is read on each call rather than kept, so a profile switch is always
	/// followed.
	/// </summary>
	static ProfilDatas Datas()
	{
		return Profils.current.datas;
	}

	[Fact]
	public void J11_Credits_ScrollStyledLinesAndPlayTheEndingMusic()
	{
		Game.ToMainMenu();
		// The ending flag and the last scene are set before the credits open. The assertions below
		// expect the special music at full volume while the credits run, and the flag cleared once
		// Back is pressed.
		Singleton<ABCGameConfigurator>.Instance.specialEnd = true;
		Singleton<ABCGameConfigurator>.Instance.LastScene = "lon_whi_05_afternoon";
		Game.Run("click Button_Options", "frames 5", "click Button_Credits", "frames 150");
		// After 150 frames of scrolling, the labels' world heights are compared. The closing line
		// must sit below the gold title, so the lines run top to bottom.
		List<UILabel> lines = Find("Credits/Labels").GetComponentsInChildren<UILabel>().ToList();
		UILabel title = lines.First(l => l.text == "Credits");
		Assert.Equal(new Color(1f, 0.8f, 0.2f, 1f), title.color);
		Assert.Contains(lines, l => l.text == "Thank you for playing" && l.transform.position.y < title.transform.position.y);
		AudioSource music = Find("SpecialMusic").GetComponent<AudioSource>();
		Assert.Equal(1f, music.volume);
		Assert.NotNull(Find("Canvas_1"));
		Game.Run("click Credits/Button_Back", "frames 30");
		// Back must silence the music, clear specialEnd and return to the main menu, all within 30
		// frames.
		Assert.Equal(0f, music.volume);
		Assert.False(Singleton<ABCGameConfigurator>.Instance.specialEnd);
		Assert.Equal((int)MENU.MAIN, Menus.cur);
	}

	[Fact]
	public void Credits_ParseKeepsAOneCharacterLastField()
	{
		// The parse is expected to give two styles, 48 and 32 points. The lone "&", a last field
		// only one character long, must still be read and tied to the second style.
		Credits credits = new Credits();
		credits.Load("Credits/Credits");
		Assert.Equal(new[] { 48f, 32f }, credits.styles.Select(s => s.fontSize));
		TextLine amp = credits.texts.Single(t => t.text == "&");
		Assert.Same(credits.styles[1], amp.style);
	}

	[Fact]
	public void J12_Timeline_PlaySkipsLockedVignettesAndTracksSeenOnes()
	{
		Game.ToMainMenu();
		// Indexes 1 and 3 are unlocked. The page is expected to read 1/5, to show Item_1 with the
		// locked sprite and to give Item_2 its picture.
		Datas().UnlockVignette(1);
		Datas().UnlockVignette(3);
		Game.Run("click Button_Log", "frames 30");
		Assert.Equal("1/5", Find("Available_Content").GetComponent<UILabel>().text);
		Assert.Equal("VignetteLocked", Find("Grid/Item_1/Sprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("vignette_02", Find("Grid/Item_2/Sprite").GetComponent<UISprite>().spriteName);
		// Play starts at once: two frames later the counter has moved to 2/5 and the first line's
		// subtitle shows.
		Game.Run("click Page_Timeline/Button_Play", "frames 2");
		Assert.Equal("2/5", Find("Available_Content").GetComponent<UILabel>().text);
		Assert.Equal("A first clue.", Find("Subtitles").GetComponent<UILabel>().text);
		// After 160 more frames the counter reads 4/5. Only the vignette that was played is marked
		// seen: 1 is seen and 3 is still unseen.
		Game.Run("frames 160");
		Assert.Equal("4/5", Find("Available_Content").GetComponent<UILabel>().text);
		Assert.False(Datas().IsUnseenVignette(1));
		Assert.True(Datas().IsUnseenVignette(3));
		// A grid click during play stops it. The counter goes back to the clicked item, the play
		// icon returns and the subtitles are gone.
		Game.Run("click Page_Timeline/Button_Play", "frames 2", "click Grid/Item_2", "frames 2");
		Assert.Equal("2/5", Find("Available_Content").GetComponent<UILabel>().text);
		Assert.NotNull(Find("Button_Play/IconPlay"));
		Assert.Null(Find("Subtitles"));
	}

	[Fact]
	public void UnlockedVignettes_AreFoundBeyondTheUnseenListCapacity()
	{
		// The ProfilDatas is fresh, with only index 4 unlocked. The lookup must still return 4,
		// past the size of the unseen list.
		ProfilDatas datas = new ProfilDatas();
		datas.UnlockVignette(4);
		Assert.Equal(new[] { 4 }, datas.GetUnlockedVignetteIndexes());
	}

	[Fact]
	public void J13_Reconstitutions_OnlyUnlockedOnesReplayInReconstitutionMode()
	{
		Game.ToMainMenu();
		// Only Bexhill's flag is set. Reconstitution 1 therefore has only its disabled button, and
		// button 2 can be clicked.
		Datas().SetRecoFlag(MenuReconstitutions.LOCATION.BEXHILL, true);
		Game.Run("click Button_Log", "frames 30", "click Button_Reconstitution", "frames 5");
		Assert.Null(Find("Button_Reconstrution_1"));
		Assert.NotNull(Find("ButtonOFF_Reconstrution_1"));
		// Loading it leaves the reconstitution scene active under ABC_Reconstitution_GameMode, and
		// index 1 is marked seen.
		Game.Run("click Button_Reconstrution_2", "frames 60");
		Assert.Equal("bex_reconstitution", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.IsType<ABC_Reconstitution_GameMode>(Singleton<GameManager>.Instance.GameMode);
		Assert.False(Datas().IsUnseenReconstitution(1));
	}

	[Fact]
	public void J15_Log_TabsShowOnePageAndThePauseMenuOpensReconstitutions()
	{
		Game.ToMainMenu();
		Game.Run("click Button_Log", "frames 30", "click Button_Trophee", "frames 5");
		Assert.NotNull(Find("Journal/Page_Trophy"));
		Assert.Null(Find("Journal/Page_Timeline"));
		Game.Run("click Button_Timeline", "frames 5");
		Assert.NotNull(Find("Journal/Page_Timeline"));
		Game.Run("click Journal/Button_Back", "frames 30");
		// A menuWhereToGo of 1 opens the quest log on its reconstitutions page. The page uses the
		// request up and sets the value back to -1.
		ABCGameConfigurator.Instance.menuWhereToGo = 1;
		Open(MENU.QUESTLOG);
		Assert.NotNull(Find("Journal/Page_Reconstitutions"));
		Assert.Equal(-1, ABCGameConfigurator.Instance.menuWhereToGo);
	}

	[Fact]
	public void J16_Shop_PurchaseIsRefusedWhileUnpaidAndNothingUnlocks()
	{
		Game.ToMainMenu();
		// The shop button shows on handheld devices only: open the page as it does.
		Open(MENU.SHOP);
		// The hints text is kept so it can be compared after the refused purchase, which must
		// leave it unchanged.
		string hints = Find("Shop/Label_Hints").GetComponent<UILabel>().text;
		Assert.Equal("abc_pack01", Find("InApp_1/Label_Name").GetComponent<UILabel>().text);
		Game.Run("click InApp_1", "frames 5");
		Assert.Contains("Buy for", Game.Screen());
		// YES and then Restore, with no payment recorded. The dialog closes, the pack stays TOBUY
		// and the infinite clue status stays TOBUY as well.
		Game.Run("click Button_YES", "frames 10", "click Button_Restore", "frames 10");
		Assert.DoesNotContain("Buy for", Game.Screen());
		Assert.Equal(hints, Find("Shop/Label_Hints").GetComponent<UILabel>().text);
		Assert.Equal(AInAppService.EProductStatus.TOBUY, InAppManager.Instance.GetPreviousBuyStatus("abc_pack01"));
		Assert.Equal(AInAppService.EProductStatus.TOBUY, AutoSolverUI.InfiniteClueStatus());
	}

	[Fact]
	public void CheckInApp_TheStoreAnswerDecidesAndThePaywallBuysTheLoadedEpisode()
	{
		Game.Boot();
		// Episode 3 is checked with Stop on failure. An End of -1 is the stop taken while the
		// store has not reported the episode bought.
		ActionCheckInApp check = new ActionCheckInApp();
		check.episode = ActionCheckInApp.Episode.episode_03;
		check.resultActionFail = AC.ResultAction.Stop;
		check.resultActionTrue = AC.ResultAction.Continue;
		Assert.Equal(-1, check.End(new List<AC.Action> { check }));
		bool bought = false;
		// The paywall's delegate records a purchase, and a click on Buy alone must not call it.
		PaywallUI paywall = Object.Instantiate(Resources.Load<GameObject>("UI/PAYWALL")).GetComponent<PaywallUI>();
		paywall.@delegate = () => bought = true;
		Assert.True(Ui.Click("Button_Buy"));
		Assert.False(bought);
		// The store's private inventory callback is invoked through reflection, with the episode's
		// product listed as a purchase. After that, End no longer returns -1.
		typeof(GoogleIABManager).GetMethod("InventoryReceived", BindingFlags.Static | BindingFlags.NonPublic)
			.Invoke(null, new object[] { new List<GooglePurchase> { new GooglePurchase { productId = "abc_episode03" } }, new List<GoogleSkuInfo>() });
		Assert.NotEqual(-1, check.End(new List<AC.Action> { check }));
	}

	[Fact]
	public void J19_Localisation_LiveLabelsFollowTheTextLanguageAndClipsTheVoiceLanguage()
	{
		Game.ToMainMenu();
		Datas().UnlockVignette(0);
		// The voice is set to French while the text stays English. The subtitle follows the text
		// language, and the clip comes from the French speech folder.
		ABCOptions.Get().abcOptions.audioLang = (int)VOICE_CODE.FR;
		Game.Run("click Button_Log", "frames 30", "click Page_Timeline/Button_Play", "frames 2");
		Assert.Equal("The case begins.", Find("Subtitles").GetComponent<UILabel>().text);
		Assert.Same(Resources.Load<AudioClip>("Speech/French/Common/vignette_01"), Find("Page_Timeline").GetComponent<AudioSource>().clip);
		// Changing the text language updates the live subtitle label within two frames, without
		// reopening the page.
		LocalizationManager.Instance.ChangeLang(LANG.French);
		Engine.RunFrames(2);
		Assert.Equal("L'enquête commence.", Find("Subtitles").GetComponent<UILabel>().text);
		Game.Run("click Button_Reconstitution", "frames 5");
		Assert.Equal("Rejouer une reconstitution", Find("Page_Reconstitutions/Title").GetComponent<UILabel>().text);
		// The Back label keeps its English text while the journal stays open, and it reads Retour
		// only once the journal is opened again.
		Assert.Equal("Back", Find("Journal/Button_Back/Label").GetComponent<UILabel>().text);
		Game.Run("click Journal/Button_Back", "frames 30");
		Game.Run("click Button_Log", "frames 30");
		Assert.Equal("Retour", Find("Journal/Button_Back/Label").GetComponent<UILabel>().text);
	}
}
