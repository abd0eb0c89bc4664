/*
 * Static shortcuts over the Galnovo GameManager singleton. cur returns the manager's current game
 * mode, or null when no manager is instanced. Every other member builds on cur and returns null or
 * false whenever a link in that chain is missing or of another type.
 */
using Galnovo;

namespace SOLMEREN {
	public static class GameMode {
		public static Galnovo.GameMode cur {
			get {
				Galnovo.GameManager manager = Galnovo.Singleton<Galnovo.GameManager>.IsInstanced ? Galnovo.Singleton<Galnovo.GameManager>.Instance : null;
				return manager != null ? manager.GameMode : null;
			}
		}

		public static T Get<T>() where T:Galnovo.GameMode {
			Galnovo.GameMode gameMode = cur;
			// Returns the mode only when it is of type T.
			return ((gameMode != null) && (gameMode is T)) ? gameMode as T : null;
		}

		public static bool Is<T>() where T:Galnovo.GameMode {
			Galnovo.GameMode gameMode = cur;
			return (gameMode != null) && (gameMode is T) ? true : false;
		}

		public static bool isMenusGameMode      { get { return Is<ABC_Menus_GameMode>(); } }
		public static bool isInGameGameMode     { get { return Is<ABC_InGame_GameMode>(); } }
		public static bool isReconstitutionGameMode { get { return Is<ABC_Reconstitution_GameMode>(); } }
		public static bool isCinematicGameMode	{ get { return Is<ABC_Cinematic_GameMode>(); } }

		public static GameState gameState {
			// A current state that is not a GameState yields null.
			get { Galnovo.GameMode gameMode = cur;  return (gameMode != null) ? gameMode.CurrentState as GameState : null; }
		}

		public static QuestEntry gameStateObjective {
			get { GameState state = gameState; return (state != null) ? state.objective : null; }
		}

		public static bool isNavigationState {
			get { GameState state = gameState; return (state != null) && (state is NavigationState); }
		}

		public static bool isSyntheState {
			get { GameState state = gameState;	return (state != null) && (state is SyntheState); }
		}
	}
}
