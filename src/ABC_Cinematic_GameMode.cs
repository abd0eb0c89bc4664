/*
 * Runs a cinematic scene. Start hides the player's renderers, shows the pause button, records the
 * loaded scene name, finds the scene's AC.StateHandler, enters CinematicState and then caches the
 * scene's Cutscene. Load registers the HUD descriptions, loads a fixed list of menus one after
 * another, and then creates the states through CreateState. The public methods let other code
 * pause the AC state, turn navigation on or off, skip ahead, and pause or resume the cached
 * cutscene.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;

public class ABC_Cinematic_GameMode : ABC_GameMode
{
		/// <summary>
		/// Found once in Start and null if the scene has none, so OnGamePaused and SetNavigation
		/// check it before using it.
		/// </summary>
		private AC.StateHandler mACStateHandler = null;
		public AC.StateHandler ACStateHandler { get { return mACStateHandler; } }
		/// <summary>
		/// Looked up the first time SetNavigation finds it null.
		/// </summary>
		private AC.Player mPlayer = null;
		private Cutscene cutscene;
		
		protected override void Start()
		{
				base.Start();
				
				// Passing false disables every renderer under the AC player, so the player is not
				// drawn during the cinematic.
				PlayerRenderer(false);
				
				Galnovo.Singleton<Galnovo.UIManager>.Instance.ShowMenu(UIGameDesc.Menu.PAUSE_BUTTON.Val(), true);
				
				Galnovo.Singleton<ABCGameConfigurator>.Instance.CurrentScene = Application.loadedLevelName;
				// Assigned before ChangeState runs, so ACStateHandler is already set while the
				// first state is entered.
				mACStateHandler = GameObject.FindObjectOfType<AC.StateHandler>();
				ChangeState();
				
				cutscene = GameObject.FindObjectOfType<Cutscene>() as Cutscene;
		}
		
		/// <summary>
		/// Subclasses override this to enter another first state; the base enters CinematicState,
		/// the same type that CreateState creates.
		/// </summary>
		protected virtual void ChangeState()
		{
				ChangeState<CinematicState>();
		}
		
		private void OnDestroy()
		{
				// The cursor is unlocked and turned back on only when PadInput is false.
				if(!AC.StateHandler.PadInput)
				{
						AC.PlayerInput.instance.cursorIsLocked = false;
						AC.StateHandler.instance.cursorIsOff = false;
				}
				Galnovo.Singleton<Galnovo.UIManager>.DestroyInstance();
		}
		
		/// ////
		/// LOAD
		/// ////
		protected override IEnumerator Load ()
		{
				// Each step is awaited in turn, so the eight menus load in order and the states
				// are created only after all of them.
				yield return StartCoroutine(HUDManager.RegisterUIGameDesc(this));

				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.PAUSE.Val()));
				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.PAUSE_BUTTON.Val()));
				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.SUBTITLES.Val()));
				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.CUTSCENE.Val()));
				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.FADE.Val()));
				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.SCENE_TITLE.Val()));
				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.PROMPT.Val()));
				yield return StartCoroutine (Galnovo.Singleton<Galnovo.UIManager>.Instance.LoadMenu (UIGameDesc.Menu.HELP.Val ()));
				yield return StartCoroutine(CreateState());
		}
		
		///////////
		/// CreateState
		///////////
		protected virtual IEnumerator CreateState()
		{
				// Only CinematicState is created here, so a subclass that enters a different type
				// in ChangeState needs to override this as well.
				System.Type[] states = { 
						typeof(CinematicState), 
				};
				yield return StartCoroutine(CreateStates(states));
		}
		
		protected void OnGamePaused(bool paused)
		{
				if(mACStateHandler != null)
				{
						// true maps to Paused and false to Normal.
						mACStateHandler.gameState = paused ? AC.GameState.Paused : AC.GameState.Normal;
				}
		}
		
		
		
		public void SetNavigation(bool navStatus)
		{
				if(mACStateHandler)
				{
						// movementIsOff is the inverse of navStatus.
						mACStateHandler.movementIsOff = !navStatus;
				}
				
				
				if(!mPlayer)
						mPlayer = UnityEngine.GameObject.FindObjectOfType<AC.Player>();
				if(mPlayer)
				{
						// If player has an active CHT path, stop moving,
						// otherwise it will set it's status to walking even if hte MovementIsOff==true
						if(!navStatus)
								mPlayer.activePath = null;
				}
		}
		
		public void Skip()
		{
				// An ActionListEvent is preferred; a LoadSceneEvent is triggered only when none is
				// found, and if neither exists nothing happens.
				ActionListEvent _listEvent = GameObject.FindObjectOfType<ActionListEvent>();
				if(_listEvent != null)
				{
						_listEvent.Trigger();
				}
				else
				{
						LoadSceneEvent _loadEvent = GameObject.FindObjectOfType<LoadSceneEvent>();
						if(_loadEvent)
						{
								_loadEvent.Trigger();
						}
				}
		}
		
		public void PauseCutScene(bool pause)
		{
				// Does nothing when Start found no Cutscene.
				if(cutscene)
				{
						if(pause)
						{
								cutscene.Pause();
						}
						else
						{
								cutscene.Play();
						}
				}
		}
}
