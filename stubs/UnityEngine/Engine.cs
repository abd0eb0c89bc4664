// Stand-in for Unity (UnityEngine): the host API and the frame loop (life cycle, coroutines, destroy, instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal enum Phase
		{
			Fixed,
			Update,
			EndOfFrame
		}

		internal class Invocation
		{
			public MonoBehaviour m_owner;
			public string m_method;
			public float m_at;
			public float m_rate;
		}

		const BindingFlags c_members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Type[] s_coreTypes = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
		static List<GameObject> s_objects = new List<GameObject>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static List<Invocation> s_invokes = new List<Invocation>();
		internal static bool s_buildingAsset;
		internal static int s_tick;

		public static bool QuitRequested { get; internal set; }
		public static bool LogEnabled { get; set; } = true;
		public static string ResourcesRoot { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				RunFrame();
			}
		}

		public static void RunFrame()
		{
			Time.Advance();
			Input.NextFrame();
			foreach (MonoBehaviour mb in Live().Where(mb => !mb.m_started))
			{
				if (mb.m_live && !mb.m_started)
				{
					mb.m_started = true;
					if (Call(mb, "Start") is IEnumerator routine)
					{
						StartCoroutine(mb, routine, null);
					}
				}
			}
			// FixedUpdate runs exactly once per simulated frame here, whereas Unity runs it zero
			// or more times per frame to keep a fixed timestep, so code relying on fixed steps
			// sees one step per RunFrame.
			Broadcast("FixedUpdate");
			RunCoroutines(Phase.Fixed);
			Broadcast("Update");
			Animation.TickAll();
			foreach (Invocation i in s_invokes.Where(i => i.m_at <= Time.time).ToList())
			{
				if (i.m_rate < 0f || !i.m_owner)
				{
					s_invokes.Remove(i);
				}
				i.m_at += i.m_rate;
				if (i.m_owner)
				{
					Call(i.m_owner, i.m_method);
				}
			}
			RunCoroutines(Phase.Update);
			Broadcast("LateUpdate");
			RunCoroutines(Phase.EndOfFrame);
			foreach (KeyValuePair<Object, float> d in s_destroyQueue.Where(d => d.Value <= Time.time).ToList())
			{
				s_destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			SceneManager.ProcessLoads();
		}

		public static void RegisterScene(string sceneName, Action setup)
		{
			SceneManager.s_setups[sceneName] = setup;
			SceneManager.BuildIndex(sceneName);
		}

		public static void Reset()
		{
			foreach (GameObject go in RootObjects())
			{
				DestroyNow(go);
			}
			s_objects.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.s_prefs = null;
			Application.s_dataPath = null;
			Resources.s_cache.Clear();
			QuitRequested = false;
		}

		public static void PressKey(KeyCode key) { Input.s_pulse.Add("k" + key); }
		public static void SetKey(KeyCode key, bool down) { Input.Hold("k" + key, down); }
		public static void PressButton(string name) { Input.s_pulse.Add("b" + name); }
		public static void SetButton(string name, bool down) { Input.Hold("b" + name, down); }
		public static void PressMouseButton(int button) { Input.s_pulse.Add("m" + button); }
		public static void SetMouseButton(int button, bool down) { Input.Hold("m" + button, down); }
		public static void SetMouse(Vector3 position) { Input.s_mousePosition = position; }
		public static void SetAxis(string name, float value) { Input.s_axes[name] = value; }
		public static void SetTouches(params Touch[] touches) { Input.s_touches = touches; }

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Live())
			{
				Call(mb, "OnApplicationPause", paused);
			}
		}

		public static GameObject[] RootObjects()
		{
			return SceneObjects().Where(go => go.transform.parent == null).ToArray();
		}

		internal static GameObject[] SceneObjects()
		{
			return s_objects.Where(go => !go.m_destroyed).ToArray();
		}

		internal static void Register(GameObject go)
		{
			if (!go.m_asset)
			{
				s_objects.Add(go);
			}
		}

		internal static List<MonoBehaviour> Live()
		{
			return SceneObjects().SelectMany(go => go.m_components.OfType<MonoBehaviour>()).Where(mb => mb.m_live && !mb.m_destroyed).ToList();
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Live())
			{
				if (mb.m_live && mb.m_started && !mb.m_destroyed)
				{
					Call(mb, message);
				}
			}
		}

		internal static void Quit()
		{
			if (!QuitRequested)
			{
				QuitRequested = true;
				foreach (MonoBehaviour mb in Live())
				{
					Call(mb, "OnApplicationQuit");
				}
			}
		}

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			if (!s_methods.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethods(c_members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition);
				}
				s_methods[key] = found;
			}
			return found;
		}

		static object Invoke(MethodInfo method, object target, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static object Call(object target, string name, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			return method == null ? null : Invoke(method, target, args);
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool found = false;
			foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo one = FindMethod(mb.GetType(), name, 1);
				if (one != null && (value == null || one.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				{
					Invoke(one, mb, new[] { value });
				}
				else if ((one = FindMethod(mb.GetType(), name, 0)) != null)
				{
					Invoke(one, mb, new object[0]);
				}
				found |= one != null;
			}
			return found;
		}

		internal static void SendLevelLoaded(int index)
		{
			foreach (MonoBehaviour mb in Live())
			{
				if (FindMethod(mb.GetType(), "OnLevelWasLoaded", 1) != null)
				{
					Call(mb, "OnLevelWasLoaded", index);
				}
				else
				{
					Call(mb, "OnLevelWasLoaded");
				}
			}
		}

		// Life cycle

		static IEnumerable<GameObject> ActiveTree(GameObject go)
		{
			return new[] { go }.Concat(go.transform.m_children.ToList().Where(c => c.gameObject.m_activeSelf).SelectMany(c => ActiveTree(c.gameObject)));
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.m_live && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_live = true;
				Call(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.m_live)
			{
				mb.m_live = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb && !c.gameObject.m_asset && c.gameObject.activeInHierarchy)
			{
				Wake(mb);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is MonoBehaviour mb && !b.gameObject.m_asset && b.gameObject.activeInHierarchy)
			{
				if (b.enabled)
				{
					Wake(mb);
				}
				else
				{
					Sleep(mb);
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.m_asset)
			{
				return;
			}
			foreach (GameObject g in ActiveTree(go).ToList())
			{
				foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToList())
				{
					if (active)
					{
						Wake(mb);
					}
					else
					{
						Sleep(mb);
						StopCoroutines(mb, c => true);
					}
				}
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed || obj is Transform)
			{
				return;
			}
			if (obj is GameObject go)
			{
				List<GameObject> tree = go.Tree(true).ToList();
				foreach (Component c in tree.SelectMany(g => g.m_components).ToList())
				{
					DestroyNow(c);
				}
				go.transform.parent?.m_children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.m_destroyed = g.transform.m_destroyed = true;
				}
				s_objects.RemoveAll(g => g.m_destroyed);
				return;
			}
			if (obj is MonoBehaviour mb)
			{
				StopCoroutines(mb, c => true);
				s_invokes.RemoveAll(i => i.m_owner == mb);
				Sleep(mb);
				if (mb.m_awoken)
				{
					Call(mb, "OnDestroy");
				}
			}
			else if (obj is ScriptableObject)
			{
				Call(obj, "OnDisable");
				Call(obj, "OnDestroy");
			}
			(obj as Component)?.gameObject.m_components.Remove((Component)obj);
			obj.m_destroyed = true;
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started on " + owner.name + ": game object inactive");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, method);
			s_coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in s_coroutines.Where(c => c.m_owner == owner && match(c)))
			{
				c.m_done = true;
			}
		}

		internal static void Resume(Coroutine finished)
		{
			foreach (Coroutine c in s_coroutines.Where(c => c.m_wait == finished && !c.m_done).ToList())
			{
				c.Step();
			}
		}

		static void RunCoroutines(Phase phase)
		{
			s_tick++;
			foreach (Coroutine c in s_coroutines.ToList())
			{
				if (!c.m_done && c.Ready(phase))
				{
					c.Step();
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// Instantiate

		internal static Object Clone(Object original, Transform parent)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject)
				{
					Call(copy, "Awake");
					Call(copy, "OnEnable");
				}
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> copies = new List<KeyValuePair<Component, Component>>();
			s_buildingAsset = true;
			GameObject root;
			try
			{
				root = CopyTree(source, map, copies);
			}
			finally
			{
				s_buildingAsset = false;
			}
			foreach (KeyValuePair<Component, Component> c in copies)
			{
				CopyFields(c.Key, c.Value, map, 0);
			}
			root.name = source.name + "(Clone)";
			if (parent != null)
			{
				root.transform.SetParent(parent, false);
			}
			else
			{
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
			}
			List<GameObject> tree = root.Tree(true).ToList();
			foreach (GameObject g in tree)
			{
				g.m_asset = false;
				s_objects.Add(g);
			}
			if (root.activeInHierarchy)
			{
				ActiveChanged(root, true);
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject from, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> copies)
		{
			GameObject to = new GameObject(from.name);
			to.tag = from.tag;
			to.layer = from.layer;
			to.isStatic = from.isStatic;
			to.m_activeSelf = from.m_activeSelf;
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			to.transform.localScale = from.transform.localScale;
			map[from] = to;
			map[from.transform] = to.transform;
			foreach (Component c in from.m_components.Where(c => !(c is Transform) && !c.m_destroyed))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = to;
				to.m_components.Add(copy);
				if (c is Behaviour b)
				{
					((Behaviour)copy).enabled = b.enabled;
				}
				map[c] = copy;
				copies.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in from.transform.m_children)
			{
				CopyTree(child.gameObject, map, copies).transform.SetParent(to.transform, false);
			}
			return to;
		}

		static bool Serialized(FieldInfo f)
		{
			Type t = f.FieldType;
			// Auto-property backing fields count as serialized here and are copied by Instantiate;
			// Unity does not serialize them unless the field itself is marked with SerializeField,
			// so clones can keep property values that Unity would reset.
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
				&& (f.IsPublic || f.Name.Contains("k__BackingField") || f.IsDefined(typeof(SerializeField), true))
				&& !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface && t != typeof(object)
				&& (!t.IsGenericType || t.IsValueType || t.GetGenericTypeDefinition() == typeof(List<>));
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && !s_coreTypes.Contains(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(c_members).Where(Serialized))
				{
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			Type t = value?.GetType();
			if (value == null || value is string || t.IsValueType)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array a)
			{
				Array array = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				}
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth));
				}
				return list;
			}
			// Past eight levels of nesting, a plain object is shared with the original rather than
			// copied, a lower limit than the ten levels Unity's serializer allows.
			if (t.Assembly != typeof(Object).Assembly || depth > 8 || typeof(Delegate).IsAssignableFrom(t))
			{
				return value;
			}
			object copied = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, copied, map, depth + 1);
			return copied;
		}
	}
}
