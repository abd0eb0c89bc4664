// Stand-in for Unity (UnityEngine): coroutines and what they wait for (frames, seconds, end of frame, operations).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_until;

		public WaitForSecondsRealtime(float time)
		{
			m_until = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> m_predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting { get { return !m_predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> m_predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting { get { return m_predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_progress; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;

		public Object asset { get { return m_asset; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method;
		internal bool m_done;
		Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		int m_frame;
		int m_tick;
		float m_until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			m_owner = owner;
			m_routine = routine;
			m_method = method;
			m_stack.Push(routine);
		}

		internal bool Ready(Engine.Phase phase)
		{
			if (m_wait is WaitForFixedUpdate)
			{
				return phase == Engine.Phase.Fixed && Time.frameCount > m_frame;
			}
			if (m_wait is WaitForEndOfFrame)
			{
				return phase == Engine.Phase.EndOfFrame && Engine.s_tick > m_tick;
			}
			if (phase != Engine.Phase.Update || Time.frameCount <= m_frame)
			{
				return false;
			}
			switch (m_wait)
			{
				case WaitForSeconds w: return Time.time >= m_until;
				case CustomYieldInstruction c: return !c.keepWaiting;
				case Coroutine c: return c.m_done;
				case AsyncOperation o: return o.isDone;
				default: return true;
			}
		}

		internal void Step()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_done = true;
					return;
				}
				if (!moved)
				{
					m_stack.Pop();
					m_done = m_stack.Count == 0;
					if (m_done)
					{
						Engine.Resume(this);
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					m_stack.Push(nested);
					continue;
				}
				if (current is Coroutine c && c.m_done)
				{
					continue;
				}
				m_wait = current;
				m_frame = Time.frameCount;
				m_tick = Engine.s_tick;
				m_until = Time.time + (current is WaitForSeconds w ? w.m_seconds : 0f);
				return;
			}
		}
	}
}
