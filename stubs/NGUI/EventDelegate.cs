// Stand-in for NGUI: EventDelegate, a callback or a target's method (found by reflection, with parameters) run in lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		object m_value;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { m_value = val; }

		public object value
		{
			get
			{
				if (m_value != null) return m_value;
				if (obj == null || string.IsNullOrEmpty(this.field)) return obj;
				Type t = obj.GetType();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo fi = t.GetField(this.field, flags);
				if (fi != null) return fi.GetValue(obj);
				PropertyInfo pi = t.GetProperty(this.field, flags);
				return pi != null ? pi.GetValue(obj, null) : null;
			}
			set { m_value = value; }
		}
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	public bool oneShot;
	Callback m_callback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public void Set(Callback call) { m_callback = call; target = call != null ? call.Target as MonoBehaviour : null; methodName = call != null ? call.Method.Name : null; }
	public void Set(MonoBehaviour target, string methodName) { m_callback = null; this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (m_callback != null)
		{
			m_callback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName))
			return false;
		MethodInfo mi = Find(target.GetType());
		// A view names the target by its object: then it is the component of that object that has the method.
		if (mi == null)
		{
			foreach (MonoBehaviour other in target.GetComponents<MonoBehaviour>())
			{
				if ((mi = Find(other.GetType())) != null)
				{
					target = other;
					break;
				}
			}
		}
		if (mi == null)
		{
			Debug.LogError("EventDelegate: " + target.GetType() + " has no method " + methodName);
			return false;
		}
		object[] args = new object[parameters != null ? parameters.Length : 0];
		for (int i = 0; i < args.Length; ++i)
			args[i] = parameters[i] != null ? parameters[i].value : null;
		mi.Invoke(target, args);
		return true;
	}

	MethodInfo Find(Type type)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName && m.GetParameters().Length == (parameters != null ? parameters.Length : 0)) return m;
		}
		return null;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback c) return m_callback != null ? m_callback.Equals(c) : (c.Target == (object)target && c.Method.Name == methodName);
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (m_callback != null || d.m_callback != null) return Equals(m_callback, d.m_callback);
		return target == d.target && methodName == d.methodName;
	}

	public override int GetHashCode() { return methodName != null ? methodName.GetHashCode() : 0; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				// An exception thrown here ends the loop and skips the later delegates; NGUI
				// catches it, logs it and goes on with the list.
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null || list.Contains(ev)) return;
		// This stub sets oneShot on ev and adds ev itself; NGUI adds a fresh copy with ev's
		// target, method name and parameters.
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list != null)
			for (int i = 0; i < list.Count; ++i)
				if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && ev != null && list.Remove(ev); }
}
