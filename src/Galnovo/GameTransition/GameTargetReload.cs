using System;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galnovo.GameTransition
{
	/// <summary>
	/// Game state Target that will reload the scene
	/// </summary>
	public class GameTargetReload : GameTarget
	{
		private bool m_reloaded = false;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="gameState">Target game state type</param>
		protected GameTargetReload(Type gameState) : base(typeof(GameMode), gameState){}
		
		/// <summary>
		/// Factory
		/// </summary>
		/// <returns>A new GameTargetReload instance</returns>
		public static GameTargetReload Create<GAME_STATE>() where GAME_STATE : GameState
		{
			return new GameTargetReload(typeof(GAME_STATE));
		}

		/// <summary>
		/// Apply the transition
		/// </summary>
		/// <param name="currentMode">Curretn game mode</param>
		/// <param name="scene">Not use</param>
		/// <param name="loadingScreen">Loading screen used while reloading</param>
		/// <returns>True if the current game mode support transition</returns>
		public override bool ApplyTransition (GameMode currentMode, string scene, string loadingScreen)
		{
			bool l_result=false;
			m_gameMode = currentMode.GetType();
			if(m_reloaded)
			{
				l_result = SetGameState(currentMode);
			}else
			{
				l_result =LoadGameMode(SceneManager.GetActiveScene().name,loadingScreen);
			}
			if(l_result)
				m_reloaded =! m_reloaded;
			return l_result;
		}
	}
}
