/*
 * Moves a linked mesh over the launching transform's horizontal plane toward the click point,
 * stopping short of obstacles. The click offset is split along a horizontal axis toward
 * circleCenter and one at right angles to it. Each part is shortened by a raycast on the Hotspot
 * layer, then the result is capped at two radii and tested again along its own direction. The mesh
 * takes the result's x and z. Its screen position becomes the input's override mouse position,
 * which Update clears before the base class runs.
 */
using UnityEngine;

public class PuzzleHotspotDragFlower : PuzzleHotspotDrag
{
	public Transform circleCenter;
	public float radius;



	/// <summary>
	/// Screen position last written as the override; a pass is skipped when the reported mouse has
	/// not moved from it.
	/// </summary>
	private Vector2 previousMouseCursor;

	//=============================================


	protected override void Update ()
	{
		if (playerInput)
		{
			playerInput.overrideMousePosition = Vector2.zero;
		}

		base.Update ();
	}


	protected override void DoConstraintByCollision (Vector3 clickPoint)
	{
		if (previousMouseCursor == playerInput.GetMousePosition ())
			return;
		
		// The click is moved to the launcher's height, so only horizontal offsets count.
		Vector3 clickPos3dUser = new Vector3 (clickPoint.x, TransformFromLaunchingRay.position.y, clickPoint.z);
		Vector3 clickPos3dUserScreen = (clickPos3dUser - TransformFromLaunchingRay.position);
		// Offset length is capped at four radii; with radius 0.5 a click 3 units away becomes 2.
		clickPos3dUserScreen = clickPos3dUserScreen.normalized * Mathf.Min (clickPos3dUserScreen.magnitude, radius * 4);
		Debug.DrawRay (TransformFromLaunchingRay.position, clickPos3dUserScreen, Color.red);
		
		Vector3 directionRight = (circleCenter.position - TransformFromLaunchingRay.position);
		directionRight.y = 0; // ensures right is exactly horizontal
		directionRight.Normalize ();
		// Crossing a horizontal direction with world up gives a second horizontal axis at right
		// angles to it.
		Vector3 directionUp = Vector3.Cross (directionRight, Vector3.up);
		
		// from mouse clickPos3dUserScreen in users's world, let's find the coordinates in the circle frame of reference
		// that is located around mesh and orthogonal to circleCenter
		float X = Vector3.Dot (directionRight, clickPos3dUserScreen);
		float Y = Vector3.Dot (directionUp, clickPos3dUserScreen);
		
		Debug.DrawRay (TransformFromLaunchingRay.position, Vector3.forward * radius, Color.cyan);
		Debug.DrawRay (TransformFromLaunchingRay.position, directionRight * (Mathf.Abs (X) + radius) * Mathf.Sign (X), Color.green);
		Debug.DrawRay (TransformFromLaunchingRay.position, directionUp * (Mathf.Abs (Y) + radius) * Mathf.Sign (Y), Color.green);

		// 1. testing X
		RaycastHit hit;
		int layerMask = 1 << LayerMask.NameToLayer ("Hotspot");
		if (Physics.Raycast (TransformFromLaunchingRay.position,
		                     directionRight * Mathf.Sign (X),
		                     out hit,
		                     Mathf.Abs (X) + radius, layerMask))
		{
			// The axis is cut so the mesh stops one radius short of the hit; X -3, radius 0.5 and
			// a hit at 1.5 give -1.
			X = (hit.distance - radius) * Mathf.Sign (X);
			Debug.DrawRay (hit.point, Vector3.up, Color.white);
		}

		// 2. testing Y
		if (Physics.Raycast (TransformFromLaunchingRay.position,
		                     directionUp * Mathf.Sign (Y),
		                     out hit,
		                     Mathf.Abs (Y) + radius, layerMask))
		{
			Y = (hit.distance - radius) * Mathf.Sign (Y);
			Debug.DrawRay (hit.point, Vector3.up, Color.white);
		}


		// finally, the clickPos3dUserScreen reaching the mouse
		Vector3 clickPos3dScreen = TransformFromLaunchingRay.position + directionRight * X + directionUp * Y;

		Vector3 oneHalfRadiusVector = clickPos3dScreen - TransformFromLaunchingRay.position;
		float enlargedRadius = radius * 2;
		// With radius 0.5 the limit is 1, so an offset of 1.5 is shortened to length 1 in the same
		// direction.
		if (Vector3.SqrMagnitude (oneHalfRadiusVector) > enlargedRadius * enlargedRadius)
		{
			oneHalfRadiusVector = oneHalfRadiusVector.normalized * enlargedRadius;
		}

		// 3. test for walls
		if (Physics.Raycast (TransformFromLaunchingRay.position,
		                     oneHalfRadiusVector.normalized,
		                     out hit,
		                     oneHalfRadiusVector.magnitude + radius * 0.9f,
		                     layerMask))
		{
			// The final ray keeps a 0.9-radius margin: a hit at 1.2 with radius 0.5 leaves a
			// length of 0.75.
			oneHalfRadiusVector = oneHalfRadiusVector.normalized * (hit.distance - radius * 0.9f);
		}

		clickPos3dScreen = TransformFromLaunchingRay.position + oneHalfRadiusVector;

		Debug.DrawLine (TransformFromLaunchingRay.position,
		                clickPos3dScreen,
		                Color.magenta);

		// Height stays the mesh's own; only x and z follow the click.
		linkedMesh.position = new Vector3 (
			clickPos3dScreen.x,
			linkedMesh.position.y,
			clickPos3dScreen.z);

		if (playerInput)
		{
			playerInput.overrideMousePosition = (Vector2)Camera.main.WorldToScreenPoint (linkedMesh.position);
		}

		previousMouseCursor = playerInput.overrideMousePosition;
	}
}
