using System;

namespace Galnovo.GameTransition
{
	/*
	 * Where a transition leads: a game mode and its state. Applied from that mode, it changes the
	 * state; from another, it loads the scene with that mode.
	 */
	public class GameTarget
	{
		protected Type m_gameMode;
		protected Type m_gameState;

		public GameTarget(Type gameMode, Type gameState)
		{
			m_gameMode = gameMode;
			m_gameState = gameState;
		}

		protected bool SetGameState(GameMode mode)
		{
			return mode != null && mode.SetState(GameMode.StateAction.Change, m_gameState, null);
		}

		protected bool LoadGameMode(string scene, string loadingScreen)
		{
			if (string.IsNullOrEmpty(scene))
				return false;
			LoadingManager.LoadLevel(scene, m_gameMode, loadingScreen);
			return true;
		}

		public virtual bool ApplyTransition(GameMode currentMode, string scene, string loadingScreen)
		{
			if (currentMode != null && currentMode.GetType() == m_gameMode)
				return SetGameState(currentMode);
			return LoadGameMode(scene, loadingScreen);
		}
	}
}
