/*
 * Lets the player drag a mesh and drop it onto one of several destination colliders. Activate
 * records the first pick position and enters Moving, then SpecificInteraction moves linkedMesh to
 * the cursor each frame, optionally steering around Hotspot-layer colliders. Trigger callbacks
 * switch between Moving and InZone and remember which destination was touched. On release the mesh
 * glides over TimeToStick seconds to that destination and runs its action list, glides back to its
 * first position when BackInPlace is set, or simply stops. Resolve performs the same glide without
 * a list, and CheckEnd reports completion once the destination index is cleared.
 */
using UnityEngine;
using AC;
using System.Collections;
using System.Collections.Generic;

// need two class : one for an ActionList-Destination, and another one for the actionListToLaunch
[System.Serializable]
public class PuzzleHotspotDragDestination
{	
	/// <summary>
	/// The collider whose trigger marks the drop zone. FinalDestination is where the mesh glides
	/// to; without it, the zone never enters InZone.
	/// </summary>
	public Collider FinalDestinationCollider;
	public Transform FinalDestination;

	/// <summary>
	/// ActionListToLaunch runs as soon as the mesh enters the zone. ActionListOnDestination runs
	/// after the glide, and the hotspot's own list is used instead when it is null.
	/// </summary>
	public ActionListAsset ActionListToLaunch;
	public ActionListAsset ActionListOnDestination;
	public List<ActionParameter> localParameters = new List<ActionParameter>();
	public List<ActionParameter> localParametersDestination = new List<ActionParameter>();
}

public class PuzzleHotspotDrag : PuzzleHotspot 
{
	/// <summary>
	/// Numbered from 3 to follow the base State values. Moving equals State.Count, so the base
	/// setter reports it to the puzzle state.
	/// </summary>
	public enum StateDrag
	{
		Moving = 3,
		InZone,
		Sticking,
		Replacing,
	};

	public float TimeToStick = 2.0f;
	public float DragHeight = 0;
	public List<PuzzleHotspotDragDestination> DragDestination = new List<PuzzleHotspotDragDestination>();
	public bool ConstraintByCollision = false;
	/// <summary>
	/// Number of lateral ray offsets tried on each side of the cursor.
	/// </summary>
	protected int constraintByCollisionIteration = 5;
	public Transform TransformFromLaunchingRay;
	public bool BackInPlace = false;

	/// <summary>
	/// Screen depth used to turn the cursor into a world point, set by Activate.
	/// </summary>
	private float distance = 0.0f;
	/// <summary>
	/// Position before the very first pick; BackInPlace always returns here.
	/// </summary>
	private Vector3 firstPosition = new Vector3();
	private bool AlreadyPicked = false;
	/// <summary>
	/// -1 means no destination is touched, and CheckEnd treats -1 as finished.
	/// </summary>
	private int dragDestinationIndex = -1;
	private bool DoStopCoroutine = false;
	private bool IsHeldDown = false;
	private GameObject currentTrigger = null;

	#region publicmethods

	public override void Init() 
	{
		base.Init();

		SetButtonIcon(7);
	}

