/*
 * Drives the automatic hint system as a state machine over State. Start hands control to a
 * registered AutoHelp, to a close-up controller's help or to the active synthesis group; failing
 * those, it takes the first valid step of the first active quest and enters Running. While
 * Running, Update either runs the step's action list directly or advances the RoadMap, whose
 * completion callback chooses between a close-up help, the action list or immediate success. The
 * end of the action list leads to a post-list help or Success, and cut-scene gameplay events pause
 * or stop the run. Stop and Success both finish in OnStop, which restores player controls and the
 * HUD auto-solve control.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AC;
using UnityEngine;
using Galnovo;

public class AutomaticHelp : Singleton<AutomaticHelp> {
	/// <summary>
	/// Finish is never assigned in this class, and QuitCloseUp and AlreadyInCloseUp are only tested
	/// here, so they can only be entered through the public CurrentState setter.
	/// </summary>
	public enum State : int {
		Idle,
		QuitCloseUp,
		AlreadyInCloseUp,
		Running,
		PreALAutomaticHelp,
		WithoutAL,
		ActionList,
		PostALAutomaticHelp,
		Finish,
		Pause
	}

	State m_eState;
	QuestEntry m_objective;
	QuestEntry m_step;
	ActionListAsset m_actions;
	/// <summary>
	/// The help attached when the action list was launched; LaunchPostALAutomaticHelp reuses it,
	/// and when it is null it falls back to the last registered AutoHelp.
	/// </summary>
	IAutomaticHelp m_automaticHelp;

	RoadMap m_roadMap = new RoadMap();

	// PUBLIC ===============================================================
	public QuestEntry objective { get { return m_objective; } }
	public RoadMap roadMap { get { return m_roadMap; } }
	public State CurrentState {
		get { return m_eState; }
		set { m_eState = value; }
	}

	// PRIVATE ==============================================================
	public static bool ValidateEntry(QuestEntry entry) {
		if (!entry.isStep) {
			return false;
		}
		if(entry.actions == null) {
			return false;
		}
		return true;
	}
	bool SetObjective(QuestEntry objective) {
		if (objective != null) {
			List<QuestEntry> validEntries = null;
			// Active steps are requested first and inactive ones second, both through the same ref
			// list, and validEntries[0] becomes the step.
			objective.GetEntries(ref validEntries, QuestEntry.STATE.ACTIVE, ValidateEntry);
			objective.GetEntries(ref validEntries, QuestEntry.STATE.INACTIVE, ValidateEntry);

			if (validEntries != null && validEntries.Count > 0) {
				m_objective = objective;
				m_step = validEntries[0];
				m_actions = m_step.actions;

				// Only scene-specific objectives whose step uses the ROADMAP brain start the road
				// map; Update applies the same test to choose between the road map and the direct
				// action list.
				if (objective.isSceneSpecific && m_step.brain == QuestEntry.AUTOHELP_BRAIN.ROADMAP) {
					m_roadMap.Start(Application.loadedLevelName, m_objective, m_actions);
				}
				return true;
			}
		}
		// Any failure leaves objective, step and actions all null, which Update treats as nothing
		// to do.
		ResetObjective();
		return false;
	}
	void ResetObjective() {
		m_objective = null;
		m_step = null;
		m_actions = null;
	}

	public override void Awake() {
		m_roadMap.listeners.Add(OnRoadmapStateChanged);

		Listeners.Add(OnActionsListsEvent);
		Listeners.gameplay.Add(OnGameplayEvent);
	}
	public void Init() {
		ResetObjective();
		CurrentState = State.Idle;
	}
	public override void OnDestroy() {
		Stop();

		m_roadMap.listeners.Remove(OnRoadmapStateChanged);

		Listeners.Remove(OnActionsListsEvent);
		Listeners.gameplay.Remove(OnGameplayEvent);
	}

	/// <summary>
	/// Completion is handled only while Running, and the destination node picks the next phase. A
	/// close-up help runs before the action list. A node without an AC_Trigger runs the actions and
	/// keeps its help for afterwards. A node with a trigger counts as immediate success.
	/// </summary>
	void OnRoadmapStateChanged(RoadMap.STATE state, params object[] paramsList) {
		if (CurrentState != State.Running) {
			return;
		}

		// reached destination ?
		if (state == RoadMap.STATE.COMPLETED) {
			RoadMap.Destination dest;
			ParamsList.GetParam<RoadMap.Destination>(out dest, 0, paramsList);

			if (dest.node != null) {
				IAutomaticHelp autoHelp = SceneInfoCache.GetComponent<IAutomaticHelp>(dest.node);
				if(autoHelp is AutoHelpCloseUp) {
					LaunchPreALAutomaticHelp(autoHelp);
				}
				else {
					AC_Trigger trigger = dest.node.GetComponent<AC_Trigger>();
					if (trigger == null) {
						LaunchActions(autoHelp);
					}
					else {
						Success();
					}
				}
			}
		}
	}

	void LaunchActions(IAutomaticHelp autoHelp) {
		m_automaticHelp = autoHelp;
		if (m_actions == null) {
			Stop();
			return;
		}
		CurrentState = State.ActionList;
		AdvGame.RunActionListAsset(m_actions);
	}
	void OnActionsListsEvent(ActionList actionsList, OP op) {
		if (CurrentState != State.ActionList) {
			return;
		}
		// Only the list this class launched counts; other lists are ignored by comparing names.
		if (actionsList.name != m_actions.name) {
			return;
		}
		switch (op) {
			case OP.START:
				break;
			case OP.END:
				LaunchPostALAutomaticHelp();
				break;
		}
	}

	/// <summary>
	/// A Success call made while in this state runs the action list next, so the close-up help acts
	/// as a prelude to it.
	/// </summary>
	void LaunchPreALAutomaticHelp(IAutomaticHelp autoHelp) {
		m_eState = State.PreALAutomaticHelp;
		AutoHelp.SetActiveAutoHelp(autoHelp);
	}
	void LaunchPostALAutomaticHelp() {
		// Falls back to the newest registered AutoHelp when no help was attached at launch; if
		// there is neither, the step counts as done.
		IAutomaticHelp autoHelp = m_automaticHelp;
		if (autoHelp == null) {
			autoHelp = IsThereAutomaticHelp();
		}
		if (autoHelp != null) {
			CurrentState = State.PostALAutomaticHelp;
			AutoHelp.SetActiveAutoHelp(autoHelp);
		}
		else {
			Success();
		}
	}

	/// <summary>
	/// Every event is logged unless the state is Idle, but only cut-scene start and end change the
	/// flow.
	/// </summary>
	void OnGameplayEvent(GAMEPLAY_EVENT evt, params object[] paramsList) {
		if (CurrentState == State.Idle) {
			return;
		}
		Debug.Log(string.Format("<color=green><color=white>Automatic help</color> received evt: <color=white>{0}</color></color>", evt));
		switch (evt) {
			case GAMEPLAY_EVENT.START_CUT_SCENE: OnCutSceneStart(paramsList); break;
			case GAMEPLAY_EVENT.END_CUT_SCENE: OnCutSceneEnd(paramsList); break;
		}
	}
	void OnCutSceneStart(params object[] paramsList) {
		CUT_SCENE_BEHAVIOUR behaviour;
		// A missing parameter defaults to STOP_CURRENT_ACTIONS, so a cut scene stops the help
		// unless it asks for a pause.
		ParamsList.GetParam<CUT_SCENE_BEHAVIOUR>(out behaviour, CUT_SCENE_BEHAVIOUR.STOP_CURRENT_ACTIONS, 0, paramsList);
		if (behaviour == CUT_SCENE_BEHAVIOUR.PAUSE_CURRENT_ACTIONS) {
			Pause();
		}
		else {
			Stop();
		}
	}
	void OnCutSceneEnd(params object[] paramsList) {
		// Only resumes a help that a cut scene paused; Pause itself acts only from Running.
		if(CurrentState == State.Pause) {
			Resume();
		}
	}

	/// <summary>
	/// Finds the persistent engine object by tag and sets movementIsOff on its AC StateHandler, so
	/// disabling controls blocks player movement while help runs.
	/// </summary>
	public static void EnableControls(bool enable) {
		AC.StateHandler stateHandler = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<AC.StateHandler>();
		if (stateHandler != null) {
			stateHandler.movementIsOff = !enable;
		}
	}

	void OnStart() {
		EnableControls(false);
		CurrentState = State.Running;
	}
	void OnPause() {
		CurrentState = State.Pause;
		m_roadMap.Pause();
		Debug.Log("<color=green>PAUSED <color=white>automatic help</color></color>");
	}
	void OnResume() {
		CurrentState = State.Running;
		m_roadMap.Resume();
		Debug.Log("<color=green>RESUMED <color=white>automatic help</color></color>");
	}
	void OnStop() {
		CurrentState = State.Idle;
		EnableControls(true);
		m_roadMap.Stop();
		HUDManager.mainHUDScript.ManageAutoSolveActivation(true);
		Debug.Log("<color=green>STOPPED <color=white>automatic help</color></color>");
	}

	/// <summary>
	/// Only the last entry of AutoHelp.instances is examined. For example, for [Puzzle,
	/// SyntheGroup] the result is null rather than the Puzzle, because synthesis groups and
	/// close-up helps are excluded and no earlier entry is tried.
	/// </summary>
	AutoHelp IsThereAutomaticHelp() {
		ReadOnlyCollection<AutoHelp> list = AutoHelp.instances;
		int count = (list == null) ? 0 : list.Count;
		if (count > 0) {
			if ((list[count - 1] is SyntheGroup)) {
				return null;
			}
			if((list[count - 1] is AutoHelpCloseUp)) {
				return null;
			}
			return list[count - 1];
		}
		return null;
	}
	public void Start() {
		if (CurrentState != State.Idle) {
			return;
		}
		Debug.Log("<color=green>STARTED <color=white>automatic help</color></color>");

		// The clue is counted for the profile even when the run later finds nothing to do.
		++Profils.current.datas.m_nbrCluesPerObjective;
		
		AutoHelp autoHelp = IsThereAutomaticHelp();
		if (autoHelp == null) {
			// Without a registered help, the close-up controller's own help takes over, or, in
			// synthesis mode, the active group does.
			CloseUpState closeUpState = Singleton<GameManager>.Instance.GameMode.CurrentState as CloseUpState;
			if (closeUpState && closeUpState.Controller) {
				autoHelp = closeUpState.Controller.AutoHelp;
			}
			else {
				SyntheState syntheState = Singleton<GameManager>.Instance.GameMode.CurrentState as SyntheState;
				if (syntheState) {
					SyntheGroup syntheGroup = SyntheGroup.ActiveGroup;
					autoHelp = syntheGroup;
					CurrentState = State.WithoutAL;
				}
			}
		}
		else {
			CurrentState = State.WithoutAL;
		}
		// The HUD auto-solve control is turned off here and turned back on only in OnStop.
		HUDManager.mainHUDScript.ManageAutoSolveActivation(false);
		if (autoHelp != null) {
			AutoHelp.SetActiveAutoHelp(autoHelp);
		}
		else {
			StartObjective();
		}
	}
	void StartObjective() {
		// no precondition at the moment
		QuestEntry objective = Config<QuestLog>.Instance.activeQuests.activeChilds[0];
		Start(objective);
	}
	void Start(QuestEntry objective) {
		ResetObjective();
		// OnStart runs only from Idle or a close-up state; from any other state the objective is
		// set but Running is never entered, so Update does nothing.
		if (SetObjective(objective)) {
			if(CurrentState == State.Idle || CurrentState == State.QuitCloseUp || CurrentState == State.AlreadyInCloseUp) { // so closeup is not stopped during roadmap execution
				if(Config<QuestLog>.Instance != null) {
					OnStart();
				}
			}
		}
	}
	public void Pause() {
		if (CurrentState != State.Running) {
			return;
		}
		OnPause();
	}
	public void Resume() {
		if (CurrentState != State.Pause) {
			return;
		}
		OnResume();
	}
	public void Stop() {
		if (CurrentState == State.Idle) {
			return;
		}
		
		// The active help resigns before OnStop returns the state to Idle.
		if(AutoHelp.activeInstance != null) {
			AutoHelp.activeInstance.ResignAutomaticHelp();
		}

		OnStop();
	}

	public void Update() {
		if (CurrentState != State.Running) {
			return;
		}
		if (m_objective == null) {
			return;
		}
		if (m_step == null) {
			return;
		}
		if (Application.isLoadingLevel) {
			return;
		}
		// Non-roadmap steps launch their action list on the first Running frame; LaunchActions
		// moves the state out of Running, so this fires once.
		if (!m_objective.isSceneSpecific || m_step.brain != QuestEntry.AUTOHELP_BRAIN.ROADMAP) {
			LaunchActions(null);
		}
		else if(m_roadMap.Update() != RoadMap.ERROR.NONE) {
			Stop();
		}
	}
	public void Success() {
		// Success acts by phase: after a pre-list help it runs the action list, from a close-up
		// state it starts the objective, and otherwise it clears the profile's autoHelp value and
		// stops.
		if(m_eState == State.PreALAutomaticHelp) {
			LaunchActions(null);
			return;
		}
		if(m_eState == State.QuitCloseUp  || m_eState == State.AlreadyInCloseUp) {
			StartObjective();
			return;
		}
		Profil p = Singleton<Profils>.Instance.activeProfil;
		if (p != null) {
			p.datas.autoHelp = 0f;
		}
		Debug.Log("<color=green>SUCCESS <color=white>automatic help</color></color>");

		OnStop();
	}
	/// <summary>
	/// Help is offered only when Idle, when AC's last non-paused state is neither a cutscene nor
	/// dialog options, and when the latest registered help is not an inventory puzzle.
	/// </summary>
	public bool IsAvailable() {
		if(m_eState != State.Idle) {
			return false;
		}
		if(GameObject.FindWithTag(Tags.persistentEngine) && GameObject.FindWithTag(Tags.persistentEngine).GetComponent<AC.StateHandler>()) {
			AC.StateHandler stateHandle = GameObject.FindWithTag(Tags.persistentEngine).GetComponent<AC.StateHandler>();
			if (stateHandle.GetLastNonPausedState() ==  AC.GameState.Cutscene || stateHandle.GetLastNonPausedState() == AC.GameState.DialogOptions) {
				return false;
			}
		}
		AutoHelp currentAutohelp = IsThereAutomaticHelp();
		if(currentAutohelp) {
			Puzzle puzzle = currentAutohelp as Puzzle;
			if(puzzle != null && puzzle.type == Puzzle.Type.Inventory) {
				return false;
			}
		}
		return true;
	}
}
