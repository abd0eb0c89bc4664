/*
 * Checks the in-game loop of one level: loading through the loading screen, game mode state
 * changes, saving and loading, the quest log and its objective rows, notifications, ego and
 * trophies, and observers that run lists on quest changes. Most tests move the story on with
 * Complete, which runs a step's completion list and waits 10 frames. ObjectiveRows reads the
 * objective grid's labels in child order. RunUntil steps frames until a condition holds and fails
 * after 900. Datas is the current profile's data, which the save and progress checks read.
 */
using System.IO;
using System.Linq;
using AC;
using Galnovo;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using static Level;

public class InGameTests : EngineTest
{
	const string c_level = "lon_sco_01_street_morning";

	// Ends a step's list as the level's hotspot would run it, then lets the quest log move on.
	static void Complete(string step)
	{
		AdvGame.RunActionListAsset(Entry(step).completion);
		Engine.RunFrames(10);
	}

	static string[] ObjectiveRows()
	{
		ObjectiveUI ui = Singleton<Galnovo.UIManager>.Instance.GetMenu<ObjectiveUI>(UIGameDesc.Menu.OBJECTIVE.Val());
		// Each row is read from its Label child, in the grid's child order.
		return ui.transform.Find("ScrollView/Grid").Cast<Transform>().Select(t => t.Find("Label").GetComponent<UILabel>().text).ToArray();
	}

	static void RunUntil(System.Func<bool> done)
	{
		// At most 900 frames. The final assert fails the test if the condition is still false,
		// instead of looping forever.
		for (int i = 0; i < 900 && !done(); i++)
		{
			Engine.RunFrame();
		}
		Assert.True(done());
	}

	static ProfilDatas Datas
	{
		get { return Profils.current.datas; }
	}

	[Fact]
	public void J20_LevelLoading_ShowsATipThenRunsTheModeWithItsStates()
	{
		Game.ToMainMenu();
		// The registered scene is empty. This test checks only the loading flow and the mode's
		// setup.
		Engine.RegisterScene(c_level, () => { });
		ABCLoadingManager.LoadLevel(c_level, typeof(ABC_InGame_GameMode), "LoadingScreen");
		// Three frames in, the loading screen shows a tip.
		Engine.RunFrames(3);
		Assert.StartsWith("Tip", GameObject.Find("Label_tip2").GetComponent<UILabel>().text);
		ABC_InGame_GameMode mode = Level.Run();
		Assert.Equal(c_level, Application.loadedLevelName);
		Assert.IsType<NavigationState>(mode.CurrentState);
		// There is one GameState child per entry of states, and inactive children are counted too.
		Assert.Equal(ABC_InGame_GameMode.states.Length, mode.GetComponentsInChildren<Galnovo.GameState>(true).Length);
		// The loading manager is gone once the level runs.
		Assert.Null(Object.FindObjectOfType<ABCLoadingManager>());
	}

	[Fact]
	public void J21_StateTransitions_PushPopAndChangeAfterTheFade()
	{
		ABC_InGame_GameMode mode = Level.Load(c_level);
		Galnovo.GameState navigation = mode.CurrentState;
		Complete("obj_01_step_01");
		Complete("obj_01_step_02");
		Singleton<BrainMgr>.Instance.SetCurrentQuestion("BrainQuestion_01");
		// PrepareStateTransition only schedules the change. The current state stays as it is until
		// the fade has run, which the 40 frames cover.
		mode.PrepareStateTransition(Galnovo.GameMode.StateAction.Push, typeof(BrainState));
		Assert.Same(navigation, mode.CurrentState);
		Engine.RunFrames(40);
		Assert.IsType<BrainState>(mode.CurrentState);
		mode.PrepareStateTransition(Galnovo.GameMode.StateAction.Pop);
		Engine.RunFrames(40);
		// Pop gives back the very same navigation object, not a new one.
		Assert.Same(navigation, mode.CurrentState);
		mode.PrepareStateTransition(Galnovo.GameMode.StateAction.Change, typeof(BrainState));
		Engine.RunFrames(40);
		mode.PrepareStateTransition(Galnovo.GameMode.StateAction.Pop);
		Engine.RunFrames(40);
		Assert.Same(navigation, mode.CurrentState);
	}

