/*
 * Turns two sets of lights on and off as the player enters and leaves the volume; the two lists
 * always take opposite states.
 */
using AC;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LightsTrigger : TriggerBase 
{

	#region FullSerialization


	[SerializeField]
	List<Light> m_activationList = new List<Light>();

	[SerializeField]
	List<Light> m_deactivationList = new List<Light>();

    #endregion

	#region Public
	#endregion
	
	#region Private

	protected override bool IsValidCollider (Collider collider)
	{
		// Only the player's exact collider counts, not other colliders tagged or attached
		// elsewhere.
		return collider != null && collider == playerCollider;
	}

	void ActivateList(List<Light> list, bool activate)
	{
		// Null entries, and a null list, are skipped.
		if (list == null) {
			return;
		}
		
		foreach (Light light in list) {
			if (light != null) {
				light.enabled = activate;
			}
		}
	}
		#endregion
		
		#region MonoBehaviour

	protected override void OnEnter ()
	{
		ActivateList (m_activationList, true);
		ActivateList (m_deactivationList, false);
	}

	/// <summary>
	/// Puts both lists back the other way. This runs only when the base class has exit processing
	/// switched on, which is off by default.
	/// </summary>
	protected override void OnExit ()
	{
		ActivateList (m_activationList, false);
		ActivateList (m_deactivationList, true);
	}
		#endregion
}