	/// <summary>
	/// Ignored while gliding, while an action list runs and on single-click frames, so only hold
	/// and release drive the drag.
	/// </summary>
	public override void SpecificInteraction() 
	{		
		// drag
		// end at two states : either inactive if we drop it somewhere
		// or sticking to the final destination
		if ((CurrentState != (int)StateDrag.Sticking) && (CurrentState != (int)State.ActionListLaunched) && (CurrentState != (int)StateDrag.Replacing) && (playerInput.mouseState != MouseState.SingleClick)) // to prevent any mouse change and ended action and theorically problème si joueur a plusieurs clics
		{
			// Held by mouse or by the left trigger past 0.2: the mesh follows the cursor and the
			// icon changes to 9 while held.
			if( (playerInput.mouseState == MouseState.HeldDown) || (InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) > 0.2f))
			{
				IsHeldDown = true;
				SetButtonIcon(9);
				Vector3 clickPoint = ClickPoint(playerInput.GetMousePosition());

				if (ConstraintByCollision)
				{
					DoConstraintByCollision(clickPoint);
				}
				else
				{
					linkedMesh.position = clickPoint;
				}
			}
			else if(playerInput.mouseState == MouseState.LetGo || ((playerInput.mouseState == MouseState.Normal) && IsHeldDown) || ((InputMatching.GetAxis(InputMatching.InputKey.AxisTriggerL) <= 0.2f) && IsHeldDown)) // letgo
			{
				IsHeldDown = false;
				SetButtonIcon(7);
			  	// A release inside a zone glides to its destination. Otherwise BackInPlace glides
			  	// home, and without it the drag just ends where it is.
			  	if (CurrentState == (int)StateDrag.InZone)
			  	{
					CurrentState = (int)StateDrag.Sticking;
					StartCoroutine(MoveToDestination(linkedMesh.position, true));
			  	}
				else if (BackInPlace)
				{
					CurrentState = (int)StateDrag.Replacing;
					StartCoroutine(MoveToDestination(linkedMesh.position, false));
				}
			  	else
					CurrentState = (int)State.Inactive;
		  	}
		}
	}

	#endregion

	#region privatemethods

	/// <summary>
	/// Casts from TransformFromLaunchingRay toward points offset sideways from the cursor: first to
	/// one side, then to the other. With 5 iterations and a ray length of 10, offsets are 0, 2, 4,
	/// 6 and 8 on the first side, then 0, -2, -4, -6 and -8. The first ray that hits no
	/// Hotspot-layer collider within that length places the mesh at its end, keeping the mesh's own
	/// height. If every ray hits, the mesh stays put.
	/// </summary>
	protected virtual void DoConstraintByCollision(Vector3 clickPoint)
	{
		//ConstraintByCollisionIteration is necessary when : you move the mouse to the wall and come back
		// Without it, a ray is launched laterally but just bit lower

		Vector3 y = new Vector3 (clickPoint.x, TransformFromLaunchingRay.position.y, clickPoint.z);
		Vector3 direction = y - TransformFromLaunchingRay.position;
		Vector3 directionLateral = Vector3.Cross(direction, Vector3.up);
		directionLateral.Normalize();
		float distanceRay = direction.magnitude;
		for (int i = 0; i < constraintByCollisionIteration * 2; i++)
		{		
			Vector3 newClickPoint = y + (i / constraintByCollisionIteration == 0 ? 1 : -1) * (i % constraintByCollisionIteration) * directionLateral * (distanceRay / constraintByCollisionIteration);
			Vector3 dir = newClickPoint - TransformFromLaunchingRay.position;
			dir.Normalize();
			int layerMask = (1 << LayerMask.NameToLayer("Hotspot"));
			if (!Physics.Raycast(TransformFromLaunchingRay.position, dir, distanceRay, layerMask))
			{
				Vector3 toPlace = TransformFromLaunchingRay.position + dir * distanceRay;
				linkedMesh.position = new Vector3(toPlace.x, linkedMesh.position.y, toPlace.z);
				return;
			}
		}
	}

	/// <summary>
	/// Lerps from startPos to the target over TimeToStick seconds; Vector3.Lerp clamps the last
	/// overshooting step onto the target. The target is read every frame, so a moving destination
	/// is followed. Setting DoStopCoroutine ends the glide early with no list and no state change.
	/// </summary>
	IEnumerator MoveToDestination(Vector3 startPos, bool bFinalDestination, bool brunActionList = true) // or intermediate
	{
		float i = 0.0f;
		float _time = 0.0f;
		while (i < 1.0f)
		{
			_time += Time.deltaTime;
			i = _time/TimeToStick;
			linkedMesh.position = Vector3.Lerp(startPos, bFinalDestination ? DragDestination[dragDestinationIndex].FinalDestination.position : firstPosition, i);

			if (DoStopCoroutine)
			{
				DoStopCoroutine = false;
				yield break;
			}
			yield return null;
		}
		yield return null;

		// A final glide runs the destination's list (or the default one) unless called from
		// Resolve, then clears the index that CheckEnd waits for. A return glide ends the
		// interaction.
		if (bFinalDestination)
		{
			if (brunActionList)
			{
				if (DragDestination[dragDestinationIndex].ActionListOnDestination != null)
				{
					RunActionList(DragDestination[dragDestinationIndex].ActionListOnDestination, DragDestination[dragDestinationIndex].localParametersDestination);
				}
				else
				{
					RunActionList();
				}	
			}
			dragDestinationIndex = -1;
		}
		else
		{
			CurrentState = (int)State.Inactive;
		}
	}

	/// <summary>
	/// Converts the cursor into a world point at the Activate depth, subtracting DragHeight while
	/// nothing has been picked yet.
	/// </summary>
	private Vector3 ClickPoint(Vector2 mousePosition)
	{
		Vector3 mp = new Vector3(mousePosition.x, mousePosition.y, distance - (AlreadyPicked ? 0.0f : DragHeight));
		return Camera.main.ScreenToWorldPoint(mp);
	}

	void OnTriggerEnter(Collider other) 
	{
		// With the collision constraint, the parent's collider is matched instead, and repeated
		// entries from the same parent are ignored.
		if (other.transform.parent != null && ConstraintByCollision)
		{
			if (other.transform.parent.gameObject == currentTrigger)
			{
				return;
			}
			else
			{
				currentTrigger = other.transform.parent.gameObject;
				other = other.transform.parent.gameObject.GetComponent<Collider>();
			}
		}

		for (int i = 0; i < DragDestination.Count; i++)
		{
			// Only an active drag counts. The first matching destination wins, and its index is
			// remembered even without a FinalDestination.
			if (other == DragDestination[i].FinalDestinationCollider && CurrentState != (int)State.Inactive)
			{
				if (DragDestination[i].FinalDestination)
				{
					CurrentState = (int)StateDrag.InZone;
				}
				dragDestinationIndex = i;

				// even not in final position
				if (DragDestination[i].ActionListToLaunch != null && DragDestination[i].localParameters != null)
				{
					DragDestination[i].ActionListToLaunch.SendParameters(DragDestination[i].localParameters, true);
					AdvGame.RunActionListAsset(DragDestination[i].ActionListToLaunch);
				}
				break;
			}
		}
	}

	void OnTriggerExit(Collider other) 
	{
		// Leaving the remembered zone drops back to Moving but keeps the index.
		if (dragDestinationIndex != -1)
		{
			if (other == DragDestination[dragDestinationIndex].FinalDestinationCollider)
			{
				if (CurrentState != (int)State.Inactive)
				{
					CurrentState = (int)StateDrag.Moving;
				}
			}
		}
	}

	#endregion

	#region overridesmethods

	/// <summary>
	/// firstPosition is captured only on the first pick, so later drags return to the original
	/// spot.
	/// </summary>
	public override void Activate(float _distance) 
	{
		if ( CurrentState == (int)State.Inactive )
		{
			if ( !AlreadyPicked )
			{
				AlreadyPicked = true;
				firstPosition = linkedMesh.position;
			}

			distance = _distance;
			CurrentState = (int)StateDrag.Moving;
		}
	}

	/// <summary>
	/// Picks the last destination that has a FinalDestination, glides there without any list, and
	/// marks the state ActionListLaunched.
	/// </summary>
	public override void Resolve(float endValue, float endNotch)  
	{
		for (int i = 0; i < DragDestination.Count; i++)
		{
			if (DragDestination[i].FinalDestination)
			{
				dragDestinationIndex = i;
			}
		}
		
		StartCoroutine(MoveToDestination(linkedMesh.position, true, false));
		CurrentState = (int)State.ActionListLaunched;
	}

	/// <summary>
	/// Returns true once the final glide has finished and reset the index, and also before any zone
	/// was touched.
	/// </summary>
	public override bool CheckEnd(float endValue, float endNotch)  
	{
		// must check the distance between the two object
		if (dragDestinationIndex == -1)
			return true;
		return false;
	}

	#endregion
}
