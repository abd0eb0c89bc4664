/*
 * On the player's entry, points a character's look-at at a chosen target object.
 */
using AC;
using System;
using UnityEngine;

[Serializable]
public class LookAtTrigger : TriggerBase 
{
	#region FullSerialization
	
	[SerializeField]
	AC.Char m_observer;
	
	[SerializeField]
	GameObject m_target;
	
	#endregion
	
	#region Public
	#endregion
	
	#region Private
	
	/// <summary>
	/// If the observer, its look-at component or the target is missing, nothing changes.
	/// </summary>
	void Execute()
	{
		if(m_observer == null) {
			return;
		}
		
		if (m_observer.charLookAt == null) {
			return ;
		}
		
		if(m_target == null) {
			return ;
		}

		m_observer.charLookAt.lookAtTarget = m_target.transform;
	}


	protected override bool IsValidCollider (Collider collider)
	{
		return collider != null && collider == playerCollider;
	}
	#endregion
	
	#region MonoBehaviour
	
	protected override void OnEnter ()
	{
		Execute();
	}

	/// <summary>
	/// Leaving the volume keeps the last target in place.
	/// </summary>
	protected override void OnExit ()
	{
	}

	#endregion
}
