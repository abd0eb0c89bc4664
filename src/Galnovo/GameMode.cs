using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
	/*
	 * The component that runs a level: GameManager makes it when the level has loaded, runs Load (its
	 * menus and states), then StartScene, then enables it. It owns a stack of states: Change and Push put
	 * the new state over the current one (which exits), Pop returns to the one below (which enters again).
	 * Init gets the transition's parameters before the switch; a state refusing them stops it.
	 */
	public class GameMode : MonoBehaviour
	{
		public enum StateAction
		{
			Change,
			Push,
			Pop
		}

		private List<GameState> m_states = new List<GameState>();
		private List<GameState> m_stack = new List<GameState>();

		public GameState CurrentState
		{
			get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null; }
		}

		protected virtual void Awake()
		{
		}

		protected virtual IEnumerator Load()
		{
			yield break;
		}

		public virtual void StartScene()
		{
		}

		public virtual void Dispose()
		{
			m_stack.Clear();
			foreach (GameState state in m_states)
			{
				if (state != null)
					Destroy(state.gameObject);
			}
			m_states.Clear();
		}

		internal IEnumerator CallLoad()
		{
			return Load();
		}

		protected IEnumerator CreateStates(Type[] types)
		{
			foreach (Type type in types)
				yield return StartCoroutine(GetState(type).CallLoad());
		}

		private GameState GetState(Type type)
		{
			GameState state = m_states.Find(s => s.GetType() == type);
			if (state == null)
			{
				GameObject go = new GameObject(type.Name);
				go.transform.parent = transform;
				state = (GameState)go.AddComponent(type);
				state.enabled = false;
				m_states.Add(state);
			}
			return state;
		}

		// The short forms: ABC_GameMode's transition (fade out, then the action) with no callbacks.
		public void PrepareStateTransition(StateAction action, Type type = null)
		{
			ABC_GameMode mode = this as ABC_GameMode;
			if (mode != null)
				mode.PrepareStateTransition(action, type, null, null, false, null);
			else
				SetState(action, type, null);
		}

		protected internal void ChangeState<T>(params object[] userdata) where T : GameState
		{
			SetState(StateAction.Change, typeof(T), userdata);
		}

		protected internal void PushState<T>(params object[] userdata) where T : GameState
		{
			SetState(StateAction.Push, typeof(T), userdata);
		}

		protected internal void PopState()
		{
			SetState(StateAction.Pop, null, null);
		}

		internal bool SetState(StateAction action, Type type, object[] userdata)
		{
			GameState from = CurrentState;
			GameState to;
			if (action == StateAction.Pop)
			{
				if (from == null)
					return false;
				to = m_stack.Count > 1 ? m_stack[m_stack.Count - 2] : null;
			}
			else
			{
				if (type == null || !typeof(GameState).IsAssignableFrom(type))
				{
					Log.Error("Invalid game state type");
					return false;
				}
				to = GetState(type);
				if (!to.CallInit(userdata ?? new object[0]))
				{
					Log.Error("Game state " + type.Name + " refused its parameters");
					return false;
				}
			}
			if (from != null)
			{
				from.CallExit(to);
				from.enabled = false;
			}
			if (action == StateAction.Pop)
				m_stack.RemoveAt(m_stack.Count - 1);
			else
				m_stack.Add(to);
			if (to != null)
			{
				to.enabled = true;
				to.CallEnter(from);
			}
			return true;
		}
	}
}
