/*
 * Checks the in-game HUD, inventory dragging and examining, hotspot buttons tied to the quest log,
 * tutorials, the pause menu and the automatic help gauge. Every test loads one level. Load runs
 * Level.Load and then 30 more frames. Click asserts that a UI click landed and then gives it 5
 * frames, and Label reads a UILabel by its scene path. MakeHotspot runs as the level's setup
 * callback, so the camera and a hotspot under the mouse are present when the level starts. Many
 * assertions read the current profile's data and the quest steps returned by Entry.
 */
using AC;
using Galnovo;
using UnityEngine;
using Xunit;
using static Level;

public class HudTests : EngineTest
{
	/// <summary>
	/// Level loaded by every test here. InGameTests and InteractionTests load the same one.
	/// </summary>
	const string c_level = "lon_sco_01_street_morning";

	static bool Shown(UIGameDesc.Menu menu)
	{
		// Asks the UI manager whether a menu is on screen, keyed by the menu's Val().
		return Singleton<Galnovo.UIManager>.Instance.IsMenuShown(menu.Val());
	}

	static ABC_InGame_GameMode Load(System.Action setup = null)
	{
		ABC_InGame_GameMode mode = Level.Load(c_level, setup);
		// Thirty frames after loading let the HUD come up before a test acts.
		Engine.RunFrames(30);
		return mode;
	}

	static void Click(string path)
	{
		// The path doubles as the failure message, so a missed click names its control. The 5
		// frames let the click take effect.
		Assert.True(Ui.Click(path), path);
		Engine.RunFrames(5);
	}

	static string Label(string path)
	{
		return Ui.Find(path).GetComponent<UILabel>().text;
	}

