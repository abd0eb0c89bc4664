/*
 * Runs its action list once, after the camera has faced the hotspot within an angle tolerance for
 * observationLength seconds without a break.
 */
using UnityEngine;

public class PuzzleHotspotView : PuzzleHotspot
{
	public float angleTolerance;
	public float observationLength;

	private float cumulatedTime = 0f;

	private bool bActivated = false;
	
	//=============================================

	public override void SpecificInteraction ()
	{
	}

	public void Start ()
	{
		Activate (0f);
	}
	
	public void Update ()
	{
		base.Update ();
		
		if (bActivated || CurrentState == (int)State.Inactive || AC.ActionListManager.instance.IsGameplayBlocked ())
			return;
		
		AC.MainCamera mainCam = AC.KickStarter.mainCamera;
		if (mainCam != null)
		{
			float dot = Vector3.Dot (transform.forward, mainCam.attachedCamera.transform.forward);
			float acos = 1f - Mathf.Cos (angleTolerance * Mathf.Deg2Rad / 2);
			// dot <= -cos(tolerance / 2) requires the two forward vectors to be nearly opposed; a
			// 60-degree tolerance needs dot at or below about -0.87.
			if (dot >= -1 && dot <= acos - 1)
			{
				cumulatedTime += Time.deltaTime;
				if (cumulatedTime >= observationLength)
				{
					bActivated = true;
					RunActionList ();
				}
			}
			else
			{
				// Looking away resets the count, so the whole observation time must pass in one
				// stretch.
				cumulatedTime = 0f;
			}
		}
	}
}
