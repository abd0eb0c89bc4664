/*
 * Maps up to 32 integer ids to menu nodes found under a root, and shows one node at a time. The
 * constructor first checks every id, logging ids that are out of range or repeated. It then
 * creates the nodes and keeps only those whose widget exists. m_list records the filled ids in
 * order, so showing and toggling touch existing nodes only.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuNodes
{
	private const int MAX_NODES = 32;
	private MenuNode[] m_slots = new MenuNode[MAX_NODES];
	private List<int> m_list = new List<int>();
	/// <summary>
	/// Ids of 32 or more are logged and skipped. When an id repeats, only the first description
	/// whose widget is found takes the slot.
	/// </summary>
	public MenuNodes(GameObject root, params MenuNode.Desc[] descs)
	{
		if (root == null)
		{
			return;
		}
		if (descs == null)
		{
			return;
		}
		int count = (descs.Length < MAX_NODES) ? descs.Length : MAX_NODES;
		this.m_list.Capacity = count;
		int[] idCounts = new int[MAX_NODES];
		foreach (MenuNode.Desc desc in descs)
		{
			if (desc.id >= MAX_NODES)
			{
				Debug.LogError("invalid menu node id: " + desc.id);
			}
			else
			{
				idCounts[desc.id]++;
				if (idCounts[desc.id] > 1)
				{
					Debug.LogError("Duplicate menu node id: " + desc.id);
				}
			}
		}
		foreach (MenuNode.Desc desc in descs)
		{
			if (desc.id < MAX_NODES)
			{
				if (this.m_slots[desc.id] == null)
				{
					MenuNode menuNode = new MenuNode(root, desc);
					if (menuNode.obj != null)
					{
						this.m_slots[desc.id] = menuNode;
						this.m_list.Add(desc.id);
					}
				}
			}
		}
	}
	public MenuNode this[int id]
	{
		get
		{
			return (id >= 0 && id < MAX_NODES) ? this.m_slots[id] : null;
		}
	}
	public void ShowNode(int id)
	{
		foreach (int current in this.m_list)
		{
			MenuNode menuNode = this.m_slots[current];
			if (menuNode != null && menuNode.obj != null)
			{
				menuNode.obj.SetActive(menuNode.id == id);
			}
		}
	}
	/// <summary>
	/// Shows the target only if it was hidden, hides every other node, and returns the target's new
	/// visibility. Example: toggling node 1 while it is shown hides all nodes and returns false.
	/// </summary>
	public bool ToggleNode(int id)
	{
		bool result = false;
		foreach (int current in this.m_list)
		{
			MenuNode menuNode = this.m_slots[current];
			if (menuNode != null && menuNode.obj != null)
			{
				menuNode.obj.SetActive((menuNode.id == id) ? (!menuNode.obj.activeSelf) : false);
				if (menuNode.id == id)
				{
					result = menuNode.obj.activeSelf;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// -1 matches no id, so every node is hidden.
	/// </summary>
	public void HideAll()
	{
		this.ShowNode(-1);
	}
	public bool IsNodeVisible(int id)
	{
		MenuNode menuNode = this[id];
		return menuNode != null && menuNode.obj.activeSelf;
	}
}
