///-------------------------------------------------------------------------------------------------
// file:	ActionCharAnimWeight.cs
//
// summary:	Action character animate class

using UnityEngine;
using System.Collections.Generic;
using AC;

/**
 * Animate the character weights.
 **/
[System.Serializable]
public class ActionCharAnimWeight : Action
{

	public int constantID;
	public int parameterID = -1;
	public bool isPlayer;

	public Char animChar;
	public float time = 0.5f;
	public ANIM_LAYER layer = 0;
	public float value;
	public bool waitUnitilFinish = true;

	private float currentTime;
	private float initialValue;
	/// <summary>
	/// Real-time stamp taken in AssignValues. Run measures elapsed time from it, so the fade counts
	/// from when values are assigned, not from the first Run.
	/// </summary>
	private float initialTime;
	public bool firstTime = true;

	public ActionCharAnimWeight ()
	{
		this.isDisplayed = true;
		title = "Character: Layer weight";
	}

	
	override public void AssignValues (List<ActionParameter> parameters)
	{
		animChar = AssignFile <Char> (parameters, parameterID, constantID, animChar);
		
		// isPlayer replaces any resolved character with the current player.
		if (isPlayer)
		{
			animChar = KickStarter.player;
		}
		
		// When the animation engine is missing it is reset and the starting layer weight is read
		// here; Run reads the weight again on its first pass anyway.
		if (animChar && animChar.animEngine == null)
		{
			animChar.ResetAnimationEngine ();
			initialValue = animChar.animator.GetLayerWeight((int)layer);
		}

		initialTime = Time.realtimeSinceStartup;
		firstTime = true;
	}

    /**
     * Lerp the character layer weight
     **/
    override public float Run()
    {
        // Only a waiting action sets isRunning here; a non-waiting one leaves it as it is.
        if (!isRunning && waitUnitilFinish)
        {
            isRunning = true;
        }

        if (animChar)
        {
            Animator animator = animChar.animator;

            if (animator)
            {
                if (firstTime)
                {
                    initialValue = animator.GetLayerWeight((int)layer);
                    firstTime = false;
                }

                // Example: with time 0.5, a starting weight of 0 and a target of 1, after 0.25 s
                // Lerp(0, 1, 0.5) gives 0.5. Mathf.Lerp clamps its factor, so from 0.5 s on the
                // weight stays at 1.
                currentTime = Time.realtimeSinceStartup - initialTime;
                // A list that does not wait runs this once, so the weight is set to its target at once.
                float newValue = Mathf.Lerp(initialValue, value, waitUnitilFinish ? (currentTime / time) : 1f);
                animator.SetLayerWeight((int)layer, newValue);

                // Once the elapsed time reaches time, a waiting action stops running; until then
                // Run is called again after the 0.1 s it returns.
                if (currentTime >= time && waitUnitilFinish)
                {
                    isRunning = false;
                }
            }
        }
               
        return 0.1f;
        
    }
}
