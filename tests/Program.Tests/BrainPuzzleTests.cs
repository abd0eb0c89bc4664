using AC;
using Galnovo;
using UnityEngine;
using Xunit;
using static Level;

public class BrainPuzzleTests : EngineTest
{
	const string c_scene = "lon_sco_01_street_morning";

	// What a level holding a puzzle has: the puzzle's controller and the interaction that starts it.
	static Interaction PuzzleLevel()
	{
		Interaction start = null;
		Level.Load(c_scene, () =>
		{
			GameObject box = new GameObject("PuzzleBox");
			box.AddComponent<PuzzleController>().PuzzleReference = "Puzzles/Puzzle_Box";
			start = new GameObject("UsePuzzleBox").AddComponent<Interaction>();
			ActionPuzzle action = ScriptableObject.CreateInstance<ActionPuzzle>();
			action.linkedController = box.GetComponent<PuzzleController>();
			start.actions.Add(action);
		});
		return start;
	}

	static PuzzleState EnterPuzzle()
	{
		PuzzleLevel().Interact();
		for (int i = 0; i < 300; i++)
		{
			PuzzleState state = GameManager.Instance.GameMode.CurrentState as PuzzleState;
			if (state != null && state.CurrentPuzzle != null && !ActionListManager.instance.IsGameplayBlocked())
			{
				Engine.RunFrames(5);
				return state;
			}
			Engine.RunFrame();
		}
		throw new System.TimeoutException("No puzzle");
	}

	static void RunUntilFree(int frames = 300)
	{
		Engine.RunFrame();
		for (int i = 0; i < frames && ActionListManager.instance.AreActionListsRunning(); i++)
			Engine.RunFrame();
		Assert.False(ActionListManager.instance.AreActionListsRunning());
	}

	// J37: the level's interaction opens the puzzle; its step's list (as the automatic help runs it) brings the
	// slider back to notch 1 (a negative speed: ActionSolvePuzzle hung there before CheckEnd was mended), marks the
	// step solved and registers a back list, which the HUD's back button plays.
	[Fact]
	public void J37_Puzzle_StepSolvedThenBack()
	{
		PuzzleState state = EnterPuzzle();
		Puzzle puzzle = state.CurrentPuzzle;
		Assert.Equal("Puzzle_Box(Clone)", puzzle.name);

		puzzle.Steps[0].Resolve();
		RunUntilFree();
		Assert.Equal(PuzzleStep.State.Success, puzzle.Steps[0].StepState);
		Assert.Equal(1f, puzzle.GetComponentInChildren<Animation>()["box_slide"].time, 2);
		Assert.True(state.HasBackActions);

		Assert.True(MainHUD.instance.OnButton_Back());
		RunUntilFree();
		Assert.Equal(PuzzleStep.State.Failed, puzzle.Steps[0].StepState);
		Assert.False(state.HasBackActions);
	}

	// J37: the puzzle entered from the level (a Change from navigation) is left through the HUD's close and YES (a Pop):
	// the player is back in navigation and walks again (the mode had no state left before GameMode's Change kept the
	// one it left).
	[Fact]
	public void J37_Puzzle_LeftThroughTheHudBackToNavigation()
	{
		EnterPuzzle();
		Assert.True(KickStarter.stateHandler.movementIsOff);
		Game.Run("click MAIN_HUD(Clone)/Button_Close", "frames 2", "click PROMPT(Clone)/Button_YES");
		WaitState<NavigationState>();
		Assert.False(KickStarter.stateHandler.movementIsOff);
	}

	// J37: the slider solved to its end notch, then to the notch it is on: each solve ends and the list goes on (the
	// slider stopped at its target before CheckEnd saw it there).
	[Fact]
	public void J37_Puzzle_SliderSolvedToAnEndThenToItsNotch()
	{
		Animation slider = EnterPuzzle().CurrentPuzzle.GetComponentInChildren<Animation>();
		System.Func<ActionSolvePuzzle> toNotch0 = () => Act<ActionSolvePuzzle>(a => { a.puzzleType = ActionSolvePuzzle.PuzzleType.Slide; a.constantID = 7002; a.endNotch = 0; });
		RunSceneList(toNotch0(), toNotch0());
		Assert.Equal(0f, slider["box_slide"].time);
	}

	static BrainClue Clue(string key)
	{
		return Config<BrainClues>.Instance.clues.Find(c => c.Title.key == key);
	}

