/*
 * Builds level content in code and runs the game's own AC actions against it, to check the in-game
 * states and the actions that move between them. Setup lambdas given to Level.Load or
 * Engine.RegisterScene create what a scene would hold. The tests keep those objects through
 * captured locals. List wraps actions in an ActionListAsset, Run starts it with
 * AdvGame.RunActionListAsset and then gives it frames, and Until polls a condition one frame at a
 * time. Current reads the active mode's state, so most assertions check which state the mode ended
 * in and which menu it shows.
 */
using System.Linq;
using AC;
using Galnovo;
using UnityEngine;
using Xunit;
using static Level;

public class ScenesTests : EngineTest
{
	const string c_level = "lon_sco_01_street_morning";

	/// <summary>
	/// Null when no mode is set, so an Assert.IsType fails on null instead of throwing here.
	/// </summary>
	static Galnovo.GameState Current
	{
		get
		{
			Galnovo.GameMode mode = Singleton<Galnovo.GameManager>.Instance.GameMode;
			return mode != null ? mode.CurrentState : null;
		}
	}

	// A list made of the game's own actions, run by the AC runner as the level's hotspot would.
	static ActionListAsset List(params Action[] actions)
	{
		ActionListAsset asset = ScriptableObject.CreateInstance<ActionListAsset>();
		asset.actions = actions.ToList();
		return asset;
	}

	/// <summary>
	/// Starts the list, then runs the given frames, 60 by default, before the caller checks the
	/// result.
	/// </summary>
	static void Run(ActionListAsset list, int frames = 60)
	{
		AdvGame.RunActionListAsset(list);
		Engine.RunFrames(frames);
	}

	// What the level scene holds: the navigation camera the main camera follows.
	static void NavCamera()
	{
		// attachedCamera makes the main camera follow this one. The synthe and interrogation
		// setups both need it in place.
		GameObject go = new GameObject("NavCam", typeof(Camera), typeof(GameCamera));
		go.transform.position = new Vector3(0f, 1f, -10f);
		KickStarter.mainCamera.attachedCamera = go.GetComponent<GameCamera>();
	}

	// A synthe group of the level with two hidden points in front of the camera.
	static SyntheGroup SyntheScene(ActionListAsset onCompletion, ActionListAsset onExit)
	{
		NavCamera();
		GameObject go = new GameObject("Synthe_Desk");
		// Constant ID 501 is the one ActionSynthe looks up in these tests.
		go.AddComponent<AC.ConstantID>().constantID = 501;
		SyntheGroup group = go.AddComponent<SyntheGroup>();
		for (int i = 0; i < 2; i++)
		{
			// The anchors sit at x = -2 and x = 2, one unit up. The navigation camera is at z =
			// -10 looking at them, so both points are on screen for Dwell.
			GameObject anchor = new GameObject("Clue_" + i);
			anchor.transform.position = new Vector3(i * 4f - 2f, 1f, 0f);
			GameObject point = new GameObject("Point", typeof(BoxCollider));
			point.transform.parent = anchor.transform;
			// Each Synthe point has a box collider and sits under its anchor. The anchors, not the
			// points, are the group's dependencies.
			point.AddComponent<Synthe>().m_loc = new Loc("synthe_desk_clue_" + i);
			group.m_dependencies.Add(anchor);
		}
		group.m_actionsOnCompletion = onCompletion;
		group.m_actionsOnExit = onExit;
		return group;
	}

	// A player who has seen the tutorials.
	static void TutorialsSeen()
	{
		// Marks every help page seen, so no tutorial opens over the state under test.
		foreach (HelpPages.Ident ident in System.Enum.GetValues(typeof(HelpPages.Ident)))
			HelpPages.SetTutoFlag(ident, true);
	}

	static void Dwell(Vector3 world)
	{
		// Holds the pointer on the point's screen position for 150 frames, long enough for the
		// hover to count.
		for (int i = 0; i < 150; i++)
		{
			Engine.SetMouse(Camera.main.WorldToScreenPoint(world));
			Engine.RunFrame();
		}
	}

