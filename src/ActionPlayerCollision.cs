/*
 * Adds a step that switches player physics by setting the player's rigidbody to kinematic when
 * enabled is false.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using AC;

[Serializable]
public class ActionPlayerCollision : AC.Action
{
	public bool enabled = false;
	
	public ActionPlayerCollision() 
	{
		this.isDisplayed = true;
		title = "Player: Collision";
	}

	public override void AssignValues(List<AC.ActionParameter> parameters)
	{
		base.AssignValues(parameters);
	}
	public override float Run()
	{
		
		// A kinematic rigidbody is not moved by physics forces or collisions.
		KickStarter.player.rigidBody.isKinematic = !enabled;
		return 0f;
	}
}
