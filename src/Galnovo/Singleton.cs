using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
	/*
	 * The framework's services: one instance per class, made on first use and kept for the whole run
	 * (a scriptable object: it lives outside the scenes, and the engine calls only its Awake and
	 * OnDestroy). Broadcast hands a message id (a string's hash, e.g. "OnLoadingScene") to them all.
	 */
	public abstract class Singleton : ScriptableObject
	{
		protected static List<Singleton> s_instances = new List<Singleton>();

		public static void Broadcast(int messageId)
		{
			s_instances.RemoveAll(instance => instance == null);
			foreach (Singleton instance in s_instances.ToArray())
				instance.ProcessMessage(messageId);
		}

		public virtual void Awake()
		{
		}

		public virtual void OnDestroy()
		{
		}

		protected virtual void ProcessMessage(int messageId)
		{
		}
	}

	public abstract class Singleton<T> : Singleton where T : Singleton<T>
	{
		private static T s_instance;

		public static bool IsInstanced { get { return s_instance != null; } }

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					T instance = CreateInstance<T>();
					if (s_instance == null)
						s_instance = instance;
					s_instance.name = typeof(T).Name;
					s_instances.Add(s_instance);
				}
				return s_instance;
			}
		}

		public static void DestroyInstance()
		{
			if (s_instance != null)
			{
				T instance = s_instance;
				s_instance = null;
				Destroy(instance);
			}
		}

		// Known from here on, so that what Awake calls finds this instance.
		public override void Awake()
		{
			if (s_instance == null)
				s_instance = (T)this;
			base.Awake();
		}

		public override void OnDestroy()
		{
			if (s_instance == this)
				s_instance = null;
			base.OnDestroy();
		}
	}
}
