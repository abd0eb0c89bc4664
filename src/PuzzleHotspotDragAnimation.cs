/*
 * Turns mouse or trigger dragging into scrubbing of an animation clip, as for a dial or lever.
 * While the input is held, the drag becomes an angle (rotation around upVector or travel along
 * sideVector). Turns are counted across 0/360, and the angle is mapped onto animationState.time
 * with speed 0. On release the clip plays forward or backward toward the nearest notch or the
 * start, and on arrival the matching NotchEvent action list runs. A linked hotspot of the same
 * type mirrors the angle through SetAngle, while Resolve and CheckEnd drive the same snapping from
 * outside.
 */
using SOLMEREN;
using System;
using UnityEngine;
using AC;
using System.Collections.Generic;

/// <summary>
/// Action list run when the control comes to rest at NotchNumber. -1 marks a fallback used when no
/// entry matches the notch.
/// </summary>
[System.Serializable]
public class NotchEvent
{
	public ActionListAsset actionList;
	public List<ActionParameter> localParameters = new List<ActionParameter>();
	public int NotchNumber = -1;
}

public class PuzzleHotspotDragAnimation : PuzzleHotspot 
{
	public enum StateDragAnimation
	{
		Sticking = 3,
		Sticked,
	};

	public GameObject linkedHotspot;
	public AnimationClip clip;
	public Animation animationComp;
	public int layerInt;
	public Vector3 upVector;
	public bool clockwise;
	/// <summary>
	/// Degrees of drag that span the whole clip; 720 makes one playthrough take two turns.
	/// </summary>
	public int maxAngle = 360;
	public List<NotchEvent> notchesEvent = new List<NotchEvent>();
	/// <summary>
	/// 0 disables snapping; otherwise the clip is split into this many equal notches.
	/// </summary>
	public int nbNotches;
	public bool backInPlace;
	public int startNotch;
	/// <summary>
	/// Full turns after which the default action list runs; 0 disables this.
	/// </summary>
	public float roundNumber;
	public List<Transform> mixingBones = new List<Transform>();
	public bool constraintRotation;
	public bool sideRotation;
	public Vector3 sideVector;	
		
	private PuzzleHotspotDragAnimation linkedDragHotspot;
	private bool hasALinkedHotpot;
	private Vector3 lastClick;
	private float Distance;
	/// <summary>
	/// Seconds of clip per notch.
	/// </summary>
	private float notchTime;
	private AnimationState animationState;
	/// <summary>
	/// Clip time the control rests at and that each drag starts from.
	/// </summary>
	private float lastTime;
	/// <summary>
	/// Clip time at release, which the arrival test uses to detect that the target was passed.
	/// </summary>
	private float startingTime;
	private float previousAngle = 0;
	private Vector3 startPos = Vector3.zero;
	/// <summary>
	/// currentRoundNumber counts turns over the whole clip and lastCurrentRoundNumber is its value
	/// at rest. currentMoveRoundNumber counts only the 0/360 crossings of the current drag.
	/// </summary>
	private int currentRoundNumber = 0;
	private int lastCurrentRoundNumber = 0;
	private int currentMoveRoundNumber = 0;
	private bool IsHeldDown = false;

	#region attributs

	bool addedTransform = false;

	#endregion

	#region publicmethods

	public override void Init()
	{
		base.Init();
		lastClick = Vector2.zero;

		// Define animation
		animationState = animationComp[clip.name];
		if(nbNotches != 0)
		{
			// This simplifies to length / nbNotches: a 2-second clip with 8 notches gives 0.25 s
			// per notch.
			notchTime = (float)maxAngle / (float)nbNotches * animationState.length / maxAngle;
		}

		if(startNotch != 0)
		{
			// For example, startNotch 3 with that notch time starts the clip at 0.75 s.
			lastTime = startNotch * notchTime;
		}

		PrepareAnimation(true);

		if(linkedHotspot != null)
		{
			// The partner is looked up among the linked object's children, and Update retries if
			// it is not there yet.
			linkedDragHotspot = linkedHotspot.GetComponentInChildren<PuzzleHotspotDragAnimation>();
			if(linkedDragHotspot)
			{
				hasALinkedHotpot = true;
			}			
		}

		SetButtonIcon(7);

		// Notch events alone are enough to offer a use interaction.
		provideUseInteraction = (actionList!=null || notchesEvent.Count > 0);
	}

