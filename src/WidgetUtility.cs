/*
 * Finds widgets in a GameObject hierarchy by name and component type. The searches are recursive
 * and depth-first, and check each node before its children, in child order. A further helper
 * clones a template child to fill a list up to a requested count. The menu classes use these
 * helpers to reach their widgets by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class WidgetUtility
{
	/// <summary>
	/// Walks up from obj itself through its parents and returns the nearest UIRoot, or null after
	/// the top.
	/// </summary>
	public static UIRoot GetUIRoot(GameObject obj)
	{
		if (obj == null)
		{
			return null;
		}
		for (Transform transform = obj.transform; transform != null; transform = transform.parent)
		{
			UIRoot component = transform.gameObject.GetComponent<UIRoot>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns obj when its name matches. Otherwise it returns the first match in obj's subtree,
	/// searching each child's subtree fully before moving to the next child.
	/// </summary>
	public static GameObject GetWidget(GameObject obj, string name)
	{
		if (obj == null)
		{
			return null;
		}
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		if (obj.name == name)
		{
			return obj;
		}
		int childCount = obj.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject child = obj.transform.GetChild(i).gameObject;
			GameObject widget = WidgetUtility.GetWidget(child, name);
			if (widget != null)
			{
				return widget;
			}
		}
		return null;
	}
	/// <summary>
	/// With no name, returns the first MonoBehaviour of type T anywhere in the tree. With a name,
	/// only objects of that name are tested, and a named object without a T does not stop the
	/// search in its children. Only MonoBehaviour components are checked.
	/// </summary>
	public static T GetWidget<T>(GameObject obj, string name = null) where T : class
	{
		if (obj == null)
		{
			return null;
		}
		if (string.IsNullOrEmpty(name) || obj.name == name)
		{
			MonoBehaviour[] components = obj.GetComponents<MonoBehaviour>();
			for (int i = 0; i < components.Length; i++)
			{
				MonoBehaviour monoBehaviour = components[i];
				if (monoBehaviour is T)
				{
					return monoBehaviour as T;
				}
			}
		}
		int childCount = obj.transform.childCount;
		for (int j = 0; j < childCount; j++)
		{
			GameObject child = obj.transform.GetChild(j).gameObject;
			T widget = WidgetUtility.GetWidget<T>(child, name);
			if (widget != null)
			{
				return widget;
			}
		}
		return null;
	}
	/// <summary>
	/// Appends every T in the tree whose GameObject has the given name, or every T when name is
	/// empty. The list is created if null, and the same list is returned.
	/// </summary>
	public static List<T> GetWidgets<T>(GameObject obj, string name, ref List<T> result) where T : class
	{
		if (result == null)
		{
			result = new List<T>();
		}
		if (obj == null)
		{
			return result;
		}
		MonoBehaviour[] components = obj.GetComponents<MonoBehaviour>();
		for (int i = 0; i < components.Length; i++)
		{
			MonoBehaviour monoBehaviour = components[i];
			if (monoBehaviour is T && (string.IsNullOrEmpty(name) || monoBehaviour.name == name))
			{
				result.Add(monoBehaviour as T);
			}
		}
		int childCount = obj.transform.childCount;
		for (int j = 0; j < childCount; j++)
		{
			GameObject child = obj.transform.GetChild(j).gameObject;
			WidgetUtility.GetWidgets<T>(child, name, ref result);
		}
		return result;
	}
	/// <summary>
	/// Collects direct children only, not deeper ones. The parent is obj itself when name is empty
	/// and the named descendant otherwise; children are filtered by childsName when it is given.
	/// </summary>
	public static List<GameObject> GetWidgetChilds(GameObject obj, string name, string childsName)
	{
		List<GameObject> list = new List<GameObject>();
		GameObject parent = string.IsNullOrEmpty(name) ? obj : WidgetUtility.GetWidget(obj, name);
		int childCount = (parent != null) ? parent.transform.childCount : 0;
		for (int i = 0; i < childCount; i++)
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			if (string.IsNullOrEmpty(childsName) || child.name == childsName)
			{
				list.Add(child);
			}
		}
		return list;
	}
	/// <summary>
	/// Keeps the name up to and including its last underscore: Item_3 gives Item_. A name without
	/// an underscore is returned whole, and null gives an empty string.
	/// </summary>
	public static string ExtractNameRadix(GameObject obj)
	{
		string objName = (obj != null && !string.IsNullOrEmpty(obj.name)) ? obj.name : string.Empty;
		int separatorIndex = (!string.IsNullOrEmpty(objName)) ? objName.LastIndexOf('_') : -1;
		string result = (separatorIndex >= 0) ? objName.Substring(0, separatorIndex + 1) : objName;
		return result;
	}
	/// <summary>
	/// Clones the first entry until the list holds nbRequested items, giving each clone the same
	/// parent, world position and local scale. Names continue the numbering: Item_1 to Item_3 with
	/// 5 requested adds Item_4 and Item_5. Returns false only when there is no first entry to copy;
	/// a list that is already long enough is left as it is.
	/// </summary>
	public static bool CreateMissingInstances(ref List<GameObject> instances, int nbRequested)
	{
		int count = (instances != null) ? instances.Count : 0;
		int missing = (count <= nbRequested) ? (nbRequested - count) : 0;
		GameObject template = (count > 0) ? instances[0] : null;
		if (template == null)
		{
			return false;
		}
		int firstNumber = count + 1;
		string radix = WidgetUtility.ExtractNameRadix(template);
		for (int i = 0; i < missing; i++)
		{
			GameObject instance = UnityEngine.Object.Instantiate(template) as GameObject;
			instance.transform.parent = template.transform.parent;
			instance.transform.position = template.transform.position;
			instance.transform.localScale = template.transform.localScale;
			instance.name = radix + (firstNumber + i);
			instances.Add(instance);
		}
		return true;
	}
}
