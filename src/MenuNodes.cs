using System.Collections.Generic;
using UnityEngine;

public class MenuNodes
{
	private const int MAX_NODES = 32;
	private MenuNode[] m_slots = new MenuNode[32];
	private List<int> m_list = new List<int>();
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
		int count = (descs.Length < 32) ? descs.Length : 32;
		this.m_list.Capacity = count;
		int[] idCounts = new int[32];
		foreach (MenuNode.Desc desc in descs)
		{
			if (desc.id >= 32)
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
		foreach (MenuNode.Desc desc2 in descs)
		{
			if (desc2.id < 32)
			{
				if (this.m_slots[desc2.id] == null)
				{
					MenuNode menuNode = new MenuNode(root, desc2);
					if (menuNode.obj != null)
					{
						this.m_slots[desc2.id] = menuNode;
						this.m_list.Add(desc2.id);
					}
				}
			}
		}
	}
	public MenuNode this[int id]
	{
		get
		{
			return (id >= 0 && id < 32) ? this.m_slots[id] : null;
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