	[Fact]
	public void J22_SaveLoadClear_AutosaveWritesTheSlotAndContinueReadsItBack()
	{
		Level.Load(c_level);
		int slot = Profils.current.slot;
		Complete("obj_01_step_01");
		// Completing a step leads to an autosave. After 90 frames the slot's profile, save and
		// quest log files all exist, and HasSave finds a save.
		Engine.RunFrames(90);
		Assert.True(File.Exists(Profil.GetFullPath(slot)));
		Assert.True(File.Exists(Profil.GetSaveFilePath(slot)));
		Assert.True(File.Exists(Profil.GetQuestLogFilePath(slot)));
		bool corrupt;
		Assert.True(Singleton<SaveManager>.Instance.HasSave(out corrupt));

		// ClearSave resets the quest log, so step 01 is active again.
		Singleton<SaveManager>.Instance.ClearSave();
		Engine.RunFrames(2);
		Assert.True(Entry("obj_01_step_01").active);

		// LoadGame heads back into the level, and Level.Run drives that load to the end.
		Singleton<SaveManager>.Instance.LoadGame();
		ABC_InGame_GameMode mode = Level.Run();
		Assert.Equal(c_level, Application.loadedLevelName);
	}

	[Fact]
	public void J22_SaveLoad_RoundTripOfProfileQuestLogAndBrainAfterARestart()
	{
		Level.Load(c_level);
		Complete("obj_01_step_01");
		Complete("obj_01_step_02");
		BrainQuestion question = Resources.Load<BrainQuestion>("BrainQuestions/BrainQuestion_01");
		question.SetViewed();
		question.NbDrops = 2;
		Singleton<SaveManager>.Instance.SaveGame();
		Engine.RunFrames(60);

		// ToMainMenu reboots and creates "Alice" in slot A again. The profile, the quest log and
		// the brain question come back from the save. Ego is 25 from the two steps.
		Game.ToMainMenu();
		Assert.Equal(25, Datas.ego);
		Assert.True(Entry("obj_01").completed);
		Assert.True(Entry("obj_02_step_01").active);
		Assert.Equal(BrainQuestion.State.Opened, question.state);
		Assert.Equal(2, question.NbDrops);
	}

	// An ignored first step is completed, and the step after it activates, not the one after that.
	[Fact]
	public void J23_QuestLog_IgnoredStepIsSkippedAndTheNextStepActivates()
	{
		QuestEntry objective = new QuestEntry();
		QuestEntry[] steps = new QuestEntry[3];
		for (int i = 0; i < 3; ++i)
		{
			steps[i] = new QuestEntry { actions = ScriptableObject.CreateInstance<ActionListAsset>() };
			objective.Add(steps[i]);
		}
		// Setting IGNORED on step 0's brain is what makes ActivateNextChild pass over it.
		steps[0].brain = (int)States.IGNORED;
		Assert.True(objective.ActivateNextChild());
		Assert.True(steps[0].completed && steps[1].active && steps[2].inactive);
	}

	[Fact]
	public void J23_QuestLog_StepsCompleteAsTheirListsEndAndTheNextObjectiveActivates()
	{
		Level.Load(c_level);
		Quests quests = Config<QuestLog>.Instance.quests;
		Assert.True(Entry("obj_01").active && Entry("obj_01_step_01").active && Entry("obj_01_step_02").inactive);
		Complete("obj_01_step_01");
		Assert.True(Entry("obj_01_step_01").completed && Entry("obj_01_step_02").active && Entry("obj_02").inactive);
		Complete("obj_01_step_02");
		Assert.True(Entry("obj_01").completed && Entry("obj_02_step_01").active);
		// With obj_01 complete, progression is 1/3, checked to three decimal places.
		Assert.Equal(1f / 3f, quests.progression, 3);
	}

	[Fact]
	public void J24_Objectives_ValidatedObjectiveIsStruckAndTheNextOneListed()
	{
		Level.Load(c_level);
		Assert.Equal(new[] { "Chapter 1", "Meet the inspector" }, ObjectiveRows());
		Complete("obj_01_step_01");
		Complete("obj_01_step_02");
		// The validated objective is wrapped in [s] tags and listed after the new active one.
		Assert.Equal(new[] { "Chapter 1", "Question the witness", "[s]Meet the inspector[/s]" }, ObjectiveRows());
	}

	[Fact]
	public void J24_Objectives_RowsStayInStepWithTheirQuestsWhenTheListIsRebuilt()
	{
		Level.Load(c_level);
		Complete("obj_01_step_01");
		Complete("obj_01_step_02");
		// ClearSave, followed by a direct call of ObjectiveUI's private Awake, rebuilds the rows.
		// Replaying both steps must then give exactly the rows of a fresh run, with nothing stale
		// or doubled.
		Singleton<SaveManager>.Instance.ClearSave();
		Engine.RunFrames(2);
		ObjectiveUI ui = Singleton<Galnovo.UIManager>.Instance.GetMenu<ObjectiveUI>(UIGameDesc.Menu.OBJECTIVE.Val());
		typeof(ObjectiveUI).GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(ui, null);
		Engine.RunFrames(2);
		Complete("obj_01_step_01");
		Complete("obj_01_step_02");
		Assert.Equal(new[] { "Chapter 1", "Question the witness", "[s]Meet the inspector[/s]" }, ObjectiveRows());
	}

