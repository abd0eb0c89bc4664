/*
 * Portal data: a pair of serialized nodes, in and out, each holding a room, a scene object and an
 * action list asset, exposed through properties for editing and lookup.
 */
using System.Xml.Serialization;
using UnityEngine;
using Galnovo;
using AC;

[System.Serializable]
public class PortalNode
{
	public enum TYPE	{ IN, OUT }
	
	[SerializeField]
	Room m_room = null;
	[SerializeField]
	GameObject m_object = null;
	[SerializeField]
	ActionListAsset m_actionList = null;
	
	public Room room				{ get { return m_room; } set { m_room = value; } }
	public GameObject obj			{ get { return m_object; } set { m_object = value; } }
	public ActionListAsset actionList		{ get { return m_actionList; } set { m_actionList = value; } }
}

[System.Serializable]
public class Portal
{
	[SerializeField]
	PortalNode m_in = new PortalNode();
	[SerializeField]
	PortalNode m_out = new PortalNode();

	/// <summary>
	/// The @ prefix lets the C# keywords in and out serve as property names.
	/// </summary>
	public PortalNode @in				{ get { return m_in; } }
	public PortalNode @out			{ get { return m_out; } }
}
