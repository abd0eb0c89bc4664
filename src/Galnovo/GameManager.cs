using System;
using UnityEngine;

namespace Galnovo
{
	/*
	 * Owns the running game mode: LoadingManager disposes it when a level is asked for and has the
	 * mode of the new level made once that level has loaded. SetTag tags the modes' objects.
	 */
	public class GameManager : Singleton<GameManager>
	{
		private GameMode m_gameMode;
		private string m_tag;

		public GameMode GameMode
		{
			get { return m_gameMode; }
		}

		public void SetTag(string tag)
		{
			m_tag = tag;
			if (m_gameMode != null)
				m_gameMode.gameObject.tag = tag;
		}

		internal void DisposeGameMode()
		{
			if (m_gameMode != null)
			{
				// Gone at once, as a scene change takes the scene's objects: nothing of it runs once it is no longer the mode.
				m_gameMode.gameObject.SetActive(false);
				m_gameMode.Dispose();
				Destroy(m_gameMode.gameObject);
			}
			m_gameMode = null;
		}

		// The mode is made disabled: it starts once its Load has run.
		internal GameMode CreateGameMode(Type type)
		{
			DisposeGameMode();
			GameObject go = new GameObject(type.Name);
			if (!string.IsNullOrEmpty(m_tag))
				go.tag = m_tag;
			m_gameMode = (GameMode)go.AddComponent(type);
			m_gameMode.enabled = false;
			return m_gameMode;
		}
	}
}
