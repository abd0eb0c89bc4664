/*
 * Recycles MonoBehaviours. Init moves the caller's list into an internal stack and deactivates
 * every object. Grab pops one, activates it and adds it to the caller's active list, and Release
 * reverses that.
 */
using UnityEngine;
using System.Collections;


public class Pool<T> where T: MonoBehaviour {
	private System.Collections.Generic.Stack<T> m_slots = new System.Collections.Generic.Stack<T>();

	public void Init(System.Collections.Generic.List<T> objs)
	{
		m_slots.Clear();

		foreach(T obj in objs)
		{
			m_slots.Push(obj);
			obj.gameObject.SetActive(false);
		}

		objs.Clear();
	}

	public T Grab(System.Collections.Generic.List<T> objs)
	{
		// Returns null when the stack is empty; the pool never creates objects.
		T res = m_slots.Count > 0 ? m_slots.Pop() : null;

		if(res != null)
		{
			if(!objs.Contains(res))
			{
				objs.Add(res);
			}

			res.gameObject.SetActive(true);
		}

		return res;
	}

	public void Release(T obj, System.Collections.Generic.List<T> objs)
	{
		if(obj == null)
		{
			return;
		}

		// Objects not in the caller's list are ignored.
		if(objs.Contains(obj))
		{
			objs.Remove(obj);

			if(!m_slots.Contains(obj))
			{
				m_slots.Push(obj);
			}

			obj.gameObject.SetActive(false);
		}
	}
}