	/// <summary>
	/// A held drag may have released the screen clamp, so the clamp is restored before the pose is
	/// frozen at lastTime.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		
		//forcing the clamp since we will reload the inputs
		if( IsHeldDown )
		{
			playerInput.SetClampScreen(true);
		}

		DeactivateAnim();
	}

	/// <summary>
	/// animationState is set only by Init, so this re-samples the rest pose only for an already
	/// initialised hotspot.
	/// </summary>
	public void OnEnable()
	{
		if(animationState != null)
		{
			PrepareAnimation(true);
		}
	}

	protected override void Update()
	{
		base.Update();
		// When the partner was not found in Init, it is searched for every frame and initialised
		// once found.
		if(!hasALinkedHotpot && linkedHotspot != null)
		{
			linkedDragHotspot = linkedHotspot.GetComponentInChildren<PuzzleHotspotDragAnimation>();
			if(linkedDragHotspot)
			{
				hasALinkedHotpot = true;
				linkedDragHotspot.Init();
			}
		}
	}

	// launch true : contraire
	private void PrepareAnimation(bool bInit)
	{
		// Mixing transforms are added once, guarded by addedTransform. With bInit, the pose at
		// lastTime is sampled at full weight, then the state is disabled and its mixing transforms
		// removed. Otherwise the state stays enabled at weight 1 and speed 0, so code sets its
		// time directly. The object named Pivot_centre adds each bone without its children.
		animationState.layer = layerInt;
		if(!addedTransform)
		{
			addedTransform = true;
			for (int i = 0; i < mixingBones.Count; i++)
			{
				if(this.name == "Pivot_centre")
				{
					animationState.AddMixingTransform(mixingBones[i], false);
				}
				else
				{
					animationState.AddMixingTransform(mixingBones[i]);
				}					
			}
		}

		if (bInit)
		{
			animationState.enabled = true;
			animationState.weight = 1;
			animationState.time = lastTime;
			
			animationComp.Sample();
			
			animationState.weight = 0;
			animationState.enabled = false;
		
			if(addedTransform)
			{
				addedTransform =false;
				for (int i = 0; i < mixingBones.Count; i++)
				{
					animationState.RemoveMixingTransform(mixingBones[i]);
				}
			}
		}
		else
		{
			animationState.enabled = true;
			animationState.weight = 1;
			animationState.speed = 0;
		}
	}
    /// <summary>
    /// Freezes the pose at lastTime, turns the state off and removes the mixing transforms, so the
    /// next PrepareAnimation adds them again.
    /// </summary>
    private void DeactivateAnim()
    {
        if (animationState != null)
        {
            animationState.time = lastTime;
            animationComp.Sample();
            animationState.speed = 0;
            animationState.weight = 0;
            animationState.enabled = false;

            if (addedTransform)
            {
                addedTransform = false;
                for (int i = 0; i < mixingBones.Count; i++)
                {
                    animationState.RemoveMixingTransform(mixingBones[i]);
                }
            }
        }
    }

	// return angle with reference of up, from and to
	public float DirectionalAngle(Vector3 from, Vector3 to, Vector3 up)
	{
		// project on plane
		Vector3 p1 = Vector3.Exclude (up, from);
		Vector3 p2 = Vector3.Exclude (up, to);

		// align up orthogonal to up vector to world up
		Quaternion local = Quaternion.FromToRotation (up, Vector3.up);
		// Rotating both projections so that up becomes world up lets the yaw between them serve as
		// the angle, returned in the 0 to 360 range.
		p1 = local * p1;
		p2 = local * p2;
		
		// get do the angle
		return Quaternion.FromToRotation (p1, p2).eulerAngles.y;
	}

	/// <summary>
	/// The [0,45) band tells a real 0/360 crossing apart from a large jump elsewhere.
	/// </summary>
	bool IsInBeginningRange(float value) 
	{
		if (value >= 0 && value < 45) {
			return true;
		}

		return false;
	}

	bool IsInEndRange(float value) 
	{
		if (value > 315 && value <= 360) {
			return true;
		}
		
		return false;
	}

	public override void SpecificInteraction()
	{
		// While Sticking, the clip plays at speed ±1 toward lastTime. It has arrived when its time
		// reaches lastTime or lies beyond startingTime on the far side.
		if (CurrentState == (int)StateDragAnimation.Sticking)
		{
			if (animationState.time == startingTime && animationState.speed != 0 && !animationState.enabled)
			{
				animationState.time = lastTime;
			}
			// sticking, maybe a notch to put it correctly
			float relativeSpeed = animationState.speed;			
			if ((relativeSpeed < 0 && (animationState.time <= lastTime || animationState.time > startingTime)) 
				|| (relativeSpeed > 0 && (animationState.time >= lastTime || animationState.time < startingTime)))
			{
				DeactivateAnim ();
				CurrentState = (int)State.Inactive;
				lastClick = Vector3.zero;
				// Negative clip time is wrapped by the length before rounding to a notch. Example:
				// with 0.25 s notches and 8 notches, a time of 1.99 s gives 7.96, which rounds to
				// 8 and is mapped to notch 0.
				float realTime = animationState.time < 0 ? animationState.length + animationState.time : animationState.time;
				int notchNumber = Mathf.RoundToInt(realTime / notchTime % nbNotches);
				if (notchNumber == nbNotches)
				{
					notchNumber = 0;
				}
				bool bNotch = false;
				int indexNotch = -1;
				// The first event for this notch runs; otherwise the last -1 event seen is used as
				// the fallback.
				for (int i = 0; i < notchesEvent.Count; i++)
				{
					if (notchesEvent[i].NotchNumber == -1)
					{
						indexNotch = i;
					}

					if (notchesEvent[i].NotchNumber == notchNumber)
					{
						RunActionList(notchesEvent[i].actionList, notchesEvent[i].localParameters);
						bNotch = true;
						break;
					}
				}
				if (!bNotch && indexNotch != -1)
				{
					RunActionList(notchesEvent[indexNotch].actionList, notchesEvent[indexNotch].localParameters);
				}
			}
			else if (nbNotches == 0 && !backInPlace && relativeSpeed == 0)
			{
				// Without notches or a return, a release leaves speed at 0, so neither arrival
				// test fires and the current time simply becomes the new rest point.
				lastTime = animationState.time;
				lastCurrentRoundNumber = currentRoundNumber;
				DeactivateAnim ();
				CurrentState = (int)State.Inactive;
				lastClick = Vector3.zero;
			}
		}
		else if( playerInput.mouseState == MouseState.SingleClick || ( InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) > 0.2f && lastClick == Vector3.zero ) )
		{
			// drag just started, set start position and launch animation
			lastClick = ClickPoint(playerInput.GetMousePosition());
			// At drag start, lastClick doubles as the not-started marker for trigger input, the
			// pivot position becomes the rotation centre, and the per-drag counters reset. Side
			// rotation unclamps the screen cursor.
			startPos = linkedMesh.transform.position;
			previousAngle = 0;
			currentMoveRoundNumber = 0;
			PrepareAnimation(false);

			if (sideRotation)
			{
				playerInput.SetClampScreen(false);
			}
		}
		// mouse still dragged
		else if ((playerInput.mouseState == MouseState.HeldDown || (InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) > 0.2f)) && CurrentState != (int)State.ActionListLaunched)
		{
			// This branch is skipped once an action list has launched, which freezes the control
			// until that list finishes.
			IsHeldDown = true;
			SetButtonIcon(9);
			
			// compute current angle
			float currentAngle = 0;
			
			if (sideRotation)
			{
				Vector3 clickPoint = ClickPoint( playerInput.GetMousePosition() );
				//using sideVector instead of hardcoded value.
				for (int i = 0; i < 3; i++)
				{
					// Side rotation uses the cursor's travel along the axes where sideVector is
					// non-zero, scaled by it; the last such axis wins.
					if (sideVector[i] != 0)
					{
						currentAngle = (clickPoint[i] - lastClick[i]) * sideVector[i];	
					}
				}
			}
			else
			{		
				Vector3 clickPoint = ClickPoint( playerInput.GetMousePosition() );
				Vector3 previousClickVector = lastClick - startPos;
				Vector3 currentClickVector = clickPoint - startPos;
				// The angle runs from the initial click direction to the current one, measured
				// around upVector from the pivot.
				currentAngle = DirectionalAngle(previousClickVector,currentClickVector,upVector);
			}

			if (!clockwise)
			{
				// Counter-clockwise mirrors the angle while keeping 0 as 0.
				if (currentAngle != 0)
				{
					currentAngle = 360 - currentAngle;
				}
			}

			//se passages par 0/360
			if( Mathf.Abs(previousAngle - currentAngle) > 300 )
			{
				// A jump of over 300 degrees that touches [0,45) is a wrap. Example: going from 10
				// to 350 means the drag went back past 0, so one round is subtracted and the total
				// angle becomes -10.
				if(IsInBeginningRange(previousAngle) || IsInBeginningRange(currentAngle))
				{
					int signToapply = (previousAngle < currentAngle) ? -1 : 1;
					currentMoveRoundNumber += signToapply;
				}
			}

			float animationAngle = ( 360 * currentMoveRoundNumber ) + currentAngle;

			// we launch the animation and check its relative speed at each frame
			// the next is to be perfect for the normal and reverse play
			// animationState.time is in second, not in angle value
			float newTime = 0;
			
			// maxAngle is like "12" times "360' effect
			// currentAngle is the relative angle to the center
			// lastTime is the time of the beginning

			// thus, we take (lastTime + part of the angle of animation for max clic) * length of the animation	
			
			int howManyRotationWithMaxAngle = maxAngle / 360;
			// Maps the drag onto clip time, starting from the rest point. Example: with a 2 s
			// clip, maxAngle 720, lastTime 0.5 and an angle of 90, the result is 0.75 s.
			newTime = lastTime + ((animationAngle) * animationState.length / maxAngle) ;
			// Turns are rebuilt each frame from the rest value rather than accumulated.
			currentRoundNumber = lastCurrentRoundNumber;
			
			bool needMinusRoundCount = true;
			// When maxAngle is not a whole number of turns, the clip holds just before its end
			// instead of wrapping. Constrained rotation likewise stops at 0.
			if((maxAngle % 360 != 0 ) && newTime >= animationState.length)
			{
				newTime = animationState.length - 0.001f;
				currentRoundNumber = 0;
				needMinusRoundCount = false;
			}
			else if( newTime < 0 && constraintRotation)
			{
				newTime = 0;
				currentRoundNumber = 0;
				needMinusRoundCount = false;
			}
			// Each clip length wrapped adds or removes maxAngle/360 turns. The count is capped at
			// roundNumber by holding the last frame.
			while(newTime > animationState.length)
			{
				newTime -= animationState.length;
				currentRoundNumber += howManyRotationWithMaxAngle;

				if (roundNumber > 0 && currentRoundNumber >= roundNumber)
				{
					currentRoundNumber = (int)roundNumber;
					newTime = animationState.length - 0.001f;
					needMinusRoundCount = false;
				}
			}

			while(newTime < 0)
			{
				newTime += animationState.length;
				currentRoundNumber -= howManyRotationWithMaxAngle;
			}

			// Recomputes turns from the position inside the clip. Example: with 2 turns per clip,
			// a count of 2 and a time of 1.5 of 2 s give 2 + 1 = 3.
			if(needMinusRoundCount && howManyRotationWithMaxAngle >0)
			{
				if(currentRoundNumber >= 0)
				{
					currentRoundNumber = (currentRoundNumber / howManyRotationWithMaxAngle)*(howManyRotationWithMaxAngle) + (int)(newTime*howManyRotationWithMaxAngle / animationState.length);
				}
				else if(currentRoundNumber <0)
				{
					currentRoundNumber = ((currentRoundNumber+1) / howManyRotationWithMaxAngle)*(howManyRotationWithMaxAngle) + (int)((1-(newTime/animationState.length))*howManyRotationWithMaxAngle);
				}
			}

			// The partner receives the raw 0 to 360 angle and tracks its own turns.
			if(hasALinkedHotpot)
			{
				linkedDragHotspot.SetAngle(currentAngle);
			}
			animationState.time = newTime;
			previousAngle = currentAngle;
			
			// Reaching roundNumber turns, or reaching maxAngle when neither rounds nor notches are
			// configured, freezes the pose and launches the default list.
			if (roundNumber > 0 && currentRoundNumber == roundNumber)
			{
				lastTime = animationState.time;
				lastCurrentRoundNumber = currentRoundNumber;
				DeactivateAnim(); // animation lock at last position as action continues
				RunActionList();
				currentRoundNumber = 0;
			}
			else if (roundNumber == 0 && notchesEvent.Count == 0 && maxAngle != 360 && animationAngle >= maxAngle)
			{
				lastTime = animationState.time;
				lastCurrentRoundNumber = currentRoundNumber;
				DeactivateAnim(); // animation lock at last position as action continues
				RunActionList();
			}
		}
		// let go
		// not animation or (0 not msg and IsHeldDown)
		else if(playerInput.mouseState == MouseState.LetGo || ((playerInput.mouseState == MouseState.Normal) && IsHeldDown) || ((InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) <= 0.2f) && IsHeldDown) )
		{	
			// The clamp is restored even when a list has launched; only otherwise does the control
			// start sticking.
			SetButtonIcon(7);
			playerInput.SetClampScreen(true);
			if (CurrentState != (int)State.ActionListLaunched)
			{

				IsHeldDown = false;
				animationState.speed = 0;
				previousAngle = 0;
				CurrentState = (int)StateDragAnimation.Sticking;
				lastClick = Vector3.zero;
				if (backInPlace)
				{
					lastTime = 0;
					lastCurrentRoundNumber = 0;
					// Since lastTime is now 0, the clip plays backward unless it is already at 0.
					animationState.speed = (lastTime < animationState.time) ? -1 : 1;
				}
				else if (nbNotches != 0)
				{
					// Snaps to the nearest notch. Example: with 0.25 s notches, a time of 0.6
					// gives notch 2 with 0.1 left over, so the target is 0.5. A time of 0.65
					// leaves 0.15, which is at least 0.125, so the target is 0.75.
					int quotient = (int)(animationState.time / notchTime) % nbNotches;
					float remainder = animationState.time % notchTime;
					float notchTimeLeft = (notchTime * quotient);
					if (remainder >= (notchTime / 2.0f))
					{
						notchTimeLeft += notchTime;
					}
					
					lastTime = (notchTimeLeft);
					lastCurrentRoundNumber = currentRoundNumber;
					animationState.speed = (lastTime < animationState.time) ? -1 : 1;
				}
				
				// The release time is stored so the arrival test can also catch a target that was
				// passed.
				startingTime = animationState.time;
				// A constrained control never rests at -1 turns.
				if (constraintRotation && currentRoundNumber == -1)
				{
					currentRoundNumber = 0;
				}

				if(hasALinkedHotpot)
				{
					linkedDragHotspot.SetAngle(0, true);
				}
			}
		}
	}

	private Vector3 ClickPoint(Vector2 mousePosition)
	{
		Vector3 mp = new Vector3(mousePosition.x, mousePosition.y, Distance);
		return Camera.main.ScreenToWorldPoint(mp);
	}
	
	/// <summary>
	/// Distance is updated on every call, even when the base leaves the state unchanged.
	/// </summary>
	public override void Activate(float _distance) 
	{
		base.Activate(_distance);
		Distance = _distance;
	}

	public override void ChangeLayer()
	{
		base.ChangeLayer();
		// Notch events alone make the hotspot clickable.
		if (this.gameObject.layer == LayerMask.NameToLayer("Default") && notchesEvent.Count > 0)
		{
			this.gameObject.layer = LayerMask.NameToLayer("Hotspot");
		}
	}

	/// <summary>
	/// Drives this control from its partner's angle. Here a wrap is any jump over 100 degrees, and
	/// wrap checks are skipped while the previous angle is 0 or 360. Constrained turns stop at -1.
	/// </summary>
	public void SetAngle(float linkedCurrentAngle, bool letGo = false)
	{
		if (!letGo)
		{
			PrepareAnimation(false);
			if (previousAngle != 0 && previousAngle != 360)
			{
				if(Mathf.Abs(previousAngle - linkedCurrentAngle) > 100)
				{
					if(IsInBeginningRange(previousAngle) || IsInBeginningRange(linkedCurrentAngle))
					{
						int signToapply = (previousAngle < linkedCurrentAngle) ? -1 : 1;
						currentRoundNumber += signToapply;
						if (currentRoundNumber < -1 && constraintRotation)
						{
							currentRoundNumber = -1;
						}
					}
				}
			}
			
			float animationAngle = ( 360 * currentRoundNumber ) + linkedCurrentAngle;
			float newTime = 0;
			
			if (maxAngle != 360 && animationAngle > maxAngle) 
			{
				newTime = animationState.length;
			}
			else 
			{
				// An angle beyond maxAngle puts the clip at its end. Otherwise the angle is taken
				// modulo maxAngle and the clip length. The C# % operator keeps the sign, so a
				// negative result is wrapped by the length, or clamped to 0 under constraint.
				newTime = (lastTime + ((animationAngle%maxAngle) * animationState.length / maxAngle)) % animationState.length;
			}
			if (newTime < 0)
			{
				if (!constraintRotation)
				{
					newTime = animationState.length + newTime;
				}
				else
				{
					newTime = 0;
				}
			}
			
			previousAngle = linkedCurrentAngle;
			
			animationState.time = newTime;
		}
		
		// letGo snaps exactly as a release does and enters Sticking, so this hotspot's own Update
		// completes the movement.
		if (letGo)
		{
			animationState.speed = 0;
			previousAngle = 0;
			CurrentState = (int)StateDragAnimation.Sticking;
			
			if (backInPlace)
			{
				lastTime = 0;
				lastCurrentRoundNumber = 0;
				animationState.speed = (lastTime < animationState.time) ? -1 : 1;
			}
			else if (nbNotches != 0)
			{
				int quotient = (int)(animationState.time / notchTime) % nbNotches;
				float remainder = animationState.time % notchTime;

				float notchTimeLeft = (notchTime * quotient);
				if (remainder >= (notchTime / 2.0f))
				{
					notchTimeLeft += notchTime;
				}
				lastTime = (notchTimeLeft);
				lastCurrentRoundNumber = currentRoundNumber;
				animationState.speed = (lastTime < animationState.time) ? -1 : 1;
			}
			
			startingTime = animationState.time;
		}
	}

	#endregion
	
	#region overridesmethods

	/// <summary>
	/// -1 marks an unused target, and a notch target wins when notches exist. Either way the clip
	/// plays from its current time toward the target under ActionListLaunched. Example: endAngle 90
	/// with maxAngle 360 and a 2 s clip targets 0.5 s.
	/// </summary>
	public override void Resolve(float endAngle, float endNotch)  
	{
		if (endNotch != -1 && nbNotches != 0)
		{
			PrepareAnimation(false);
			
			CurrentState = (int)State.ActionListLaunched;
			
			lastTime = (endNotch * notchTime);
			lastCurrentRoundNumber = currentRoundNumber;
			animationState.speed = (lastTime < animationState.time) ? -1 : 1;
			
			startingTime = animationState.time;
		}
		else if (endAngle != -1)
		{
			PrepareAnimation(false);			
			CurrentState = (int)State.ActionListLaunched; 
			
			startingTime = animationState.time;				
			lastTime = ((endAngle%maxAngle) * animationState.length / maxAngle);
			lastCurrentRoundNumber = currentRoundNumber;
			animationState.speed = (lastTime < animationState.time) ? -1 : 1;
		}
	}

	/// <summary>
	/// Uses the same arrival test as Sticking; on arrival the pose is frozen at the target. Returns
	/// false when neither target is given.
	/// </summary>
	public override bool CheckEnd(float endAngle, float endNotch)  
	{
		// not in the good zone
		if (endNotch != -1 && nbNotches != 0)
		{
			float relativeSpeed = animationState.speed;			
			if ((relativeSpeed < 0 && (animationState.time <= lastTime || animationState.time > startingTime)) 
			    || (relativeSpeed > 0 && (animationState.time >= lastTime || animationState.time < startingTime)))
			{
				DeactivateAnim ();
				
				return true;
			}
		}
		else if (endAngle != -1)
		{
			float relativeSpeed = animationState.speed;			
			if ((relativeSpeed < 0 && (animationState.time <= lastTime || animationState.time > startingTime)) 
			    || (relativeSpeed > 0 && (animationState.time >= lastTime || animationState.time < startingTime)))
			{
				DeactivateAnim ();
				
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// References are cleared before the base teardown runs.
	/// </summary>
	protected override void OnDestroy()
	{
		clip = null;
		animationComp = null;
		base.OnDestroy();
	}
	#endregion
}
