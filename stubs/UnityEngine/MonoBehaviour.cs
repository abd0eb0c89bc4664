// Stand-in for Unity (UnityEngine): script base with coroutines and delayed calls; scriptable objects.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_live;
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object routine = Engine.Call(this, methodName, value == null ? new object[0] : new[] { value });
			return routine is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => c.m_routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.m_method == methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, -1f);
		}

		/// <summary>
		/// The repeat rate is queued here without any check, whereas Unity throws a UnityException
		/// for a rate at or below 0.00001 that is not exactly zero.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.s_invokes.Add(new Engine.Invocation { m_owner = this, m_method = methodName, m_at = Time.time + time, m_rate = repeatRate });
		}

		public void CancelInvoke()
		{
			Engine.s_invokes.RemoveAll(i => i.m_owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.s_invokes.RemoveAll(i => i.m_owner == this && i.m_method == methodName);
		}

		public bool IsInvoking()
		{
			return Engine.s_invokes.Exists(i => i.m_owner == this);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.s_invokes.Exists(i => i.m_owner == this && i.m_method == methodName);
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Call(so, "Awake");
			Engine.Call(so, "OnEnable");
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