	// A wrong clue leaves its slot open; a sub-deduction whose clues are missing locks its sibling slots; a clue
	// placed again leaves its first slot, which locks what rested on it.
	[Fact]
	public void BrainNodeStates_FollowCluesAndDeductions()
	{
		BrainQuestion q = Resources.Load<BrainQuestion>("BrainQuestions/BrainQuestion_02");
		BrainNodeDeduction sub = (BrainNodeDeduction)q.Root.GetChild(0);
		BrainNodeClue letter = (BrainNodeClue)sub.GetChild(0);
		BrainNodeClue knife = (BrainNodeClue)q.Root.GetChild(1);
		Assert.Equal(BrainQuestion.NodeState.DISABLED, q.GetNodeState(knife));
		Assert.Equal(BrainQuestion.NodeState.ENABLED, q.GetNodeState(letter));

		q.SetGameClue(letter, Clue("brain_clue_knife"));
		Assert.Equal(BrainQuestion.NodeState.ENABLED, q.GetNodeState(letter));
		q.SetGameClue(letter, Clue("brain_clue_letter"));
		Assert.Equal(BrainQuestion.NodeState.ACTIVATED, q.GetNodeState(letter));
		Assert.Equal(BrainQuestion.NodeState.ENABLED, q.GetNodeState(sub));
		Assert.Equal(BrainQuestion.NodeState.ENABLED, q.GetNodeState(knife));
		Assert.Same(sub, q.GetCurrentDeduction());

		sub.GameDeduction = sub.Deductions.GetDeduction(0);
		Assert.Equal(BrainQuestion.NodeState.ACTIVATED, q.GetNodeState(sub));
		q.SetGameClue(knife, Clue("brain_clue_letter"));
		Assert.Null(letter.GameClue);
		Assert.Equal(BrainQuestion.NodeState.DISABLED, q.GetNodeState(sub));
		Assert.False(q.IsCompleted());
	}

	// The player does what a quest step asks: its completion list runs to its end.
	static void Complete(params string[] steps)
	{
		foreach (string step in steps)
		{
			AdvGame.RunActionListAsset(Config<QuestLog>.Instance.quests.GetEntry(step).completion);
			RunUntilFree();
			Engine.RunFrames(2);
		}
	}

	static T WaitState<T>() where T : Galnovo.GameState
	{
		for (int i = 0; i < 300 && !(GameManager.Instance.GameMode.CurrentState is T && !Fade.pending); i++)
			Engine.RunFrame();
		Engine.RunFrames(5);
		return Assert.IsType<T>(GameManager.Instance.GameMode.CurrentState);
	}

	// A player's drag of a clue button onto a slot of the board.
	static void Drag(BtnBrainClue clue, BtnBrainGraphSlot slot)
	{
		UICamera.Notify(clue.gameObject, "OnDragStart", null);
		UICamera.hoveredObject = slot.gameObject;
		UICamera.Notify(clue.gameObject, "OnDragEnd", null);
		UICamera.hoveredObject = null;
		Engine.RunFrame();
	}

	// J33: BrainMgr starts the question as a brain step of the quest log does (the steps done found two clues; the
	// third, not found, cannot be dragged); the two clues dragged onto the slots make the deduction valid with its
	// second option (BrainMainUI tried only the first before its mend); the question is finished and its list runs
	// (it makes the second character guilty).
	[Fact]
	public void J33_BrainBoard_CluesMakeTheDeduction()
	{
		Level.Load(c_scene);
		Complete("obj_01_step_01", "obj_01_step_02");
		BrainQuestion q = System.Array.Find(Resources.LoadAll<BrainQuestion>("BrainQuestions/"), b => b.name == "BrainQuestion_01");
		Assert.Equal(BrainQuestion.State.New, q.state);
		Singleton<BrainMgr>.Instance.StartQuestion(q.ActionList);
		WaitState<BrainState>();
		Assert.Same(q, Singleton<BrainMgr>.Instance.GetCurrentQuestion());

		BrainMainUI board = Menu<BrainMainUI>(UIGameDesc.Menu.BRAIN_MAIN);
		BtnBrainClue[] clues = board.GetComponentsInChildren<BtnBrainClue>();
		BtnBrainGraphSlot[] slots = System.Array.FindAll(board.GetComponentsInChildren<BtnBrainGraphSlot>(), s => s.IsClueSlot);
		Assert.Equal(3, clues.Length);
		Assert.Equal(2, slots.Length);
		Drag(System.Array.Find(clues, c => c.Clue.Title.key == "brain_clue_knife"), slots[0]);
		Assert.Null(slots[0].Clue);
		Drag(System.Array.Find(clues, c => c.Clue.Title.key == "brain_clue_letter"), slots[0]);
		Drag(System.Array.Find(clues, c => c.Clue.Title.key == "brain_clue_ring"), slots[1]);
		Assert.Equal(2, q.NbDrops);

		Engine.RunFrames(60);
		RunUntilFree();
		Assert.Equal(BrainQuestion.State.Finished, q.state);
		BrainNodeDeduction root = (BrainNodeDeduction)q.Root;
		Assert.Same(root.Deductions.GetDeduction(1), root.GameDeduction);
		Assert.Equal(CHAR_STATUS.GUILTY, Profils.current.datas.characterStatus[(int)CHARACTER.CHAR2]);
	}