	[Fact]
	public void J39_Synthe_HoveringEveryPointCompletesItAndRunsTheCompletionList()
	{
		SyntheGroup group = null;
		// The completion list fades out and ends the synthe, which should bring back the
		// navigation state.
		ActionListAsset end = List(Act<ActionABCFade>(a => a.fadeType = FADE.OUT), Act<ActionEndSynthe>());
		Level.Load(c_level, () => group = SyntheScene(end, null));
		TutorialsSeen();
		Run(List(Act<ActionSynthe>(a => a.constantID = 501)), 120);
		Assert.IsType<SyntheState>(Current);
		Assert.True(Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.SYNTHE.Val()));
		Assert.Equal(SyntheGroup.STATE.INTERACTION, group.state);
		foreach (GameObject point in group.m_dependencies)
			Dwell(point.transform.position);
		// After both points the clue counter reads 2.
		Assert.Equal("2", Menu<SyntheUI>(UIGameDesc.Menu.SYNTHE).transform.Find("Label/Label_Indice").GetComponent<UILabel>().text);
		// 200 frames let the completion list run. The group has then succeeded, the profile
		// records it and navigation is back.
		Engine.RunFrames(200);
		Assert.True(group.success);
		Assert.True(Profils.current.datas.IsSyntheCompleted(group));
		Assert.IsType<NavigationState>(Current);
	}

	static bool Until(System.Func<bool> done, int frames = 600)
	{
		// Returns the last check, so a condition met on the final frame still counts.
		for (int i = 0; i < frames && !done(); i++)
			Engine.RunFrame();
		return done();
	}

	// From the main menu into the reconstitution scene, as the journal loads it; the scene holds its camera.
	static void Reconstitution(bool tutorialsSeen = true)
	{
		Game.ToMainMenu();
		if (tutorialsSeen)
			TutorialsSeen();
		// The level scene is registered too, because a successful reconstitution loads it.
		Engine.RegisterScene("and_reconstitution", () => new GameObject("SceneCamera", typeof(Camera)));
		Engine.RegisterScene(c_level, () => { });
		LoadingManager.LoadLevel("and_reconstitution", typeof(ABC_Reconstitution_GameMode), "LoadingScreen");
		Assert.True(Until(() => Current is ReconstitutionState));
		// The result must equal tutorialsSeen. With the tutorials unseen, the two choices stay
		// hidden for all 900 frames.
		Assert.Equal(tutorialsSeen, Until(() => Choices().Length == 2, 900));
	}

	static UILabel[] Choices()
	{
		ReconstitutionUI ui = Object.FindObjectOfType<ReconstitutionUI>();
		// Gives an empty array while the UI or its choices root is inactive, so callers can wait
		// for 0 or for 2.
		return ui == null || !ui.choicesRoot.activeInHierarchy ? new UILabel[0] : ui.choicesRoot.GetComponentsInChildren<UILabel>();
	}

	static void Choose(string text)
	{
		// Both choices are named "Choice(Clone)": the click goes to the one that shows the text.
		UICamera.Notify(Choices().First(l => l.text == text).transform.parent.gameObject, "OnClick", null);
	}

	[Fact]
	public void J40_Reconstitution_TheRightChoiceEndsWellAndLeavesForTheNextScene()
	{
		Reconstitution();
		// The labels come in the order they sit under choicesRoot.
		Assert.Equal(new[] { "Climb in by the window", "Walk in by the door" }, Choices().Select(l => l.text));
		Choose("Climb in by the window");
		// The right choice loads the level scene and adds -1 to reconstitutionsToNotify.
		Assert.True(Until(() => Application.loadedLevelName == c_level, 900));
		Assert.Contains(-1, Profils.current.datas.reconstitutionsToNotify);
	}

	[Fact]
	public void J40_Reconstitution_AWrongChoiceEndsBadlyAndReplaysFromTheStart()
	{
		Reconstitution();
		Choose("Walk in by the door");
		// A wrong choice first hides the choices and then shows them again in the same scene, with
		// nothing added to the notify list.
		Assert.True(Until(() => Choices().Length == 0));
		Assert.True(Until(() => Choices().Length == 2, 900));
		Assert.Equal("and_reconstitution", Application.loadedLevelName);
		Assert.DoesNotContain(-1, Profils.current.datas.reconstitutionsToNotify);
	}

	[Fact]
	public void J40_Reconstitution_TheTitleWaitsForTheTutorialToClose()
	{
		Reconstitution(false);
		// The tutorial flag is set once the tutorial has shown, and the mode title stays hidden
		// while it is open.
		Assert.True(HelpPages.GetTutoFlag(HelpPages.Ident.RECONSTITUTION));
		Assert.False(Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.GAMEMODE_TITLE.Val()));
	}

	[Fact]
	public void J41_Cinematics_TheIntroShowsItsTitleAndSubtitleThenLoadsTheLevel()
	{
		Game.ToMainMenu();
		// The AC engine already exists when the scene's objects are made. The cutscene gets a
		// title at 2 seconds, a speech line at 3 and a scene load at 7 out of its 8, and is then
		// activated and played.
		Engine.RegisterScene("cin_intro_01", () =>
		{
			new GameObject("SceneCamera", typeof(Camera));
			Assert.NotNull(KickStarter.gameEngine);
			// Built inactive, as a scene's objects are set before they wake.
			GameObject root = new GameObject("Cutscene");
			root.SetActive(false);
			CinemaDirector.Cutscene cutscene = root.AddComponent<CinemaDirector.Cutscene>();
			cutscene.Duration = 8f;
			CinemaDirector.SceneTitleEvent title = Event<CinemaDirector.SceneTitleEvent>(cutscene, 2f);
			title.date_key = "scene_title_date_andover";
			title.desc_key = "scene_title_desc_andover";
			Event<CinemaDirector.PlaySpeechEvent>(cutscene, 3f).key = "cin_intro_line_01";
			Event<CinemaDirector.LoadSceneEvent>(cutscene, 7f).SceneName = c_level;
			root.SetActive(true);
			cutscene.Play();
		});
		Engine.RegisterScene(c_level, () => { });
		LoadingManager.LoadLevel("cin_intro_01", typeof(ABC_Cinematic_GameMode), "LoadingScreen");
		// The title shows its date and pattern sprite, then the subtitle line appears, then the
		// title closes and the 7-second event loads the level.
		Assert.True(Until(() => Current is CinematicState));
		SceneTitle sceneTitle = Menu<SceneTitle>(UIGameDesc.Menu.SCENE_TITLE);
		Assert.True(Until(() => sceneTitle.gameObject.activeSelf));
		Assert.Equal("Andover, 21 June", sceneTitle.DateLabel.text);
		Assert.Equal("title_andover", sceneTitle.TexturePattern.GetComponent<UISprite>().spriteName);
		SubtitlesUI subtitles = Menu<SubtitlesUI>(UIGameDesc.Menu.SUBTITLES);
		Assert.True(Until(() => subtitles.gameObject.activeSelf));
		Assert.Equal("It began with a letter.", subtitles.subtitlesLabel.text);
		Assert.True(Until(() => !sceneTitle.gameObject.activeSelf));
		Assert.True(Until(() => Application.loadedLevelName == c_level, 900));
	}

	[Fact]
	public void J41_Cutscene_APushedCutsceneStateShowsTheStripes()
	{
		Level.Load(c_level);
		ActionGALNOVOState push = Act<ActionGALNOVOState>();
		// ActionGALNOVOState's fields are private, so reflection sets a Push of CutsceneState with
		// fresh parameters.
		foreach (var field in new (string, object)[] { ("stateParameters", ScriptableObject.CreateInstance<StateParameter>()), ("stateAction", Galnovo.GameMode.StateAction.Push), ("stateTypeString", "CutsceneState") })
			typeof(ActionGALNOVOState).GetField(field.Item1, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(push, field.Item2);
		Run(List(push), 60);
		Assert.IsType<CutsceneState>(Current);
		CutsceneUI stripes = Menu<CutsceneUI>(UIGameDesc.Menu.CUTSCENE);
		// The pushed state shows the stripes and makes the player's rigid body kinematic.
		Assert.True(stripes.gameObject.activeSelf && stripes.visible);
		Assert.True(KickStarter.player.rigidBody.isKinematic);
	}

	static T Event<T>(CinemaDirector.Cutscene cutscene, float time) where T : CinemaDirector.CinemaGlobalEvent
	{
		// Each event is a child of the cutscene, with its fire time given in seconds.
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = cutscene.transform;
		T evt = go.AddComponent<T>();
		evt.Firetime = time;
		return evt;
	}

	// A conversation of the level: two options, each running its own list.
	static Conversation Conversation(ActionListAsset first, ActionListAsset second)
	{
		Conversation conversation = new GameObject("Conv_Bert").AddComponent<Conversation>();
		// With AssetFile, each option runs the list held in its assetFile. The labels are
		// translation keys.
		conversation.interactionSource = InteractionSource.AssetFile;
		conversation.options.Add(new ButtonDialog { label = "conv_option_alibi", assetFile = first });
		conversation.options.Add(new ButtonDialog { label = "conv_option_letter", assetFile = second });
		return conversation;
	}

	// The interrogation set of the level: three camera cuts and an emotion spawner.
	static InterrogatoryController Interrogatory()
	{
		NavCamera();
		GameObject go = new GameObject("Interro_Bert");
		go.AddComponent<AC.ConstantID>().constantID = 601;
		InterrogatoryController interrogatory = go.AddComponent<InterrogatoryController>();
		// Neither option has a list, because this test only needs the conversation menu shown.
		interrogatory.conversation = Conversation(null, null);
		for (int i = 0; i < 3; i++)
		{
			Transform cut = new GameObject("Cut_" + i).transform;
			// The cuts stand at x = 0, 1 and 2, at height 1.5 and 4 units back. The camera starts
			// exactly on cut 0.
			cut.position = new Vector3(i, 1.5f, -4f);
			interrogatory.cuts.Add(cut);
		}
		interrogatory.startFOV = 40f;
		interrogatory.endFOV = 30f;
		interrogatory.lerpLength = 0.5f;
		TextSpawner spawner = new GameObject("Emotions").AddComponent<TextSpawner>();
		spawner.spawnedObject = Resources.Load<TextMesh>("Interrogatory/TextParticle");
		spawner.particlesPerSecond = 4f;
		// A range from 1 to 1 keeps each particle's peak alpha and scale fixed.
		FloatRange one = new FloatRange { min = 1f, max = 1f };
		spawner.textParticleData = new TextParticleData { lifeSpan = 2f, preparationLength = 0.2f, deathLength = 0.2f, peakAlpha = one, baseScale = one, peakScale = one };
		interrogatory.listTextSpawners.Add(spawner);
		interrogatory.stayVisibleObjects.Add(spawner.gameObject);
		return interrogatory;
	}

	[Fact]
	public void J38_Interrogation_StartsOnItsCutsThenMovesTheCameraAndPlaysEmotions()
	{
		InterrogatoryController interrogatory = null;
		Level.Load(c_level, () => interrogatory = Interrogatory());
		TutorialsSeen();
		Run(List(Act<ActionBeginInterrogatory>(a => a.constantID = 601)), 120);
		Assert.IsType<InterrogatoryState>(Current);
		Transform camera = KickStarter.mainCamera.attachedCamera.transform;
		// The interrogation starts with the camera exactly on cut 0 and the conversation menu
		// shown.
		Assert.Equal(interrogatory.cuts[0].position, camera.position);
		Assert.True(Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.CONVERSATION.Val()));
		// cutsToApply = 2 moves the camera to cut 2, and the field of view goes from 40 to the end
		// value of 30. Both are done within 60 frames.
		Run(List(Act<ActionControlInterrogatory>(a => a.cutsToApply = 2)), 60);
		Assert.True(Vector3.Distance(interrogatory.cuts[2].position, camera.position) < 0.01f);
		Assert.Equal(30f, KickStarter.mainCamera.attachedCamera._camera.fieldOfView, 1);
		Run(List(Act<ActionPlayEmotions>(a => a.emotionID = 1)), 10);
		// Emotion 1 spawns a particle whose text reads Nervous.
		Assert.Contains("Nervous", interrogatory.textSpawner.mActiveParticles.Select(p => p.GetComponent<TextMesh>().text));
	}

	[Fact]
	public void J39_Synthe_BackLeavesItUnsolvedAndRunsTheExitList()
	{
		SyntheGroup group = null;
		ActionListAsset exit = List(Act<ActionABCFade>(a => a.fadeType = FADE.OUT), Act<ActionEndSynthe>());
		Level.Load(c_level, () => group = SyntheScene(null, exit));
		TutorialsSeen();
		Run(List(Act<ActionSynthe>(a => a.constantID = 501)), 120);
		Dwell(group.m_dependencies[0].transform.position);
		// The right button backs out after only one point. The group fails, the profile records
		// nothing and the exit list returns to navigation.
		Engine.PressButton(InputMatching.GetMatching(InputMatching.InputKey.ButtonRight));
		Engine.RunFrames(120);
		Assert.True(group.failed);
		Assert.False(Profils.current.datas.IsSyntheCompleted(group));
		Assert.IsType<NavigationState>(Current);
	}

	[Fact]
	public void J39_Synthe_SolvedByTheAutomaticHelpIsNotRecorded()
	{
		SyntheGroup group = null;
		Level.Load(c_level, () => group = SyntheScene(List(Act<ActionABCFade>(a => a.fadeType = FADE.OUT), Act<ActionEndSynthe>()), null));
		TutorialsSeen();
		// Resigned before its interaction has found the camera's blur.
		group.ResignAutomaticHelp();
		Run(List(Act<ActionSynthe>(a => a.constantID = 501)), 120);
		// The automatic help solves the group, but the profile does not record that completion.
		group.StartAutomaticHelp();
		Assert.True(Until(() => group.success, 900));
		Engine.RunFrames(60);
		Assert.False(Profils.current.datas.IsSyntheCompleted(group));
	}

	[Fact]
	public void J39_Synthe_AGroupGoneFromTheSceneLeavesNoListener()
	{
		// The private static s_lists is read through reflection. Its count before the synthe must
		// match the count two frames after the group is destroyed.
		System.Reflection.FieldInfo lists = typeof(Listeners).GetField("s_lists", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		System.Collections.IList listeners = (System.Collections.IList)lists.GetValue(null);
		SyntheGroup group = null;
		Level.Load(c_level, () => group = SyntheScene(null, null));
		TutorialsSeen();
		int before = listeners.Count;
		Run(List(Act<ActionSynthe>(a => a.constantID = 501)), 120);
		Run(List(Act<ActionEndSynthe>()), 60);
		Object.Destroy(group.gameObject);
		Engine.RunFrames(2);
		Assert.Equal(before, listeners.Count);
	}

	[Fact]
	public void J42_Conversation_ShowsTheOptionsAndRunsTheChosenOne()
	{
		Conversation conversation = null;
		GameObject letter = null;
		Level.Load(c_level, () =>
		{
			letter = new GameObject("Letter");
			letter.AddComponent<AC.ConstantID>().constantID = 801;
			// The second option's list disables object 801 by its constant ID.
			conversation = Conversation(null, List(Act<ActionActivate>(a => { a.constantID = 801; a.actState = ActionActivate.ActState.Disable; })));
		});
		Run(List(Act<ActionConversation>(a => a.conversation = conversation)), 10);
		ConversationUI ui = Menu<ConversationUI>(UIGameDesc.Menu.CONVERSATION);
		Assert.True(ui.gameObject.activeSelf);
		// Only the active choices are read, and their labels show the translated option keys.
		Assert.Equal(new[] { "Where were you last night?", "Show me the letter." }, ui.choices.Where(c => c.activeSelf).Select(c => c.GetComponentInChildren<UILabel>().text));
		// Option2 is the second choice. After it, the letter is disabled and the conversation
		// closes.
		Game.Run("click Option2", "frames 10");
		Assert.False(letter.activeSelf);
		Assert.False(ui.gameObject.activeSelf);
	}

	[Fact]
	public void J43_Cameras_TheNetworkBlendsTheKeysThePlayerStandsIn()
	{
		GameObject player = new GameObject("Player", typeof(SphereCollider));
		CameraKeyManager.trackedTarget = player;
		Camera game = new GameObject("GameCamera", typeof(Camera)).GetComponent<Camera>();
		// Key A views from (0, 2, -5) at 40 degrees and sits at the origin. Key B views from (10,
		// 2, -5) at 60 degrees and sits at x = 10.
		CameraKey a = Key("Key_A", new Vector3(0f, 2f, -5f), 40f, Vector3.zero);
		CameraKey b = Key("Key_B", new Vector3(10f, 2f, -5f), 60f, new Vector3(10f, 0f, 0f));
		b.cameraTag = "upstairs";
		CameraKeyManager manager = new GameObject("CameraKeys").AddComponent<CameraKeyManager>();
		manager.interpolatedCamera = game;
		Engine.RunFrames(2);
		// Triggers are sent as messages rather than through physics. With only A entered, the
		// camera takes A's view exactly.
		a.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Engine.RunFrames(30);
		Assert.Equal(new Vector3(0f, 2f, -5f), game.transform.position);
		// At x = 5 the player stands halfway between the keys. The expected blend is the mean of
		// the two: position (5, 2, -5) and a field of view of 50.
		player.transform.position = new Vector3(5f, 0f, 0f);
		b.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Engine.RunFrames(30);
		Assert.True(Vector3.Distance(new Vector3(5f, 2f, -5f), game.transform.position) < 0.01f);
		Assert.Equal(50f, game.fieldOfView, 1);
		// Selecting the street tag leaves B, tagged upstairs, out of the blend, and the camera
		// returns to A's view.
		Run(List(Act<ActionCameraTag>(t => t.selectedTagName = "street")), 30);
		Assert.Equal(new Vector3(0f, 2f, -5f), game.transform.position);
		// trackedTarget is static, so it is cleared here for later tests.
		CameraKeyManager.trackedTarget = null;
	}

	// A camera key of the level: its camera child gives the view; the key sits where the player walks.
	static CameraKey Key(string name, Vector3 view, float fov, Vector3 at)
	{
		GameObject go = new GameObject(name);
		// Built inactive, so that the view child and the radii are set before the key wakes.
		go.SetActive(false);
		go.transform.position = at;
		Camera camera = new GameObject("View", typeof(Camera)).GetComponent<Camera>();
		camera.transform.parent = go.transform;
		camera.transform.position = view;
		camera.fieldOfView = fov;
		CameraKey key = go.AddComponent<CameraKey>();
		key.influenceRadius = 10f;
		key.totalInfluenceRadius = 1f;
		go.SetActive(true);
		return key;
	}

	[Fact]
	public void J44_SceneAndFlowActions_HideSaveTitleThenChangeTheScene()
	{
		GameObject door = null;
		Level.Load(c_level, () =>
		{
			door = new GameObject("Door");
			door.AddComponent<AC.ConstantID>().constantID = 901;
		});
		Engine.RegisterScene("lon_sco_02_street_afternoon", () => { });
		int slot = Profils.current.slot;
		// The save file is deleted first, so its existence afterwards shows that ActionSaveGame
		// wrote it.
		System.IO.File.Delete(Profil.GetSaveFilePath(slot));
		// The actions run in order: disable the door, save, show the scene title and then change
		// the scene. The first three are checked after five frames, before the new scene has
		// loaded.
		AdvGame.RunActionListAsset(List(
			Act<ActionActivate>(a => { a.constantID = 901; a.actState = ActionActivate.ActState.Disable; }),
			Act<ActionSaveGame>(),
			Act<ActionSceneTitle>(a => { a.DateLoc = "scene_title_date_andover"; a.Title = SceneTitle.Title.Andover; }),
			Act<ActionChangeSceneByName>(a => a.SceneName = "lon_sco_02_street_afternoon")));
		Engine.RunFrames(5);
		Assert.False(door.activeSelf);
		Assert.True(System.IO.File.Exists(Profil.GetSaveFilePath(slot)));
		Assert.Equal("Andover, 21 June", Menu<SceneTitle>(UIGameDesc.Menu.SCENE_TITLE).DateLabel.text);
		Assert.True(Until(() => Application.loadedLevelName == "lon_sco_02_street_afternoon", 900));
	}

	[Fact]
	public void J45_CharacterActions_LookAtTheTargetBlendTheHeadAndStopCollisions()
	{
		NPC bert = null;
		GameObject lamp = null;
		Level.Load(c_level, () =>
		{
			bert = new GameObject("Bert", typeof(Animator), typeof(CharLookAt)).AddComponent<NPC>();
			bert.gameObject.AddComponent<AC.ConstantID>().constantID = 701;
			lamp = new GameObject("Lamp");
			lamp.AddComponent<AC.ConstantID>().constantID = 702;
		});
		ActionListAsset list = List(
			Act<ActionLookAt>(a => { a.parameterID = 0; a.constantIDTarget = 702; }),
			Act<ActionCharAnimWeight>(a => { a.constantID = 701; a.layer = ANIM_LAYER.HEAD; a.value = 1f; a.time = 0.3f; }),
			Act<ActionCharAnimWeight>(a => { a.constantID = 701; a.layer = ANIM_LAYER.BODY; a.value = 1f; a.time = 0.3f; a.waitUnitilFinish = false; }),
			Act<ActionPlayerCollision>(a => a.enabled = false));
		// Parameter 0 holds the NPC, so ActionLookAt with parameterID 0 turns that NPC toward the
		// lamp with ID 702.
		list.useParameters = true;
		list.parameters.Add(new ActionParameter(0) { parameterType = ParameterType.GameObject, gameObject = bert.gameObject });
		// Collisions are on before the list runs. ActionPlayerCollision with enabled false makes
		// the body kinematic.
		Assert.False(KickStarter.player.rigidBody.isKinematic);
		Run(list, 30);
		Assert.True(bert.charLookAt.enabled);
		Assert.Same(lamp.transform, bert.charLookAt.lookAtTarget);
		Assert.Equal(1f, bert.animator.GetLayerWeight((int)ANIM_LAYER.HEAD));
		Assert.Equal(1f, bert.animator.GetLayerWeight((int)ANIM_LAYER.BODY));
		Assert.True(KickStarter.player.rigidBody.isKinematic);
	}

	[Fact]
	public void J45_CustomSpeech_SaysEachLineOfAMultiLineTranslation()
	{
		Level.Load(c_level);
		// separateLines splits a translation of several lines into one spoken line per line.
		KickStarter.speechManager.separateLines = true;
		SubtitlesUI subtitles = Menu<SubtitlesUI>(UIGameDesc.Menu.SUBTITLES);
		AdvGame.RunActionListAsset(List(Act<ActionCustomSpeech>(a => a.messageText = "int_bert_line_02")));
		System.Collections.Generic.List<string> said = new System.Collections.Generic.List<string>();
		// Every distinct subtitle text is collected over 600 frames, in the order it first shows.
		for (int i = 0; i < 600; i++)
		{
			Engine.RunFrame();
			if (subtitles.gameObject.activeSelf && !said.Contains(subtitles.subtitlesLabel.text))
				said.Add(subtitles.subtitlesLabel.text);
		}
		Assert.Equal(new[] { "I was at home.", "Alone." }, said);
	}

	[Fact]
	public void J45_AnimEvents_PickupAttachesTheObjectToTheBoneHidden()
	{
		GameObject root = new GameObject("bert_root");
		GameObject bone = new GameObject("R_WeaponSocket_Bone");
		bone.transform.parent = root.transform;
		bone.transform.position = new Vector3(1f, 1f, 0f);
		GameObject letter = new GameObject("op_letter", typeof(MeshRenderer));
		AnimEvents events = new GameObject("Bert").AddComponent<AnimEvents>();
		// The event string names the object, root and bone. Snap puts the letter on the bone's
		// position, and visible false turns its renderer off.
		events.PickupEvent(new AnimationEvent { stringParameter = "pickup: true, snap: true, visible: false, object: op_letter, root: bert_root, bone: R_WeaponSocket_Bone" });
		Assert.Same(bone.transform, letter.transform.parent);
		Assert.Equal(bone.transform.position, letter.transform.position);
		Assert.False(letter.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void J38_Interrogation_TextBlurAndFogReuseTheOneCopyCamera()
	{
		GameObject main = KickStarter.mainCamera.gameObject;
		// Two rounds of adding and destroying the blur and the fog must leave a single Main Camera
		// Copy among the root objects.
		for (int i = 0; i < 2; i++)
		{
			blurText blur = main.AddComponent<blurText>();
			GlobalFogCustom fog = main.AddComponent<GlobalFogCustom>();
			Engine.RunFrames(2);
			Object.Destroy(blur);
			Object.Destroy(fog);
			Engine.RunFrames(1);
		}
		Assert.Single(Engine.RootObjects().Where(go => go.name == "Main Camera Copy"));
	}

	[Fact]
	public void J44_ChangeClickMesh_TheNavigationUsesTheNewMesh()
	{
		Level.Load(c_level);
		// Choosing the PathPro engine means the new click mesh must become that engine's
		// raycastHelper.
		KickStarter.sceneSettings.navigationEngine = "NavigationEngine_PathPro";
		MeshCollider mesh = new GameObject("ClickMesh_Upstairs", typeof(MeshFilter)).AddComponent<MeshCollider>();
		mesh.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward } };
		Run(List(Act<ActionChangeClickMesh>(a => a.newClickMesh = mesh)), 5);
		Assert.Same(mesh, ((NavigationEngine_PathPro)KickStarter.navigationManager.navigationEngine).raycastHelper);
	}
}
