/*
 * Keeps two-way links between GUID-identified objects. Connect and Disconnect always update both
 * ends together. Each side stores the other twice: as a live reference and as a GUID, so the link
 * can be serialized. After loading, ResolveDependencies rebuilds the live list from the stored
 * GUIDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Connectable : GUID, IGUID
{
		#region FullSerialization

	[UnityEngine.SerializeField]
	List<GUID> m_guids = new List<GUID>();

		#endregion

		#region TransientSerialization

	[NonSerialized]
	List<Connectable> m_connections = new List<Connectable>();

		#endregion
	
		#region Public

		public Connectable()
	{
	}

	~Connectable()
	{
		Disconnect();
	}

	void Add(Connectable target)
	{
		if (!m_connections.Contains(target)) {
			m_connections.Add(target);
			// The target is also stored through its GUID base so the link is written out with the
			// object.
			m_guids.Add(target);	
		}
	}
	
	void Remove(Connectable target)
	{
		if (m_connections.Contains(target)) {
			m_connections.Remove(target);
			m_guids.Remove(target);
		}
	}

	public void Connect(Connectable target)
	{
		// Null and self links are refused, and Add ignores duplicates, so repeated Connect calls
		// leave a single link.
		if (target != null && target != this) {
			Add(target);
			target.Add(this);
		}
	}

	public void Disconnect(Connectable target)
	{
		if (target != null && target != this) {
			Remove(target);
			target.Remove(this);
		}
	}

	public bool IsConnectedTo(Connectable target)
	{
		return 	target != null &&	
				m_connections.Contains(target) && 
				target.m_connections.Contains(this);
	}

	public void Disconnect()
	{
		while(m_connections.Count > 0){
			// Each call unlinks both sides and shortens this list by one, so the loop ends once
			// the list is empty.
			Disconnect(m_connections[m_connections.Count-1]);
		}
	}

	public List<Connectable> connections {
			get {
				return m_connections;
			}
		}

	public bool ResolveDependencies()
	{
		m_connections.Clear();

		// Retrieve GUIDs
		m_connections = GUID.Resolve<Connectable>(m_guids);

		// True only when every stored GUID resolved to an object.
		return m_connections.Count == m_guids.Count;
	}
		#endregion
}
