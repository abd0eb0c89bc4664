/*
 * On activation, runs the hotspot's action list, or returns at once to inactive when it has none;
 * there is no per-frame interaction.
 */
using UnityEngine;

public class PuzzleHotspotTouch : PuzzleHotspot
{
    //==========================

    public override void Init ()
    {
        base.Init ();
        SetButtonIcon (6);
    }

    public override void SpecificInteraction ()
    {
    }


	public override void Activate (float _distance)
	{
		base.Activate (_distance);

		if (CurrentState == (int)State.Active)
		{
			if (actionList != null)
			{
			    RunActionList ();
			}
			else
			{
				CurrentState = (int)State.Inactive;
			}
		}
	}
}
