/*
 * Base game mode shared by the scenes: it holds the debug time-scale controls, runs state changes
 * behind a fade, and tracks the black stripes shown for cutscenes. PrepareStateTransition stores
 * the action, target type and parameters in fields and puts the listeners on the
 * ABCGameConfigurator singleton. It then tells the current state to prepare its exit and fades
 * out, or skips the fade for Galnovo actions. FadeTerminated passes the fade on to the current
 * state, and after a fade out CallExitPreparationFinished pops the state or calls the base class's
 * generic ChangeState or PushState with the stored type. ShowBlackstripes, SetBlackstripes and the
 * tween callback advance a four-value BlackstripeState.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Galnovo;

public abstract class ABC_GameMode : Galnovo.GameMode
{
		/// /////////
		/// Constants
		/// /////////
		public const string s_Loc_PuzzleMode = "state_puzzle_title";
		public const string s_Loc_SyntheMode = "state_synthe_title";
		public const string s_Loc_InterroMode = "state_interrogatory_title";
		public const string s_Loc_ReconMode = "state_reconstruction_title";
		public const string s_Loc_Success = "state_end_success";
		public const string s_Loc_Failure = "state_end_failure";

		///////////
		///Members
		///////////
	protected Galnovo.GameMode.StateAction m_eStateAction;
	/// <summary>
	/// These fields and m_eStateAction are written by PrepareStateTransition and read only after
	/// the fade out, so a second request made before that fade ends overwrites the first.
	/// </summary>
	protected Type m_SystemType;
	protected object[] m_Parameters;
	
	/// /////////
	/// PROPERTIES
	/// /////////
	static protected float m_fFadeDuration = 1.0f;
	/// <summary>
	/// Static, so every game mode shares the same fade length of 1 second.
	/// </summary>
	public static float FadeDuration
	{
			get { return ABC_GameMode.m_fFadeDuration; }
	}
	
	public GameMode.StateAction StateActionGetter { get { return m_eStateAction; } }
	public Type SystemType { get { return m_SystemType; } }
	
	public SOLMEREN.GameState CurrentABCState
	{
		get
		{
			// Returns null when there is no current state and also when that state is not a
			// SOLMEREN.GameState, because the as cast gives null.
			if (CurrentState != null)
			{
				return CurrentState as SOLMEREN.GameState;
			}
			return null;
		}
	}
	
	public virtual bool OnButtonBack()
	{
		// Returns false when there is no current state or it is not a SOLMEREN.GameState;
		// otherwise it returns that state's answer.
		SOLMEREN.GameState state = CurrentState as SOLMEREN.GameState;
		if(state != null)
		{
			return state.OnButtonBack();
		}
		return false;
	}
	
	/// Debug buttons to change the time scale
	public void OnGUI()
	{
		// Each press moves fCurrentTimeScale by 0.5, clamped to 0..10; for example, 9.8 plus 0.5
		// gives 10.
		if(Debug.isDebugBuild)
		{
			if (GUI.Button(new Rect(20.0f, 20.0f, 200.0f, 100.0f), "+"))
			{
				Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale = Mathf.Clamp(Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale + 0.5f, 0.0f, 10.0f);
			}
			if (GUI.Button(new Rect(10.0f, 200.0f, 200.0f, 100.0f), "-"))
			{
				Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale = Mathf.Clamp(Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale - 0.5f, 0.0f, 10.0f);
			}
		}
	}
	
	/// ///////
	/// VIRTUAL
	/// ///////
	
	BlackStripesState BlackstripeState = BlackStripesState.FinishedFadeOut;
	protected virtual void Start()
	{
			// Clearing the cache makes the next PlayerRenderer call fetch the player's renderers
			// again.
			mPlayerRenderer = null;
	}
		
		protected virtual void Update()
		{
				// Any non-zero mouse position override is reset to (0,0) on every frame.
				if(AC.PlayerInput.instance != null && AC.PlayerInput.instance.overrideMousePosition != new Vector2(0,0))
						AC.PlayerInput.instance.overrideMousePosition = new Vector2(0,0);

				if(Debug.isDebugBuild)
				{
						if(Input.GetKeyUp(KeyCode.KeypadPlus) || InputMatching.GetButtonUp(InputMatching.InputKey.ButtonRightStickPress))
						{
								Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale = Mathf.Clamp(Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale + 0.5f, 0.0f, 10.0f);
						}
						if(Input.GetKeyUp(KeyCode.KeypadMinus) || InputMatching.GetButtonUp(InputMatching.InputKey.ButtonLeftStickPress))
						{
								Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale = Mathf.Clamp(Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale - 0.5f, 0.0f, 10.0f);
						}
						
				}
				// Update copies fCurrentTimeScale into Time.timeScale only while autoPlayMode is
				// off and Time.timeScale is not 0, so a time scale of 0 set elsewhere is kept.
				if(Time.timeScale != Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale && !Config<GameConfiguration>.Instance.autoPlayMode && Time.timeScale != 0) {
						Time.timeScale = Galnovo.Singleton<ABCGameConfigurator>.Instance.fCurrentTimeScale;
				}
		}
		
		/// <summary>
		///  state management
		///  PrepareExit : Une demande d'Exit du State parent
		///  FadeTerminated ( out ) : Le fade out du State parent est terminé
		///  CallExitPreparationFinished : Le fad out est terminé, on invoque le push/pop/change du state parent
		///  ***
		///  PrepareSuspend : Une demande de Suspend du State child
		///  CallSuspendPreparationFinished : On invoque le pop du state child
		///  ***
		///  FadeTerminated (in) : Le fade In du state parent est terminé
		///  CallFadeInPreparationFinished : On invoque le fade In terminé du state parent
		/// </summary>
		public virtual void PrepareStateTransition(Galnovo.GameMode.StateAction action, Type type, OnExitPreparationFinished listener, OnExitFadeInPreparationFinished fadeInListener, bool GalnovoAction, object[] parameters)
		{
				// The listeners are kept on the configurator singleton, not on this mode, so the
				// next transition request replaces them.
				Galnovo.Singleton<ABCGameConfigurator>.Instance.ExitPreparationFinished = listener;
				Galnovo.Singleton<ABCGameConfigurator>.Instance.ExitFadeInPreparationFinished = fadeInListener;
				Galnovo.Singleton<ABCGameConfigurator>.Instance.ActionStateTransition = GalnovoAction;
				m_eStateAction = action;
				m_SystemType = type;
				m_Parameters = parameters;
				
				if (CurrentState != null)
						((SOLMEREN.GameState)CurrentState).PrepareExit();
				
				// With GalnovoAction true the fade is skipped and FadeTerminated(OUT) runs at
				// once, so the whole transition completes inside this call.
				if (!GalnovoAction)
						Fade.Start(FADE.OUT, m_fFadeDuration, FadeTerminated);
				else
						FadeTerminated(FADE.OUT);
		}
		
		protected virtual void FadeTerminated(FADE fade)
		{
				if (CurrentState != null)
						((SOLMEREN.GameState)CurrentState).FadeTerminated(fade);
				
				// Only the end of a fade out goes on to the push, pop or change; the end of a fade
				// in is only passed to the state.
				if (fade == FADE.OUT)
						CallExitPreparationFinished();
		}
		
		protected void CallExitPreparationFinished()
		{
				// A pop ignores m_SystemType and m_Parameters.
				if (m_eStateAction == GameMode.StateAction.Pop)
						PopState();
				else if (typeof(Galnovo.GameState).IsAssignableFrom(m_SystemType))
				{
						string methodToInvoke = "ChangeState";
						if (m_eStateAction == GameMode.StateAction.Push)
								methodToInvoke = "PushState";
						
						// Finds a non-public instance method by name on Galnovo.GameMode and
						// closes it over m_SystemType. That method takes one object array, so
						// Invoke gets an array that wraps the parameters, or an empty array when
						// m_Parameters is null.
						var stateMethod = typeof(Galnovo.GameMode).GetMethod(methodToInvoke, BindingFlags.NonPublic | BindingFlags.Instance);
						var genericMethod = stateMethod != null ? stateMethod.MakeGenericMethod(m_SystemType) : null;
						Assertion.Check(genericMethod != null, "method not found");
						if (m_Parameters == null)
							genericMethod.Invoke(this, new object[]{new object[]{}});
				else
							genericMethod.Invoke(this, new object[]{m_Parameters});
				}
				else
						Log.Error("Invalid game state type");
		}

	public delegate void OnExitPreparationFinished();

	public delegate void OnExitFadeInPreparationFinished();
	
	///////////////////////////
	/// BLACKSTRIPES
	///////////////////////////
	public void ShowBlackstripes(bool show, bool dialog, bool skip)
	{
		// For example, show while FinishedFadeOut starts a fade in. Hide while FinishedFadeIn with
		// the CUTSCENE menu shown starts a fade out. The same hide with that menu hidden calls the
		// tween callback directly, which ends in FinishedFadeOut. Show while fading or faded in
		// only updates the skip button.
		if(show && BlackstripeState != BlackStripesState.FinishedFadeIn && BlackstripeState != BlackStripesState.StartedFadeIn)
			SetBlackstripes(show, skip);
		else
		if(!show
				&& BlackstripeState != BlackStripesState.FinishedFadeOut
				&& BlackstripeState != BlackStripesState.StartedFadeOut
				&& Galnovo.Singleton<Galnovo.UIManager>.Instance.IsMenuShown(UIGameDesc.Menu.CUTSCENE.Val())) {
			SetBlackstripes(show, skip);
		} else if(!show
				&& BlackstripeState != BlackStripesState.FinishedFadeOut
				&& BlackstripeState != BlackStripesState.StartedFadeOut)
		{
			OnBlackstripesTweenEnded();
		} else if(show) {
			// These early returns also skip ActivateBlackStripes, which every other path reaches.
			if(CurrentState as CutsceneState != null)
				return;
				
				uint blackStripeUID = UIGameDesc.Menu.CUTSCENE.Val();
			CutsceneUI blackStripes = Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<CutsceneUI>(blackStripeUID);
			if(!blackStripes)
				return;
			
			blackStripes.ShowSkipButton(skip);			
		}
		
		
		ActivateBlackStripes(show, dialog);
	}
	
		
	public void ShowDof(bool show, bool dialog)
	{
		ActivateDepthOfFieldHandler (show, dialog);
	}
	
	/// <summary>
	/// Empty hook that subclasses override.
	/// </summary>
	protected virtual void ActivateDepthOfFieldHandler(bool enabled, bool dialog)
	{
	}

	
	protected virtual void SetBlackstripes(bool _enabled, bool _skip)
	{
	
			// During a CutsceneState, or when the CUTSCENE menu is missing, the state stays
			// unchanged.
			if(CurrentState as CutsceneState != null)
					return;
			uint blackStripeUID = UIGameDesc.Menu.CUTSCENE.Val();
		CutsceneUI blackStripes = Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<CutsceneUI>(blackStripeUID);
		if(!blackStripes)
			return;
		
		if(_enabled)
		{
			Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu(blackStripeUID, _enabled);
			blackStripes.ToggleStripes(true, _skip);
			// The delegate is created once and reused, so the Remove in OnBlackstripesTweenEnded
			// finds the same instance.
			if(cutsceneTween == null)
				cutsceneTween = new EventDelegate(OnBlackstripesTweenEnded);
			// The callback is added only when starting from FinishedFadeOut, the only state set
			// when it is removed, so it is never added twice.
			if(BlackstripeState == BlackStripesState.FinishedFadeOut)
				blackStripes.animationTween.onFinished.Add(cutsceneTween);
			BlackstripeState = BlackStripesState.StartedFadeIn;
		}
		else
		{
				// The callback is still attached and fires when this fade-out tween ends.
				BlackstripeState = BlackStripesState.StartedFadeOut;
			blackStripes.ToggleStripes(false, _skip);
		}
            
	}
	
	/// <summary>
	/// Empty hook that subclasses override.
	/// </summary>
	protected virtual void ActivateBlackStripes(bool enabled, bool dialog)
	{
	}
		
	EventDelegate cutsceneTween = null;
	void OnBlackstripesTweenEnded()
	{
		// Runs as the tween callback and also directly from ShowBlackstripes. Any state other than
		// StartedFadeIn counts as the end of a fade out.
		if(BlackstripeState == BlackStripesState.StartedFadeIn)
		{
			BlackstripeState = BlackStripesState.FinishedFadeIn;
		}
		else
		{
				BlackstripeState = BlackStripesState.FinishedFadeOut;
				uint blackStripeUID = UIGameDesc.Menu.CUTSCENE.Val();
				CutsceneUI blackStripes = Galnovo.Singleton<Galnovo.UIManager>.Instance.GetMenu<CutsceneUI>(blackStripeUID);
				if(blackStripes)
					blackStripes.animationTween.onFinished.Remove(cutsceneTween);
				// Detaches the callback and hides the CUTSCENE menu, so the next show starts from
				// a clean FinishedFadeOut.
				Galnovo.Singleton<Galnovo.UIManager>.Instance.RemoveMenuFromStates(UIGameDesc.Menu.CUTSCENE.Val());
				Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu(blackStripeUID, false);
		}
	}
	
	private enum BlackStripesState
	{
		StartedFadeIn,
		FinishedFadeIn,
		StartedFadeOut,
		FinishedFadeOut
	};
		
			
			///////////////////////////
			/// QUIT GAME
			///////////////////////////
		
		
		public void QuitGame(MenuMode.MENU menu)
		{
				// Update lastmenu as wa are going bakc to menu
				MenuMode.Menus.SwitchTo(menu);
				// Before the Menus scene is loaded with its game mode through LoadingScreen,
				// automatic help is stopped, any ReplayKit recording is stopped and its video is
				// shown, and the AC player's path is ended.
				Galnovo.Singleton<AutomaticHelp>.Instance.Stop ();
			// When replaykit is recording we want to make sure it's de-activated if we leave a level. When showing
			// replaykit we have a dialog before restarting at the main menu.
			if (UnityEngine.iOS.ReplayKit.isRecording)
			{
				UnityEngine.iOS.ReplayKit.StopRecording (true);
				ABCEntryPoint.DisplayReplayKitVideo ();
			}
			if(AC.KickStarter.player)
				AC.KickStarter.player.EndPath();
				LoadingManager.LoadLevel("Menus", GameModeForLevel.Instance.GetGameModeForScene("Menus"), "LoadingScreen");
		}
		
		private void OnGameSaved ()
		{
				// Loads the same target as QuitGame but without the cleanup steps.
				LoadingManager.LoadLevel("Menus", GameModeForLevel.Instance.GetGameModeForScene ("Menus"), "LoadingScreen");
		}
		
		///////////////////////////
		/// MASK
		///////////////////////////
	private UnityEngine.Renderer[] mPlayerRenderer;
	
	public void PlayerRenderer(bool activate)
	{
			RetrievePlayerRenderer();
			// If there was no AC player at the first call, nothing is disabled and the lookup is
			// tried again on the next call.
			if(mPlayerRenderer != null)
			{
					for(int i = 0; i < mPlayerRenderer.Length; ++i)
					{
							mPlayerRenderer[i].enabled = activate;
					}
			}
	}
	
	private void RetrievePlayerRenderer()
	{
		// Filled once, so renderers added under the player later are not included.
		if(mPlayerRenderer == null && AC.KickStarter.player)
		{
				mPlayerRenderer = AC.KickStarter.player.GetComponentsInChildren<Renderer>();
		}
	}

	public bool IsBlackStripesFadedOut()
	{
		// False while a fade is still running, whichever way it goes.
		return BlackstripeState == BlackStripesState.FinishedFadeOut;
	}
}