	// J34: a step of the quest log opens a question; the HUD's list shows it as new, a click opens it on the board.
	[Fact]
	public void J34_BrainQuestions_OpenFromTheList()
	{
		Level.Load(c_scene);
		Complete("obj_01_step_01", "obj_01_step_02");
		Game.Run("click Button_Brain", "frames 5");
		string screen = Game.Screen();
		Assert.Contains("Question0001/Label: label \"Who wrote the letter?\"", screen);
		Assert.Contains("Question0001/New: sprite brain_new", screen);
		Assert.DoesNotContain("Why was the knife hidden?", screen);

		Game.Run("click Question0001");
		WaitState<BrainState>();
		BrainQuestion q = Singleton<BrainMgr>.Instance.GetCurrentQuestion();
		Assert.Equal("BrainQuestion_01", q.name);
		Assert.Equal(BrainQuestion.State.Opened, q.state);
		Assert.Contains("BRAIN_MAIN(Clone)/Anchor_Top/Title: label \"Who wrote the letter?\"", Game.Screen());
	}

	// A clue is new when a later completed step finds it, though the first step's clue is of a closed question.
	[Fact]
	public void J34_BrainClues_NewClueFromALaterCompletedStep()
	{
		Level.Load(c_scene);
		Complete("obj_01_step_01", "obj_01_step_02");
		Resources.Load<BrainQuestion>("BrainQuestions/BrainQuestion_01").SetState(BrainQuestion.State.Closed);
		Resources.Load<BrainQuestion>("BrainQuestions/BrainQuestion_02").SetState(BrainQuestion.State.New);
		Assert.True(Config<BrainClues>.Instance.NewClueAvailable(new System.Collections.Generic.List<QuestEntry> { Entry("obj_01_step_01"), Entry("obj_01_step_02") }));
	}

	// What the quest log's save keeps of the brain: the open questions' states and the clues placed in them.
	[Fact]
	public void BrainProgress_SavedAndRead()
	{
		Level.Load(c_scene);
		Complete("obj_01_step_01", "obj_01_step_02");
		BrainMgr brain = Singleton<BrainMgr>.Instance;
		brain.SetCurrentQuestion("BrainQuestion_01");
		BrainQuestion q = brain.GetCurrentQuestion();
		q.SetGameClue((BrainNodeClue)q.Root.GetChild(0), Clue("brain_clue_ring"));
		q.NbDrops = 3;

		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		Assert.True(brain.Serialize(stream, new WrapFormatter()));
		brain.Reset();
		Assert.Equal(BrainQuestion.State.Closed, q.state);
		stream.Position = 0;
		Assert.True(brain.Deserialize(stream, new WrapFormatter()));
		Assert.Equal(BrainQuestion.State.Opened, q.state);
		Assert.Equal(3, q.NbDrops);
		Assert.Same(Clue("brain_clue_ring"), ((BrainNodeClue)q.Root.GetChild(0)).GameClue);
	}

	// A list the level holds (a hotspot's use or a trigger's), run as the player sets it off.
	static void RunSceneList(params AC.Action[] actions)
	{
		Interaction list = new GameObject("SceneList").AddComponent<Interaction>();
		list.actions.AddRange(actions);
		list.Interact();
		RunUntilFree();
	}

	// J35: the level's lists unlock two characters, unveil where the first lives and make the second guilty; the
	// HUD's character file shows the first one only, with what is unveiled of it.
	[Fact]
	public void J35_CharacterFile_ShowsUnlockedCharacters()
	{
		Level.Load(c_scene);
		RunSceneList(
			Act<ActionUnlock>(a => { a.m_type = ACT_UNLOCK.CHARACTER; a.m_character = CHARACTER.CHAR1; }),
			Act<ActionUnlock>(a => { a.m_type = ACT_UNLOCK.CHARACTER; a.m_character = CHARACTER.CHAR2; }),
			Act<ActionUnlock>(a => { a.m_type = ACT_UNLOCK.CHARACTER_LOCATION; a.m_character = CHARACTER.CHAR1; }),
			Act<ActionChangeNPCStatus>(a => { a.m_character = CHARACTER.CHAR2; a.m_status = CHAR_STATUS.GUILTY; }));
		Game.Run("click Button_CharSheet", "frames 5");

		string screen = Game.Screen();
		Assert.Contains("Anchor_Left/Name: label \"Mr Grey\"", screen);
		Assert.Contains("Anchor_Left/Suspition: label \"Witness\"", screen);
		Assert.Contains("Anchor_Left/Place: label \"Lives in the street\"", screen);
		Assert.DoesNotContain("Mrs White", screen);
		Assert.DoesNotContain("Button_Next", screen);
	}

