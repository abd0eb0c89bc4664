/*
 * Registers a "Play SoundSequence" step whose Run only calls the base Action.Run and returns 0f.
 */
using System;

using UnityEngine;
using AC;

[Serializable]
public class ActionSoundSequence : AC.Action
{	
	private int parameterID;
	
	private int constantID = 0;
	
	public ActionSoundSequence() 
	{
		this.isDisplayed = true;
		title = "Dialogue: Play SoundSequence";
	}

	public override float Run()
	{
		base.Run();
		
		return 0f;
	}

}