	[Fact]
	public void J25_Notifications_OneToastAtATimeInPriorityOrder()
	{
		Level.Load(c_level);
		UILabel toast = Singleton<Galnovo.UIManager>.Instance.GetMenu<PopupEvent>(UIGameDesc.Menu.EVENT.Val()).transform.Find("Description").GetComponent<UILabel>();
		// Three notifications are queued together. The popup shows them one at a time: the
		// objective first, then the trophy, then the ego points, which stay at 5 until their own
		// toast.
		Datas.egoPointsToNotify = 5;
		Datas.ObjectivesToNotify.Add("obj_02");
		Datas.achievementsToNotify.Add((int)ACHIEVEMENT.EGO_BRONZE);
		RunUntil(() => (PopupEvent.param as string) == "obj_02");
		Assert.Equal("New objective", toast.text);
		Assert.Equal(5, Datas.egoPointsToNotify);
		RunUntil(() => PopupEvent.evt == GAME_EVENT.NEW_TROPHY);
		Assert.Equal("Trophy unlocked: Ego bronze", toast.text);
		RunUntil(() => PopupEvent.evt == GAME_EVENT.EGO_CHANGED);
		Assert.Equal("+5 ego", toast.text);
		Assert.Equal(0, Datas.egoPointsToNotify);
	}

	[Fact]
	public void J26_Progress_EgoOncePerListAndQuotasUnlockTrophiesOnTheSocialPlatform()
	{
		Level.Load(c_level);
		Complete("obj_01_step_01");
		// Running step 01's completion list a second time adds no ego, so the total is still 10.
		AdvGame.RunActionListAsset(Entry("obj_01_step_01").completion);
		Engine.RunFrames(10);
		Assert.Equal(10, Datas.ego);
		Assert.True(Datas.AchievementUnlocked((int)ACHIEVEMENT.EGO_BRONZE));
		Assert.False(Datas.AchievementUnlocked((int)ACHIEVEMENT.EGO_SILVER));
		Complete("obj_01_step_02");
		Assert.Equal(25, Datas.ego);
		Assert.True(Datas.AchievementUnlocked((int)ACHIEVEMENT.EGO_SILVER));
		Assert.False(Datas.AchievementUnlocked((int)ACHIEVEMENT.EGO_GOLD));
		// Silver is also reported to Social.Active, the Local platform in these tests, with
		// progress 100.
		Assert.Equal(100.0, ((UnityEngine.SocialPlatforms.Local)Social.Active).progress["ego_silver"]);
	}

	[Fact]
	public void J46_ProgressActions_ObserverRunsItsListWhenItsStepActivates()
	{
		Level.Load(c_level, () =>
		{
			GameObject go = new GameObject("Observer");
			ActionListObserverConditions observer = go.AddComponent<ActionListObserverConditions>();
			// The observer runs obj_02_step_01's list once that step becomes active.
			ObserverWithQuestConditions when = new ObserverWithQuestConditions { actionList = Resources.Load<ActionListAsset>("ActionLists/obj_02_step_01") };
			when.questConditions.Add(new QuestConditions { QuestID = "obj_02_step_01", State = QuestEntry.STATE.ACTIVE, Operator = ComparisonOperator.EQUAL });
			observer.interactionButtonsList.Add(when);
		});
		ActionCheckQuestLog check = ScriptableObject.CreateInstance<ActionCheckQuestLog>();
		check.questID = "obj_02_step_01";
		check.questState = QuestEntry.STATE.COMPLETED;
		Complete("obj_01_step_01");
		Assert.False(check.CheckCondition());
		// Completing obj_01 activates the step, and the observer's list then completes it. That
		// list also unveils the location info of (CHARACTER)0 and adds 20 ego: 25 + 20 = 45.
		Complete("obj_01_step_02");
		Engine.RunFrames(10);
		Assert.True(check.CheckCondition());
		Assert.True(Datas.characterInfoUnveiled((CHARACTER)0, CHARACTER_INFO.LOCATION, 0));
		Assert.Equal(45, Datas.ego);
	}

	[Fact]
	public void J23_QuestLogGUI_SurvivesTheNextSceneLoad()
	{
		// The quest log GUI made here must still exist after another scene has loaded.
		QuestLogGUI.CreateInstance();
		Engine.RegisterScene("Other", () => { });
		UnityEngine.SceneManagement.SceneManager.LoadScene("Other");
		Engine.RunFrames(2);
		Assert.NotNull(Object.FindObjectOfType<QuestLogGUI>());
	}
}
