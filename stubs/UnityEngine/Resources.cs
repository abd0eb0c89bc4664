// Stand-in for Unity (UnityEngine): assets loaded from JSON views/data and text files in Resources/; blank art placeholders, or art with the fields of its .asset.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			m_bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return m_bytes; } }
	}

	public static class Resources
	{
		const BindingFlags c_members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly string[] s_art = { "Texture", "Sprite", "AudioClip", "Material", "Shader", "Mesh", "AnimationClip", "Font", "RuntimeAnimatorController" };
		static readonly string[] s_text = { ".txt", ".json", ".bytes" };
		internal static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> s_types;

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>
		/// Unlike Unity, which reads assets built into the player, this looks under
		/// Engine.ResourcesRoot for path plus ".prefab.json", then ".asset.json", then a text
		/// extension, taking the first that exists and suits the requested type; each result is
		/// cached by file, so later loads give the same object until it is destroyed.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			Object asset = null;
			bool text = type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type);
			bool data = type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type) || IsArt(type);
			bool view = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string file = Path.Combine(Engine.ResourcesRoot, path);
			if (view && File.Exists(file + ".prefab.json"))
			{
				asset = Cached(file + ".prefab.json", f => BuildView(JObject.Parse(File.ReadAllText(f)), path));
				asset = type == typeof(Object) || type == typeof(GameObject) ? asset : ((GameObject)asset).GetComponent(type);
			}
			else if (data && File.Exists(file + ".asset.json"))
			{
				asset = Cached(file + ".asset.json", f => (Object)Build(JObject.Parse(File.ReadAllText(f)), IsArt(type) ? type : typeof(ScriptableObject), null, Path.GetFileName(path)));
			}
			else if (text && s_text.Any(e => File.Exists(file + e)))
			{
				asset = Cached(file + s_text.First(e => File.Exists(file + e)), f => new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) });
			}
			else if (IsArt(type) && !type.IsAbstract)
			{
				asset = Cached(path + "|" + type.FullName, f => (Object)Activator.CreateInstance(type, true));
				asset.name = Path.GetFileName(path);
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object Cached(string key, Func<string, Object> make)
		{
			if (!s_cache.TryGetValue(key, out Object asset) || !asset)
			{
				s_cache[key] = asset = make(key);
			}
			return asset;
		}

		static bool IsArt(Type type)
		{
			for (; type != null; type = type.BaseType)
			{
				if (type.Namespace == "UnityEngine" && s_art.Contains(type.Name))
				{
					return true;
				}
			}
			return false;
		}

		public static Object[] LoadAll(string path, Type type)
		{
			string folder = Path.Combine(Engine.ResourcesRoot, path);
			if (!Directory.Exists(folder))
			{
				return new Object[0];
			}
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Path.GetRelativePath(Engine.ResourcesRoot, f).Replace('\\', '/'))
				.Select(f => Path.ChangeExtension(f.Replace(".prefab.json", ".json").Replace(".asset.json", ".json"), null))
				.Distinct().Select(f => Load(f, type)).Where(a => a != null).ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return LoadAll(path, typeof(T)).Cast<T>().ToArray();
		}

		/// <summary>
		/// The request is already done and holds the asset when returned, whereas in Unity it
		/// finishes in later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest { m_asset = Load(path, type), m_done = true, m_progress = 1f };
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		/// <summary>
		/// Frees nothing here, unlike Unity, which unloads assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { m_done = true, m_progress = 1f };
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			IEnumerable<Object> scene = Engine.SceneObjects().SelectMany(go => go.m_components.Cast<Object>().Prepend(go));
			return s_cache.Values.Concat(scene).Where(o => o && type.IsInstanceOfType(o)).Distinct().ToArray();
		}

		// Views and data

		internal static Type FindType(string name)
		{
			if (s_types == null)
			{
				s_types = new Dictionary<string, Type>();
				foreach (Type t in typeof(Object).Assembly.GetTypes().OrderBy(t => t.Namespace == null ? 0 : 1))
				{
					s_types.TryAdd(t.Name, t);
					s_types.TryAdd(t.FullName, t);
				}
			}
			return name != null && s_types.TryGetValue(name, out Type type) ? type : null;
		}

		static GameObject BuildView(JObject json, string path)
		{
			List<KeyValuePair<object, JObject>> members = new List<KeyValuePair<object, JObject>>();
			Engine.s_buildingAsset = true;
			GameObject root;
			try
			{
				root = BuildObject(json, members);
			}
			finally
			{
				Engine.s_buildingAsset = false;
			}
			root.name = (string)json["name"] ?? Path.GetFileName(path);
			foreach (KeyValuePair<object, JObject> m in members)
			{
				Apply(m.Key, m.Value, root);
			}
			return root;
		}

		static GameObject BuildObject(JObject json, List<KeyValuePair<object, JObject>> members)
		{
			GameObject go = new GameObject((string)json["name"] ?? "GameObject");
			go.m_activeSelf = (bool?)json["active"] ?? true;
			go.tag = (string)json["tag"] ?? go.tag;
			go.layer = (int?)json["layer"] ?? 0;
			foreach (JObject c in json["components"] ?? new JArray())
			{
				// "component" names it where the component has a field of its own called "type".
				string name = (string)(c["component"] ?? c["type"]);
				Type type = FindType(name);
				if (type == null || !typeof(Component).IsAssignableFrom(type))
				{
					Debug.LogError("Unknown component " + name + " on " + go.name);
					continue;
				}
				members.Add(new KeyValuePair<object, JObject>(type == typeof(Transform) ? go.transform : go.AddComponent(type), c));
			}
			foreach (JObject child in json["children"] ?? new JArray())
			{
				BuildObject(child, members).transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void Apply(object target, JObject json, GameObject root)
		{
			Type tag = FindType((string)json["type"]);
			foreach (JProperty p in json.Properties().Where(p => p.Name != "component" && (p.Name != "type" || tag == null || !tag.IsInstanceOfType(target))))
			{
				bool found = false;
				for (Type t = target.GetType(); t != null && !found; t = t.BaseType)
				{
					FieldInfo f = t.GetField(p.Name, c_members);
					PropertyInfo prop = f == null ? t.GetProperties(c_members).FirstOrDefault(m => m.Name == p.Name && m.CanWrite) : null;
					if (f != null)
					{
						f.SetValue(target, Convert(p.Value, f.FieldType, root));
					}
					else if (prop != null)
					{
						prop.SetValue(target, Convert(p.Value, prop.PropertyType, root));
					}
					found = f != null || prop != null;
				}
				if (!found)
				{
					Debug.LogWarning("No member " + p.Name + " on " + target.GetType().Name);
				}
			}
		}

		static object Convert(JToken token, Type type, GameObject root)
		{
			string text = token.Type == JTokenType.String ? (string)token : null;
			if (text != null && text.StartsWith("@") && typeof(Object).IsAssignableFrom(type))
			{
				Transform t = text.Length == 1 ? root?.transform : root?.transform.Find(text.Substring(1));
				if (t == null)
				{
					Debug.LogWarning("No object at " + text);
					return null;
				}
				return type == typeof(GameObject) || type == typeof(Object) ? t.gameObject : (object)t.gameObject.GetComponent(type);
			}
			if (text != null && text.StartsWith("res:"))
			{
				return Load(text.Substring(4), type);
			}
			if (token is JArray array && (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < array.Count; i++)
				{
					object value = Convert(array[i], element, root);
					if (type.IsArray)
					{
						list[i] = value;
					}
					else
					{
						list.Add(value);
					}
				}
				return list;
			}
			if (token is JObject json && type != typeof(object) && !typeof(IDictionary).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				return Build(json, type, root, null);
			}
			return token.Type == JTokenType.Null ? null : token.ToObject(type);
		}

		static object Build(JObject json, Type type, GameObject root, string name)
		{
			Type tag = FindType((string)json["type"]);
			type = tag != null && type.IsAssignableFrom(tag) ? tag : type;
			object value = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			if (value is Object o && name != null)
			{
				o.name = name;
			}
			Apply(value, json, root);
			if (value is ScriptableObject)
			{
				Engine.Call(value, "Awake");
				Engine.Call(value, "OnEnable");
			}
			return value;
		}
	}
}