	// What the level scene holds: a camera and a hotspot in front of it, under the mouse.
	static Hotspot MakeHotspot(Button use, Button inv)
	{
		GameObject cam = new GameObject("MainCamera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject spot = new GameObject("Hotspot_Door");
		spot.layer = LayerMask.NameToLayer("Hotspot");
		spot.transform.position = new Vector3(0f, 0f, 5f);
		spot.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		Hotspot hotspot = spot.AddComponent<Hotspot>();
		// With AssetFile, the hotspot's buttons run the ActionListAsset set in their assetFile.
		hotspot.interactionSource = InteractionSource.AssetFile;
		if (use != null)
			hotspot.useButtons.Add(use);
		if (inv != null)
			hotspot.invButtons.Add(inv);
		// The camera sits at the origin looking along +z, so a ray through the screen centre hits
		// the 2-unit box at z 5. That puts the hotspot under the mouse.
		Engine.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		return hotspot;
	}

	[Fact]
	public void J27_MainHUD_FoldGaugeAndTimelineAskConfirmation()
	{
		Load();
		MainHUD hud = MainHUD.instance;
		Assert.True(Shown(UIGameDesc.Menu.MAIN_HUD));
		Click("MAIN_HUD(Clone)/BottomRight/Button_Fold");
		Assert.True(hud.Folded);

		// A full gauge of 1 slides the hint panel all the way out even while the HUD is folded.
		// One frame brings clipOffset.y to hintFullOffset.
		Profils.current.datas.autoHelp = 1f;
		Engine.RunFrame();
		Assert.Equal(hud.hintFullOffset, hud.hintClipPanel.clipOffset.y);

		Click("MAIN_HUD(Clone)/RightPanel/Button_Timeline");
		Assert.True(Shown(UIGameDesc.Menu.PROMPT));
		Assert.Equal("Leave the investigation for the timeline?", Label("PROMPT(Clone)/Texte"));
		// NO closes the prompt and leaves the level loaded.
		Click("PROMPT(Clone)/Button_NO");
		Assert.False(Shown(UIGameDesc.Menu.PROMPT));
		Assert.Equal(c_level, Application.loadedLevelName);
	}

	[Fact]
	public void J27_QuitConfirmed_LeavesTheLevelForTheMenus()
	{
		Load();
		Click("MAIN_HUD(Clone)/RightPanel/Button_Timeline");
		Click("PROMPT(Clone)/Button_YES");
		// The 120 frames cover the fade and the load of the Menus scene.
		Engine.RunFrames(120);
		Assert.Equal("Menus", Application.loadedLevelName);
		Assert.Equal(0, Singleton<ABCGameConfigurator>.Instance.menuWhereToGo);
	}

	[Fact]
	public void J28_Inventory_DragOntoHotspotExamineAndModify()
	{
		// The inventory button for item 1 runs step 01's list, so dropping that item on the
		// hotspot completes the step.
		Button inv = new Button { invID = 1, assetFile = Resources.Load<ActionListAsset>("ActionLists/obj_01_step_01") };
		Load(() => MakeHotspot(null, inv));
		// Item 1 shows in Slot5 of the folded HUD, and the slot's sprite and enabled collider mark
		// it as filled.
		KickStarter.runtimeInventory.Add(1, 1, false, -1);
		Click("MAIN_HUD(Clone)/BottomRight/Button_Fold");
		GameObject slot = Ui.Find("MAIN_HUD(Clone)/Inventory/Slot5");
		Assert.Equal("inv_letter", slot.GetComponent<UISprite>().spriteName);
		Assert.True(slot.GetComponent<Collider>().enabled);

		// Dragging is driven by UICamera notifications. OnDragStart on the slot creates
		// DraggedItem, and OnDragEnd on it, with the mouse over the hotspot, uses the item there.
		UICamera.Notify(slot, "OnDragStart", null);
		Assert.NotNull(MainHUD.instance.DraggedItem);
		UICamera.Notify(MainHUD.instance.DraggedItem.gameObject, "OnDragEnd", null);
		Engine.RunFrames(10);
		Assert.True(Entry("obj_01_step_01").completed);

		// A click on the slot examines the item: its inventory puzzle with the item's view; Modify runs the item's list.
		Click("MAIN_HUD(Clone)/Inventory/Slot5");
		// The 70 frames cover the switch into the puzzle state that shows the item view.
		Engine.RunFrames(70);
		Assert.IsType<PuzzleState>(Singleton<GameManager>.Instance.GameMode.CurrentState);
		Assert.Equal("Letter", Label("ITEM_VIEW(Clone)/Name"));
		Assert.Contains("A letter without a stamp.", Label("ITEM_VIEW(Clone)/Description"));
		// Modify swaps item 1 for item 2 in the inventory.
		Click("ITEM_VIEW(Clone)/Button_Modify");
		Assert.Null(KickStarter.runtimeInventory.GetItem(1));
		Assert.NotNull(KickStarter.runtimeInventory.GetItem(2));
		// Closing the view returns the mode to navigation after 30 frames.
		Click("MAIN_HUD(Clone)/Button_Close");
		Engine.RunFrames(30);
		Assert.IsType<NavigationState>(Singleton<GameManager>.Instance.GameMode.CurrentState);
	}

	[Fact]
	public void J28_InventoryModifyAction_RunsTheItemsListOnlyWhenItIsCarried()
	{
		Load();
		KickStarter.runtimeInventory.Add(0, 1, false, -1);
		ActionList list = new GameObject("List").AddComponent<ActionList>();
		// The modify action targets item 1. With only item 0 carried, the list runs but the
		// inventory stays as it was.
		list.actions.Add(Act<ActionInventoryModify>(a => a.targetItem = 1));
		list.Interact();
		Engine.RunFrames(30);
		Assert.NotNull(KickStarter.runtimeInventory.GetItem(0));
		Assert.Null(KickStarter.runtimeInventory.GetItem(2));

		// Once item 1 is carried, the same list swaps it for item 2, the same result as Modify in
		// the item view.
		KickStarter.runtimeInventory.Add(1, 1, false, -1);
		list.Interact();
		Engine.RunFrames(30);
		Assert.Null(KickStarter.runtimeInventory.GetItem(1));
		Assert.NotNull(KickStarter.runtimeInventory.GetItem(2));
	}

	[Fact]
	public void J29_HotspotConditions_ButtonsFollowTheQuestLog()
	{
		Button look = new Button { iconID = 0 };
		Button use = new Button { iconID = 1, assetFile = Resources.Load<ActionListAsset>("ActionLists/obj_01_step_02") };
		HotspotConditions conditions = null;
		Load(() =>
		{
			// The hotspot gets no buttons of its own. HotspotConditions fills them from the two
			// sets: use while obj_01_step_02 is active, otherwise look.
			conditions = MakeHotspot(null, null).gameObject.AddComponent<HotspotConditions>();
			ButtonWithQuestConditions onStep = new ButtonWithQuestConditions();
			onStep.questConditions.Add(new QuestConditions { QuestID = "obj_01_step_02", State = QuestEntry.STATE.ACTIVE, Operator = ComparisonOperator.EQUAL });
			onStep.useButtons.Add(use);
			ButtonWithQuestConditions otherwise = new ButtonWithQuestConditions();
			otherwise.useButtons.Add(look);
			conditions.useButtonsList.Add(onStep);
			conditions.useButtonsList.Add(otherwise);
		});
		Hotspot hotspot = conditions.Hotspot;
		// At start obj_01_step_02 is not active yet, so the fallback look button is in place and
		// no inventory interaction is offered.
		Assert.Same(look, hotspot.useButtons[0]);
		Assert.False(hotspot.provideInvInteraction);

		// Completing step 01 activates step 02, and the hotspot's use button changes without the
		// test touching the hotspot.
		AdvGame.RunActionListAsset(Entry("obj_01_step_01").completion);
		Engine.RunFrames(10);
		Assert.Same(use, hotspot.useButtons[0]);
		// Clicking use with icon 1 runs the chosen button's list, which completes step 02.
		Assert.True(KickStarter.playerInteraction.ClickButton(InteractionType.Use, 1));
		Engine.RunFrames(10);
		Assert.True(Entry("obj_01_step_02").completed);
	}

	[Fact]
	public void J30_Tutorial_ShownOncePerProfileWithThisPlatformsLines()
	{
		Load();
		bool closed = false;
		// ShowTuto returns true when it opens the page. The callback runs when the page is closed.
		Assert.True(HelpPages.ShowTuto(HelpPages.Ident.ENVIRONMENT, () => closed = true));
		Assert.Equal("\nExplore the place.\nClick where you want to walk.", Label("HELP(Clone)/Description"));
		Click("HELP(Clone)/Button_Back");
		Assert.True(closed);
		Assert.False(Shown(UIGameDesc.Menu.HELP));
		// Closing sets the profile's flag for this tutorial. A second request then returns false
		// and shows nothing.
		Assert.True(Profils.current.datas.GetTutoFlag(HelpPages.Ident.ENVIRONMENT));
		Assert.False(HelpPages.ShowTuto(HelpPages.Ident.ENVIRONMENT));
		Assert.False(Shown(UIGameDesc.Menu.HELP));
	}

	[Fact]
	public void J31_Pause_ResumeHelpAndQuitWithConfirmation()
	{
		Load();
		Game.Run("key Escape", "frames 5");
		Assert.True(Shown(UIGameDesc.Menu.PAUSE));
		// Escape opens PAUSE and puts the state handler in Paused. Resume takes it out again.
		Assert.Equal(AC.GameState.Paused, KickStarter.stateHandler.gameState);
		Click("PAUSE(Clone)/Resume");
		Assert.False(Shown(UIGameDesc.Menu.PAUSE));
		Assert.NotEqual(AC.GameState.Paused, KickStarter.stateHandler.gameState);

		Game.Run("key Escape", "frames 5");
		Click("PAUSE(Clone)/Help");
		Assert.True(Shown(UIGameDesc.Menu.HELP));
		// Back from HELP returns to the pause menu, which is still open, and its Quit asks for
		// confirmation.
		Click("HELP(Clone)/Button_Back");
		Click("PAUSE(Clone)/Quit");
		Assert.Equal("Quit the game?", Label("PROMPT(Clone)/Texte"));
		Click("PROMPT(Clone)/Button_YES");
		Engine.RunFrames(120);
		Assert.Equal("Menus", Application.loadedLevelName);
	}

	[Fact]
	public void J31_TutorialQueuedWhilePausedShowsOnceTheGameResumes()
	{
		Load();
		Game.Run("key Escape", "frames 5");
		int calls = 0;
		// Asked for while paused, the tutorial is queued rather than shown, so its flag is still
		// clear.
		HelpPages.ShowTutoAsEvent(HelpPages.Ident.INVENTORY, () => calls++);
		Assert.False(Profils.current.datas.GetTutoFlag(HelpPages.Ident.INVENTORY));
		Click("PAUSE(Clone)/Resume");
		// Within 300 frames of resuming, the tutorial's flag is set and the callback has run
		// exactly once.
		Engine.RunFrames(300);
		Assert.True(Profils.current.datas.GetTutoFlag(HelpPages.Ident.INVENTORY));
		Assert.Equal(1, calls);
	}

	[Fact]
	public void J32_AutomaticHelp_TheHintPanelsButtonRunsTheStepThenTheGaugeRefills()
	{
		Load();
		ProfilDatas datas = Profils.current.datas;
		UIButton hint = MainHUD.instance.hintButton;
		// At half a gauge, the hint button first shows HELP and then AUTO_SOLVER. Use there only
		// closes the panel and leaves AutomaticHelp idle.
		datas.autoHelp = 0.5f;
		Click("MAIN_HUD(Clone)/BottomRight/Button_Hint");
		Click("HELP(Clone)/Button_Back");
		Assert.True(Shown(UIGameDesc.Menu.AUTO_SOLVER));
		Click("AUTO_SOLVER(Clone)/Button_Use");
		Assert.False(Shown(UIGameDesc.Menu.AUTO_SOLVER));
		Assert.Equal(AutomaticHelp.State.Idle, Singleton<AutomaticHelp>.Instance.CurrentState);

		datas.autoHelp = 1f;
		Click("MAIN_HUD(Clone)/BottomRight/Button_Hint");
		// Ui.Click is used instead of Click, with no frames after it, so the state is read before
		// the solver's step has run.
		Assert.True(Ui.Click("AUTO_SOLVER(Clone)/Button_Use"));
		Assert.NotEqual(AutomaticHelp.State.Idle, Singleton<AutomaticHelp>.Instance.CurrentState);
		// While solving, the HUD's hint button is disabled. It is enabled again when the helper
		// returns to Idle.
		Assert.False(hint.isEnabled);
		Engine.RunFrames(10);
		Assert.True(Entry("obj_01_step_01").completed);
		Assert.Equal(AutomaticHelp.State.Idle, Singleton<AutomaticHelp>.Instance.CurrentState);
		Assert.True(hint.isEnabled);
		// The run empties the gauge, which then refills. About 10/300 after 300 frames means
		// roughly 9000 frames for a full gauge at this rate.
		Assert.True(datas.autoHelp < 0.01f);
		Engine.RunFrames(300);
		Assert.Equal(10f / 300f, datas.autoHelp, 2);
	}
}
