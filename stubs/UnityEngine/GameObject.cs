// Stand-in for Unity (UnityEngine): game object with components, activity, tags and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_keep;
		internal bool m_asset;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_asset = Engine.s_buildingAsset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.Register(this);
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Accepts any value, unlike Unity, which rejects layers outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is accepted; Unity throws when the tag is not defined in the project's Tag
		/// Manager.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool active { get { return m_activeSelf; } set { SetActive(value); } }
		public bool activeInHierarchy { get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy)
			{
				Engine.ActiveChanged(this, !was);
			}
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
				{
					if (t != null && !t.IsAbstract && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
			{
				yield return this;
				foreach (Transform child in m_transform.m_children.ToArray())
				{
					foreach (GameObject go in child.gameObject.Tree(includeInactive))
					{
						yield return go;
					}
				}
			}
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return Tree(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(type) : null;
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (GameObject go in Tree(false).ToList())
			{
				found |= Engine.Send(go, methodName, parameter);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == parts[0] && go.activeInHierarchy && (!name.StartsWith("/") || go.transform.parent == null))
				{
					Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// An undefined tag simply yields null here, while Unity throws an exception for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			return Engine.SceneObjects().FirstOrDefault(go => go.m_tag == tag && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}
	}
}
