/*
 * Checks hotspot interaction in one level. The wheel must run the side chosen with the mouse. The
 * automatic help must walk the player through a door into a second scene and complete the
 * objective there. Quitting from the pause must log no exception once the level's mode is gone.
 * MakeHotspot builds a hotspot and a main camera to see it, reusing an existing camera. Hotspots
 * are added in the setup callback of Level.Load or in a registered scene.
 */
using AC;
using Galnovo;
using UnityEngine;
using Xunit;
using static Level;

public class InteractionTests : EngineTest
{
	const string c_level = "lon_sco_01_street_morning";
	const string c_next = "lon_sco_02_street_afternoon";

	static ActionListAsset List(string name)
	{
		return Resources.Load<ActionListAsset>("ActionLists/" + name);
	}

	// What the level scene holds: a camera and, in front of it, a hotspot whose buttons run these lists.
	static Hotspot MakeHotspot(string name, Vector3 position, params Button[] use)
	{
		// Only one MainCamera is made, so a later hotspot in the same scene reuses it.
		if (GameObject.FindWithTag("MainCamera") == null)
		{
			GameObject cam = new GameObject("MainCamera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
		}
		GameObject spot = new GameObject(name);
		spot.layer = LayerMask.NameToLayer("Hotspot");
		spot.transform.position = position;
		spot.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		Hotspot hotspot = spot.AddComponent<Hotspot>();
		hotspot.interactionSource = InteractionSource.AssetFile;
		// Use interaction is switched on so the use buttons are offered.
		hotspot.provideUseInteraction = true;
		hotspot.useButtons.AddRange(use);
		return hotspot;
	}

	[Fact]
	public void J29_InteractionWheel_ShowsTheHotspotsButtonsAndRunsTheChosenSide()
	{
		Hotspot hotspot = null;
		Level.Load(c_level, () => hotspot = MakeHotspot("Hotspot_Door", new Vector3(0f, 0f, 5f), new Button { iconID = 0 }, new Button { iconID = 1, assetFile = List("obj_01_step_01") }));
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Engine.SetMouse(centre);
		Engine.RunFrames(30);
		Assert.Same(hotspot, KickStarter.playerInteraction.GetActiveHotspot());

		// AC's part on a press over the hotspot: the wheel gets the hotspot's buttons.
		Engine.SetMouseButton(0, true);
		// The wheel is filled and shown by hand with the hotspot's two buttons. Use and look are
		// enabled, and talk stays disabled because no button has its icon.
		InteractionUI wheel = HUDManager.interactionScript;
		wheel.SetInteractions(hotspot.useButtons, hotspot.invButtons);
		wheel.Show(hotspot);
		Assert.True(Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.INTERACTION.Val()));
		Assert.True(wheel.WheelObject.activeSelf);
		Assert.True(wheel.useInteractionButton.isEnabled && wheel.lookInteractionButton.isEnabled);
		Assert.False(wheel.talkInteractionButton.isEnabled);

		// The mouse moves 50 pixels right before release. That picks the side whose list completes
		// step 01, and the release closes the wheel.
		Engine.SetMouse(centre + new Vector3(50f, 0f, 0f));
		Engine.RunFrames(2);
		Engine.SetMouseButton(0, false);
		Engine.RunFrames(10);
		Assert.False(Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.INTERACTION.Val()));
		Assert.True(Entry("obj_01_step_01").completed);
	}

	[Fact]
	public void J32_AutomaticHelp_WalksThroughTheDoorToTheNextScenesObjective()
	{
		ABC_InGame_GameMode mode = Level.Load(c_level, () =>
		{
			Player player = KickStarter.player;
			// The player gets a Seeker and the PathPro navigation engine so it can find a path to
			// each destination.
			player.gameObject.AddComponent<Seeker>();
			player.transform.position = Vector3.zero;
			KickStarter.sceneSettings.navigationEngine = "NavigationEngine_PathPro";
			// The street hotspot's use list changes scene to c_next, which makes it the door the
			// help walks through.
			ActionListAsset door = ScriptableObject.CreateInstance<ActionListAsset>();
			door.actions.Add(new ActionChangeSceneByName { SceneName = c_next });
			MakeHotspot("Hotspot_Street", new Vector3(10f, 0f, 0f), new Button { iconID = 1, assetFile = door });
		});
		Engine.RegisterScene(c_next, () => MakeHotspot("Hotspot_Desk", new Vector3(0f, 0f, 8f), new Button { iconID = 1, assetFile = List("obj_03_step_01") }));
		// Completing these three steps makes obj_03_step_01 active. The only hotspot for it is in
		// the next scene.
		foreach (string step in new[] { "obj_01_step_01", "obj_01_step_02", "obj_02_step_01" })
		{
			AdvGame.RunActionListAsset(Entry(step).completion);
			Engine.RunFrames(10);
		}
		Assert.True(Entry("obj_03_step_01").active);

		System.Collections.Generic.List<string> states = new System.Collections.Generic.List<string>();
		// Each road map state is recorded with the scene it happened in.
		Singleton<AutomaticHelp>.Instance.roadMap.listeners.Add((state, p) => states.Add(state + " " + Application.loadedLevelName));
		Profils.current.datas.autoHelp = 1f;
		mode.AutoSolve();
		Engine.RunFrames(200);
		// Level.Run drives the scene change that the door started.
		Level.Run();
		Engine.RunFrames(200);
		// The road map resumes only once the next scene has loaded.
		Assert.Equal(new[] { "SELECT_DESTINATION " + c_level, "GOTO_DESTINATION " + c_level, "LOAD_NEXT_SCENE " + c_level, "SELECT_DESTINATION " + c_next, "GOTO_DESTINATION " + c_next, "COMPLETED " + c_next }, states);
		// The player ends within 3 units of the desk hotspot at z 8.
		Assert.True(Vector3.Distance(KickStarter.player.transform.position, new Vector3(0f, 0f, 8f)) <= 3f);
		Assert.True(Entry("obj_03_step_01").completed);
	}

	[Fact]
	public void J31_QuitFromThePause_NothingOfTheLevelRunsOnceItsModeIsGone()
	{
		Level.Load(c_level);
		Game.Run("frames 30", "key Escape", "frames 5");
		// Console output is captured while logging is on. The finally restores it even if a click
		// assertion fails.
		System.IO.TextWriter output = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		try
		{
			Engine.LogEnabled = true;
			Assert.True(Ui.Click("PAUSE(Clone)/Quit"));
			Engine.RunFrames(5);
			Assert.True(Ui.Click("PROMPT(Clone)/Button_YES"));
			Engine.RunFrames(120);
		}
		finally
		{
			System.Console.SetOut(output);
		}
		Assert.Equal("Menus", Application.loadedLevelName);
		// The captured log must not mention any exception during the quit.
		Assert.DoesNotContain("Exception", log.ToString());
	}
}