	// A level holding a desk close-up (its controller and camera, and what `furnish` adds to the desk) and the
	// interaction that starts it.
	static Interaction CloseUpLevel(System.Action<GameObject> furnish)
	{
		Interaction start = null;
		Level.Load(c_scene, () =>
		{
			GameObject desk = new GameObject("Desk");
			_Camera cam = new GameObject("DeskCamera").AddComponent<_Camera>();
			cam.transform.parent = desk.transform;
			desk.AddComponent<CloseUpController>();
			furnish(desk);
			start = new GameObject("UseDesk").AddComponent<Interaction>();
			start.actions.Add(Act<ActionBeginCloseUp>(a => a.camera = cam));
		});
		return start;
	}

	// J36: the level's action starts the close-up on its camera; each of its two hotspots validated counts on the
	// close-up's HUD, and the last one takes the player back out of it.
	[Fact]
	public void J36_CloseUp_CountsHotspotsThenLeaves()
	{
		Hotspot[] spots = new Hotspot[2];
		Interaction start = CloseUpLevel(desk =>
		{
			for (int i = 0; i < 2; i++)
			{
				spots[i] = new GameObject("DeskSpot" + i).AddComponent<Hotspot>();
				spots[i].transform.parent = desk.transform;
			}
		});
		start.Interact();
		CloseUpState state = WaitState<CloseUpState>();
		Assert.Contains("CLOSEUP(Clone)/Label_TotalIndice: label \"2\"", Game.Screen());

		RunSceneList(Act<ActionValidateCloseUp>(a => a.obToAffect = spots[0]));
		Engine.RunFrames(2);
		Assert.Contains("CLOSEUP(Clone)/Label/Label_Indice: label \"1\"", Game.Screen());
		Assert.IsType<CloseUpState>(GameManager.Instance.GameMode.CurrentState);

		RunSceneList(Act<ActionValidateCloseUp>(a => a.obToAffect = spots[1]));
		Assert.Equal(2, state.progression);
		WaitState<NavigationState>();
	}

	// J32: in a close-up, the automatic help's close-up helper lets go when a cut-scene stops the help: the help is not
	// counted as used once the close-up is left, and the next help asked for in a close-up starts.
	[Fact]
	public void J32_AutomaticHelp_ACutSceneStopsTheCloseUpsHelpAndFreesIt()
	{
		Interaction start = CloseUpLevel(desk => desk.AddComponent<AutoHelpCloseUp>());
		ABC_InGame_GameMode mode = (ABC_InGame_GameMode)GameManager.Instance.GameMode;
		ProfilDatas datas = Profils.current.datas;
		for (int i = 0; i < 2; i++)
		{
			start.Interact();
			WaitState<CloseUpState>();
			datas.autoHelp = 1f;
			mode.AutoSolve();
			Assert.NotEqual(AutomaticHelp.State.Idle, Singleton<AutomaticHelp>.Instance.CurrentState);
			if (i == 0)
				new GameObject("Cutscene").AddComponent<Cutscene>().Interact();
			WaitState<NavigationState>();
			Engine.RunFrames(30);
			Assert.Equal(i == 0, datas.autoHelp >= 1f);
		}
	}

	// A puzzle opened from a puzzle goes on the stack with back lists of its own; leaving it brings the first one
	// back with its back list, which ActionPlayBack plays.
	[Fact]
	public void PuzzleStack_KeepsEachPuzzleBackLists()
	{
		PuzzleState state = EnterPuzzle();
		Puzzle box = state.CurrentPuzzle;
		box.Steps[0].Resolve();
		RunUntilFree();
		Assert.True(state.HasBackActions);

		AdvGame.RunActionListAsset(Resources.Load<ActionListAsset>("PuzzleLists/box_drawer"));
		RunUntilFree();
		Assert.Equal("Puzzle_Drawer(Clone)", state.CurrentPuzzle.name);
		Assert.False(box.gameObject.activeSelf);
		Assert.False(state.HasBackActions);

		state.QuitPuzzle();
		Engine.RunFrames(2);
		Assert.Same(box, state.CurrentPuzzle);
		Assert.True(box.gameObject.activeSelf);
		Assert.True(state.HasBackActions);
		AdvGame.RunActionListAsset(Resources.Load<ActionListAsset>("PuzzleLists/play_back"));
		RunUntilFree();
		Assert.Equal(PuzzleStep.State.Failed, box.Steps[0].StepState);
		Assert.Same(state, GameManager.Instance.GameMode.CurrentState);
	}
}
