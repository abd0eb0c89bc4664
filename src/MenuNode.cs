/*
 * Binds an id and a name to the GameObject found by that name under a root. The search runs once,
 * at construction, and obj is null when nothing matches.
 */
using UnityEngine;

public class MenuNode
{
	private GameObject m_obj;
	private MenuNode.Desc m_desc = default(MenuNode.Desc);
	public struct Desc
	{
		public int id;
		public string name;
		public Desc(int id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}
	public MenuNode(GameObject root, MenuNode.Desc desc)
	{
		this.m_desc = desc;
		this.m_obj = WidgetUtility.GetWidget(root, this.m_desc.name);
	}
	public int id
	{
		get
		{
			return this.m_desc.id;
		}
	}
	public string name
	{
		get
		{
			return this.m_desc.name;
		}
	}
	public GameObject obj
	{
		get
		{
			return this.m_obj;
		}
	}
}
