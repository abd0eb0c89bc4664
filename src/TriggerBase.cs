/*
 * Base for trigger volumes that react to the player. It tracks the valid colliders inside the box,
 * calls OnEnter when the first one arrives and OnExit when the last one leaves, each gated by a
 * serialized flag. Subclasses decide which colliders count through IsValidCollider and supply the
 * actions. Update drops colliders that were destroyed or disabled while inside, and fires the exit
 * when that empties the volume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class TriggerBase : MonoBehaviour 
{
		#region FullSerialization

	[SerializeField]
	bool m_processOnExit = false;
	[SerializeField]
	bool m_processOnEnter = true;

    #endregion

		#region TransientSerialization

	/// <summary>
	/// The valid colliders currently inside; each appears at most once.
	/// </summary>
	[NonSerialized]
	List<Collider> m_activators = new List<Collider>();

	[NonSerialized]
	PlayerRef m_playerRef = new PlayerRef();

    #endregion

		#region Public

	protected AC.Player player {
		get{
			return m_playerRef.@ref;
		}
	}
	
	protected GameObject playerObj {
		get { 
			AC.Player player = m_playerRef.@ref;
			return (player != null ? player.gameObject : null);
		}
	}
	
	protected Collider playerCollider {
		get { 
			return (playerObj != null ? playerObj.GetComponent<Collider>() : null);
		}
	}

		#endregion
	
		#region Private
	
	#endregion
	
		#region MonoBehaviour

	void Awake()
	{
		// Forces the collider into trigger mode, so overlaps are reported instead of blocking
		// movement.
		if (GetComponent<Collider>() != null) {
			GetComponent<Collider>().isTrigger = true;
		}
	}

	void Start()
	{
		
	}

	void OnEnable()
	{
		if (GetComponent<Collider>() != null) {
			GetComponent<Collider>().enabled = true;
		}
	}

	void OnDisable()
	{
		if (GetComponent<Collider>() != null) {
			GetComponent<Collider>().enabled = false;
		}

		// Clearing on disable forgets who was inside without calling OnExit, so re-enabling starts
		// from empty.
		m_activators.Clear();
	}

	void OnDestroy()
	{
		
	}

	protected virtual bool IsValidCollider(Collider collider)
	{
		return true;
	}

	
	bool AddCollider(Collider collider)
	{
		if (!IsValidCollider (collider)) { // non player collider, ignore
			return false;
		}

		if (m_activators.Contains (collider)) { // already added, ignore
			return false;
		}
		
		m_activators.Add (collider);
		
		return true;
	}
	
	bool RemoveCollider(Collider collider)
	{
		if (!m_activators.Contains (collider)) { // never added ignore
			return false;
		}
		
		m_activators.Remove (collider);
		
		return true;
	}

	void OnTriggerEnter(Collider collider) 
	{
		if (!AddCollider (collider)) {
			return;
		}
		
		// Only the first arrival fires; another collider entering while one is already inside does
		// nothing.
		if (m_activators.Count == 1) {
			OnEnterInternal();
		}
	}

	void OnTriggerExit(Collider collider) 
	{
		if (!RemoveCollider (collider)) {
			return;
		}

		// Fires only once the last tracked collider has left.
		if (m_activators.Count <= 0) {
			OnExitInternal ();
		}
	}

	void OnEnterInternal()
	{
		if (!m_processOnEnter) {
			return;
		}

		OnEnter ();
	}

	void OnExitInternal()
	{
		if (!m_processOnExit) {
			return;
		}
		
		OnExit ();
	}

	protected virtual void OnEnter() {

	}

	protected virtual void OnExit() {

	}

	/// <summary>
	/// The activator count taken at the start of Update, compared afterwards to detect the volume
	/// becoming empty or occupied.
	/// </summary>
	[NonSerialized]
	int	m_count;

	void BeginUpdate()
	{
		m_count = m_activators.Count;
	}

	void EndUpdate()
	{
		if (m_count != m_activators.Count) {
			// Update only removes colliders, so in practice only the exit branch fires here; for
			// example, a count of 1 before and 0 after calls OnExitInternal.
			if (m_count <= 0 && m_activators.Count > 0) {
				OnEnterInternal();
			} else if (m_count > 0 && m_activators.Count <= 0) {
				OnExitInternal();
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() 
	{
		BeginUpdate ();

		int c = 0;

		while (c < m_activators.Count) {

			Collider collider = m_activators[c];

			if (collider == null) {		// may be destroyed if exit room through a door
				// c is not advanced, because the next collider shifts into this slot.
				m_activators.RemoveAt(c);
				continue;
			}

			if(!collider.enabled) { 
				RemoveCollider(collider);
				continue; 
			}

			// The collider is already tracked, so this add returns false and changes nothing.
			AddCollider(collider);

			c++;
		}

		EndUpdate ();
	}

	void OnDrawGizmos()
	{
		if(GetComponent<Collider>() == null) {
			return ;
		}
		
		// Dark blue while empty, brighter blue while occupied.
		Gizmos.color = ( m_activators.Count <= 0 ) ? 
			new Color(0.1f, 0.1f, 0.5f, 0.2f) 
			: new Color(0.2f, 0.2f, 1.0f, 0.2f);
		
		Gizmos.DrawCube(transform.position, GetComponent<Collider>().bounds.size);
	}

	#endregion
}
