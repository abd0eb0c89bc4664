using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public static class TransformExtensions
{
	public static Transform FindInHierarchy(this Transform a_root, string a_name) {
		// Mini case.
		if (a_root.name == a_name)
		{
			return a_root;
		}
		// Breadth first search.
		Queue<Transform> queue = new Queue<Transform>();
		foreach (Transform child in a_root)
		{
			queue.Enqueue(child);
		}
		Transform result = null;
		while (result == null && queue.Count > 0)
		{
			Transform node = queue.Dequeue();
			if (node.name == a_name)
			{
				result = node;
			}
			else
			{
				foreach (Transform child in node)
				{
					queue.Enqueue(child);
				}
			}
		}
		return result;
	}
}
