/*
 * Maps a drag along slideOrientationVector onto the time of an animation clip, with optional
 * notches to snap to. A click records a world start point and sets the clip to be driven by hand,
 * and while the button is held the dragged distance sets the clip time relative to lastTime. On
 * release the clip enters the Sticking state and plays toward a target time: the start when
 * backInPlace is set, otherwise the nearest notch. Arriving there stops the clip and runs the
 * action list of the matching notch event, or of the event numbered -1. Resolve and CheckEnd drive
 * the same movement from outside.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleHotspotSlideAnimation : PuzzleHotspot
{
	public AnimationClip clip;
	public Animation animationComp;
	public float animationSpeed = 1.0f;
	public int layerInt = 0;
	public Vector3 slideOrientationVector;
	public float maxDistance = 1.0f;
	public GameObject maxDistanceObject;
	public List<NotchEvent> notchesEvent = new List<NotchEvent>();
	public int nbNotches;
	public bool backInPlace;
	public int startNotch = 0;
	public List<Transform> mixingBones = new List<Transform>();
	/// <summary>
	/// World point of the first click; Vector3.zero marks that no drag has started, which lets the
	/// trigger begin one.
	/// </summary>
	private Vector3 firstClick;
	private float DistanceMousePosition;
	/// <summary>
	/// Clip time between neighbouring notches.
	/// </summary>
	private float notchTime;
	private AnimationState animationState;
	/// <summary>
	/// lastTime is the clip time a drag starts from and the target played toward on release;
	/// startingTime is the time at release; pastDistance is the distance already covered by earlier
	/// drags.
	/// </summary>
	private float lastTime, startingTime, Distance, pastDistance;
	private bool IsHeldDown;

	/// <summary>
	/// Tracks whether mixing transforms are currently on the animation state, so each add is
	/// matched by one removal.
	/// </summary>
	private bool addedTransform = false;
	
	public AC.ActionListAsset actionListTouch;
	public List<AC.ActionParameter> localParametersTouch = new List<AC.ActionParameter>();
	
	public enum StateSlideAnimation
	{
		/// <summary>
		/// Cast to int and stored in CurrentState together with the base State values.
		/// </summary>
		Sticking = 3,
		End = 4,
	}

	//=============================================

	public override void Init ()
	{
		if (animationSpeed == 0)
		{
			animationSpeed = 1;
		}

		base.Init ();
		firstClick = Vector2.zero;
		animationState = animationComp [clip.name];
		if (nbNotches != 0)
		{
			nbNotches--;
			// The clip length is split into nbNotches - 1 equal steps, since maxDistance cancels
			// out: 5 notches over 2 seconds give 0.5 s per notch.
			notchTime = maxDistance / nbNotches * animationState.length / maxDistance;
		}

		if (startNotch != 0)
		{
			// startNotch 2 with notchTime 0.5 puts the starting pose at 1 second.
			lastTime = startNotch * notchTime;
		}

		// Samples the starting pose at lastTime and leaves the clip disabled until a click.
		PrepareAnimation (true);
		SetButtonIcon (7);
		provideUseInteraction = (actionList != null || notchesEvent.Count > 0) ? true : false;
		if (maxDistanceObject != null && maxDistanceObject.transform.childCount > 0)
		{
			// maxDistance becomes the first child's offset from maxDistanceObject projected on the
			// slide vector; notchTime, set earlier, does not depend on it.
			maxDistance = Mathf.Abs (Vector3.Dot (slideOrientationVector, (maxDistanceObject.transform.GetChild (0).position - maxDistanceObject.transform.position)));
		}
	}

	
	public override void OnDisable ()
	{
		base.OnDisable ();
		// Disabling while held restores the screen clamp that a release would otherwise have
		// restored.
		if (IsHeldDown) playerInput.SetClampScreen (true);
	}
	
	
	//Is appelée quand on prépare l'animation (en mettant bInit à false le bone de l'animation n'est pas modifié) ainsi qu'à l'init (bInit est alors à true)
	private void PrepareAnimation (bool bInit)
	{
		animationState.layer = layerInt;
		if (!addedTransform)
		{
			addedTransform = true;
			for (int i = 0; i < mixingBones.Count; ++i)
			{
				animationState.AddMixingTransform (mixingBones [i]);
			}
		}
		
		// On init the pose is sampled at full weight, then the state is disabled and its mixing
		// transforms removed; otherwise the state is enabled at full weight with speed 0 so its
		// time is set by hand.
		if (bInit)
		{
			animationState.enabled = true;
			animationState.weight = 1.0f;
			animationState.time = lastTime;
			animationComp.Sample ();
			animationState.weight = 0.0f;
			animationState.enabled = false;
			if (addedTransform)
			{
				addedTransform = false;
				for (int i = 0; i < mixingBones.Count; ++i)
				{
					animationState.RemoveMixingTransform (mixingBones [i]);
				}
			}
		}
		else
		{
			animationState.enabled = true;
			animationState.weight = 1.0f;
			animationState.speed = 0.0f;
		}
	}
	
	
	private void DeactivateAnim ()
	{
		// Stop the animation
		animationState.time = lastTime;
		animationComp.Sample ();
		animationState.speed = 0.0f;
		animationState.weight = 0.0f;
		animationState.enabled = false;
		if (addedTransform)
		{
			addedTransform = false;
			for (int i = 0; i < mixingBones.Count; ++i)
			{
				animationState.RemoveMixingTransform (mixingBones [i]);
			}
		}
	}
	
	
	public override void SpecificInteraction ()
	{
		if (CurrentState == (int)StateSlideAnimation.Sticking)
		{
			// A playing state that has been disabled has run off its clip, so it is stopped in
			// place.
			if (animationState.speed != 0.0f && !animationState.enabled)
			{//arrive au point ou quand on lâche le clique de l'utilisateur
				DeactivateAnim ();
				CurrentState = (int)State.Inactive;
				return;
			}
			
			float speed = animationState.speed;
			
			//permet de finir les anim
			if ((lastTime == 0 && (animationState.time + speed * Time.deltaTime < 0)) || lastTime == animationState.length && (animationState.time + speed * Time.deltaTime > lastTime))
			{
				// Do not revert to 0
				animationState.time = lastTime;
			}
			
			// entre en collision avec le point d'arrivé ou de départ choisit
			if ((speed < 0 && (animationState.time <= lastTime || animationState.time > startingTime)) ||
			    (speed > 0 && (animationState.time >= lastTime || animationState.time < startingTime)))
			{
				DeactivateAnim ();
				CurrentState = (int)State.Inactive;
				firstClick = Vector3.zero;
				float tmpTime = animationState.time < 0 ? 0 : animationState.time;
				int cptEvent = -1;
				bool eventFound = false;
				
				if (nbNotches != 0)
				{
					// The nearest notch wins: 1.3 s with notchTime 0.5 rounds to notch 2, and
					// pastDistance becomes two notch lengths.
					int indexTab = Mathf.RoundToInt (tmpTime / notchTime);
					pastDistance = (maxDistance / nbNotches) * indexTab;
					for (int i = 0; i < notchesEvent.Count; i++)
					{
						// An event numbered -1 is kept as the fallback when no event matches the
						// notch.
						if (notchesEvent [i].NotchNumber == -1)
						{
							cptEvent = i;
						}
						if (notchesEvent [i].NotchNumber == indexTab)
						{
							RunActionList (notchesEvent [i].actionList, notchesEvent [i].localParameters);
							eventFound = true;
							break;
						}
					}
				}
				else
				{
					// Prevent being before 0
					animationState.time = lastTime;
				}
				
				if (!eventFound && cptEvent != -1)
				{
					RunActionList (notchesEvent [cptEvent].actionList, notchesEvent [cptEvent].localParameters);
				}
			}
			else if (nbNotches == 0 && !backInPlace && pastDistance == 0 && speed == 0)
			{
				pastDistance = maxDistance * (animationState.time / animationState.length);
				DeactivateAnim ();
				CurrentState = (int)State.Inactive;
				firstClick = Vector3.zero;
			}//ajoute la distance parcourue à la précédente
		}
		else if (playerInput.mouseState == AC.MouseState.SingleClick || (InputMatching.GetAxis (InputMatching.InputKey.AxisTriggerL) > 0.2f && firstClick == Vector3.zero))
		{
			// The world point is taken at the screen depth given to Activate.
			firstClick = ClickPoint (playerInput.GetMousePosition ());
			Distance = 0f;
			PrepareAnimation (false);
			playerInput.SetClampScreen (false);
		}
		else if (CurrentState != (int)StateSlideAnimation.Sticking && (playerInput.mouseState == AC.MouseState.HeldDown || (InputMatching.GetAxis (InputMatching.InputKey.AxisTriggerL) > 0.2f)))
		{
			IsHeldDown = true;
			SetButtonIcon (9);
			Vector3 clickPoint = ClickPoint (playerInput.GetMousePosition ());
			// Only axes whose component is exactly 1 or -1 count, and the last such axis sets
			// Distance.
			for (int i = 0; i < 3; i++)
			{
				if (slideOrientationVector [i] == 1)
				{
					Distance = clickPoint [i] - firstClick [i];
				}
				else if (slideOrientationVector [i] == -1)
				{
					Distance = -(clickPoint [i] - firstClick [i]);
				}
			}

			if (Distance >= 0)
			{
				float newTime = 0f;
				if (Distance >= maxDistance || (pastDistance + Distance >= maxDistance && !backInPlace))
					//le slide_anim time doit 
					// rester entre 0f et Animation.length sinon problèmes 
					//et bloquages lors d'un deuxième passage
					newTime = animationState.length;
				else
				{
					// The remainder is scaled to clip time: lastTime 0.5, Distance 0.5,
					// maxDistance 2 and a 2-second clip give 1.0.
					newTime = (lastTime + Distance % maxDistance * animationState.length / maxDistance) % animationState.length;
					if (newTime < 0)
						newTime = 0;
				}

				animationState.time = newTime;
				if (Distance >= maxDistance || ((!backInPlace) && (pastDistance + Distance >= maxDistance)))
				{
					// Passing the full distance makes the end of the clip, less 0.001, the new
					// start, and runs the action list if there is one.
					lastTime = animationState.length - 0.001f;
					if (actionList != null)
					{
						DeactivateAnim ();
						RunActionList ();
					}
				}
			}
			else if (Distance < 0 && ((Distance + pastDistance) > 0) && !backInPlace)
			{
				float newTime = 0f;
				newTime = (lastTime + Distance % maxDistance * animationState.length / maxDistance) % animationState.length;
				if (newTime < 0)
					newTime = 0;
				animationState.time = newTime;
			}
		}
		else if ((playerInput.mouseState == AC.MouseState.LetGo) || (playerInput.mouseState == AC.MouseState.Normal && IsHeldDown) || (InputMatching.GetAxis (InputMatching.InputKey.AxisTriggerL) <= 0.2f && IsHeldDown))
		{//play or rewind the begining or the end of the animation
			SetButtonIcon (7); 
			playerInput.SetClampScreen (true);
			
			if (CurrentState != (int)StateSlideAnimation.Sticking)
			{
				// A drag of at most a tenth of maxDistance counts as a touch when there are no
				// notches.
				if (Distance <= (0.1f * maxDistance) && nbNotches == 0 && actionListTouch != null)
				{
					actionListTouch.SendParameters (localParametersTouch, true);
					AC.AdvGame.RunActionListAsset (actionListTouch);
				}
				
				IsHeldDown = false;
				firstClick = Vector3.zero;
				animationState.speed = 0.0f;
				CurrentState = (int)StateSlideAnimation.Sticking;
				//si on lâche la clique avant d'avoir résolu le PH alors l'animation revient au point de départ
				if (backInPlace)
				{
					Distance = 0f;
					lastTime = 0f;
					// lastTime is already 0 here, so the clip plays backward whenever its time is
					// above 0.
					animationState.speed = (lastTime < animationState.time) ? -animationSpeed : animationSpeed;
				}
				else if (nbNotches != 0)
				{
					Distance = 0f;
					int notch = (int)(animationState.time / notchTime);
					float moduloTime = animationState.time % notchTime;
					float newLastTime = (notchTime * notch);
					// Rounds to the nearest notch: 1.3 s with notchTime 0.5 gives notch 2 and
					// remainder 0.3, at least 0.25, so the target is 1.5 s.
					if (moduloTime >= notchTime / 2)
					{
						newLastTime += notchTime;
					}
					lastTime = newLastTime;
					animationState.speed = (lastTime < animationState.time) ? -animationSpeed : animationSpeed;
				}
				else
				{
					// Without notches or backInPlace the clip stays where it was let go, with
					// speed 0.
					lastTime = animationState.time;
					pastDistance = 0f;
				}


				// Kept so the Sticking branch can tell when playback has passed back over its
				// starting point.
				startingTime = animationState.time;
			}
		}
	}
	
	
	Vector3 ClickPoint (Vector2 mousePosition)
	{
		Vector3 screenPoint = new Vector3 (mousePosition.x, mousePosition.y, DistanceMousePosition);
		return (Camera.main.ScreenToWorldPoint (screenPoint));
	}
	
	
	public override void Activate (float _distance)
	{
		base.Activate (_distance);
		DistanceMousePosition = _distance;
	}
	
	
	public override void ChangeLayer ()
	{
		base.ChangeLayer ();
		if (gameObject.layer == LayerMask.NameToLayer ("Default"))
		{
			// The object is only moved to the Hotspot layer when there are notch events or no
			// action list.
			if (notchesEvent.Count > 0 || actionList == null)
			{
				gameObject.layer = LayerMask.NameToLayer ("Hotspot");
			}
		}
	}
	
	
	public override void Resolve (float endDist, float endNotch)
	{
		if (endNotch != -1 && nbNotches != 0)
		{
			PrepareAnimation (false);
			Distance = 0f;
			// nbNotches holds the step count after Init: endNotch 2 with 4 steps and a 2-second
			// clip gives 1 second, clamped to the clip.
			lastTime = (endNotch / nbNotches) * animationState.length;
			
			if (lastTime < 0.0f)
				lastTime = 0.0f;
			else if (lastTime > animationState.length)
				lastTime = animationState.length;

			// The sign of the speed points playback from the current time toward lastTime.
			animationState.speed = (lastTime < animationState.time) ? -animationSpeed : animationSpeed;
			startingTime = animationState.time;
			CurrentState = (int)StateSlideAnimation.Sticking;
		}
		else if (endDist != -1)
		{
			PrepareAnimation (false);
			// endDist is a fraction of the clip length, 0.5 meaning the middle.
			lastTime = animationState.length * endDist;
			if (lastTime < 0.0f)
				lastTime = 0.0f;
			else if (lastTime > animationState.length)
				lastTime = animationState.length;
			animationState.speed = (lastTime < animationState.time) ? -animationSpeed : animationSpeed;
			startingTime = animationState.time;
			CurrentState = (int)StateSlideAnimation.Sticking;
		}
	}


	public override bool CheckEnd (float endDistance, float endNotch)
	{
		// -1 for either argument means that kind of target is not in use.
		if ((endNotch != -1 && nbNotches != 0) ||
			endDistance != -1)
		{
			// Ends when the time already equals lastTime or this frame's step would reach or pass
			// it.
			if (animationState.time == lastTime || (animationState.speed < 0 &&
				 (animationState.time + animationState.speed * Time.deltaTime) <= lastTime) ||
				(animationState.speed > 0 &&
				 (animationState.time + animationState.speed * Time.deltaTime) >= lastTime))
			{
				DeactivateAnim ();
				return true;
			}
		}

		return false;
	}


	protected override void OnDestroy ()
	{
		clip = null;
		animationComp = null;
		base.OnDestroy ();
	}
}
