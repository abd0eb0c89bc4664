/*
 * Tests whether a box collider overlaps the cone that runs from a view point through the rim of a
 * circular reticle. A constructor captures the reticle's centre, radius and facing, plus the cone
 * apex, either from a sprite object or from a screen position and a pixel radius. Check then works
 * in the box's rotated local frame: it gathers candidate points on the box from FeaturePointsFrom
 * and looks for a tangent plane of the cone, or the plane at the apex, that leaves the whole box
 * on one side. The static debugDisplay flag must be set before construction for the debug sprites
 * to be found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class ConeIntersector
{
	public static bool debugDisplay = false;

	private GameObject debugPointer;
	private GameObject debugFeature;
	private float reticleRadius;
	private Vector3 reticlePosition;
	private Vector3 reticleNormal;
	private Quaternion reticleRotation;
	private Vector3 viewPoint;
	private Vector3[] debugFeaturePoints = new Vector3[2];
	private Vector3 reticleScale = Vector3.one;
	public float overlapEstimate;

	public ConeIntersector(GameObject reticleObject, Vector3? coneOrigin = null)
	{
		viewPoint = !coneOrigin.HasValue ? Camera.main.transform.position : coneOrigin.Value;
		SpriteRenderer component = reticleObject.GetComponent<SpriteRenderer>();
		reticlePosition = reticleObject.transform.position;
		// The radius is the sprite pivot's x in pixels divided by 100, so a pivot x of 64 gives
		// 0.64.
		reticleRadius = (float)component.sprite.pivot.x / 100f;
		reticleNormal = reticleObject.transform.forward;
		reticleRotation = reticleObject.transform.rotation;
		reticleScale = reticleObject.transform.localScale;
		InitDebug();
	}

	public ConeIntersector(Vector3 spritePos, float spriteRadius)
	{
		viewPoint = Camera.main.transform.position;
		Ray ray = Camera.main.ScreenPointToRay(spritePos);
		Plane plane = new Plane(Camera.main.transform.forward, Camera.main.transform.position);
		// Plane(normal, point) stores d = -dot(normal, point), so lowering d by one moves the
		// plane one unit ahead of the camera, where the reticle is placed.
		plane.distance--;
		float distance;
		plane.Raycast(ray, out distance);
		reticlePosition = ray.GetPoint(distance);
		// tan(half the vertical field of view) is the half-height of the view one unit away, and
		// dividing it by half the screen height gives world units per pixel there. With 60
		// degrees, a 1080 pixel screen and spriteRadius 50, tanHalfFov is about 0.577, reticleDiameter about 0.107
		// and reticleRadius about 0.053.
		float tanHalfFov = Mathf.Tan(Camera.main.fieldOfView * 0.5f * 3.14159274f / 180f);
		float reticleDiameter = tanHalfFov / ((float)Screen.height * 0.5f) * spriteRadius * 2f;
		reticleRadius = reticleDiameter * 0.5f;
		reticleNormal = plane.normal;
		reticleRotation = Camera.main.transform.rotation;
		GameObject gameObject = (!debugDisplay) ? null : GameObject.Find("Reticle");
		if (gameObject != null)
		{
			SpriteRenderer component = gameObject.GetComponent<SpriteRenderer>();
			Vector3 a = Vector3.Scale(component.sprite.bounds.size, gameObject.transform.localScale);
			Vector3 vector = Vector3.Scale(gameObject.transform.localScale, new Vector3(reticleDiameter / a.x, reticleDiameter / a.y, 1f));
			gameObject.transform.localScale = vector;
			gameObject.transform.rotation = Camera.main.transform.rotation;
			gameObject.transform.position = this.reticlePosition;
			reticleScale = gameObject.transform.localScale;
		}
		InitDebug();
	}

	private void InitDebug()
	{
		if (!debugDisplay)
		{
			return;
		}
		debugPointer = GameObject.Find("Pointer");
		debugFeature = GameObject.Find("Feature");
	}

	public bool Check(GameObject box)
	{
		if (!box)
		{
			return false;
		}
		BoxCollider component = box.GetComponent<BoxCollider>();
		if (!component)
		{
			return false;
		}
		// InverseTransformDirection undoes only the box's rotation. Positions are therefore made
		// relative to the box centre first, and the collider size is scaled by localScale instead,
		// which leaves an axis-aligned box centred at the origin.
		Vector3 reticleCentre = box.transform.InverseTransformDirection(reticlePosition - box.transform.position);
		Vector3 localReticleNormal = box.transform.InverseTransformDirection(reticleNormal);
		Vector3 origin = box.transform.InverseTransformDirection(viewPoint - box.transform.position);
		Vector3 direction = box.transform.InverseTransformDirection(reticlePosition - viewPoint);
		Ray ray = new Ray(origin, direction);
		Vector3 b = Vector3.Scale(box.transform.localScale, component.size);
		Bounds aabb = new Bounds(Vector3.zero, b);
		bool separated = false;
		foreach (Vector3 item in FeaturePointsFrom(aabb, ray))
		{
			Vector3 toFeature = item - ray.origin;
			Vector3 axialPlaneNormal = Vector3.Cross(ray.direction, toFeature);
			Vector3 rimPoint = reticleCentre + Vector3.Cross(axialPlaneNormal, localReticleNormal).normalized * reticleRadius;
			// axialPlaneNormal is the normal of the plane that holds the cone axis and the feature point,
			// and rimPoint is the rim point of the reticle in that plane. This line gives the
			// normal of the cone's tangent plane through the apex and that rim point.
			Vector3 tangentNormal = Vector3.Cross(axialPlaneNormal, rimPoint - ray.origin).normalized;
			Plane plane = new Plane(tangentNormal, rimPoint);
			Vector3 a = Vector3.Scale(aabb.extents, tangentNormal);
			// This is the projected half-extent of the box on the plane normal. If the box
			// centre's signed distance is larger than it, every corner lies on the positive side
			// and the plane separates the box from the cone.
			float projectedExtent = Mathf.Abs(a.x) + Mathf.Abs(a.y) + Mathf.Abs(a.z);
			float distanceToPoint = plane.GetDistanceToPoint(Vector3.zero);
			if (distanceToPoint + projectedExtent > 0f && distanceToPoint - projectedExtent > 0f)
			{
				separated = true;
				Ray ray2 = new Ray(ray.origin, toFeature);
				float distance;
				if (new Plane(localReticleNormal, reticleCentre).Raycast(ray2, out distance))
				{
					debugFeaturePoints[1] = box.transform.position + box.transform.TransformDirection(ray2.GetPoint(distance));
					debugFeaturePoints[0] = box.transform.position + box.transform.TransformDirection(rimPoint);
				}
				break;
			}
		}
		if (!separated)
		{
			// Fallback: a plane through the apex that faces against the reticle normal; a box
			// wholly on its positive side lies behind the apex.
			Plane plane2 = new Plane(-localReticleNormal, ray.origin);
			Vector3 a2 = Vector3.Scale(aabb.extents, plane2.normal);
			float projectedExtent = Mathf.Abs(a2.x) + Mathf.Abs(a2.y) + Mathf.Abs(a2.z);
			float distanceToPoint2 = plane2.GetDistanceToPoint(Vector3.zero);
			if (distanceToPoint2 + projectedExtent > 0f && distanceToPoint2 - projectedExtent > 0f)
			{
				separated = true;
			}
		}
		DebugDisplay(box.transform.position, separated);
		// separated means a separating plane was found, so the result is true when the box meets the
		// cone, and false for a missing box or collider.
		return !separated;
	}

	private static Color AlphaOn(Color c, float a = 0.5f)
	{
		return new Color(c.r, c.g, c.b, a);
	}

	private void DebugDisplay(Vector3 boxPosition, bool doesNotIntersect)
	{
		if ((bool)debugPointer && (bool)debugFeature)
		{
			// On overlap the debug line runs from the reticle to the box centre; otherwise it uses
			// the points last written by Check.
			if (!doesNotIntersect)
			{
				debugFeaturePoints[0] = reticlePosition;
				debugFeaturePoints[1] = boxPosition;
			}
			debugPointer.transform.position = debugFeaturePoints[0];
			debugPointer.transform.rotation = reticleRotation;
			debugPointer.transform.localScale = reticleScale;
			debugPointer.GetComponent<SpriteRenderer>().color = ((!doesNotIntersect) ? AlphaOn(Color.blue) : AlphaOn(Color.black));
			debugFeature.transform.position = debugFeaturePoints[1];
			debugFeature.transform.rotation = reticleRotation;
			debugFeature.transform.localScale = reticleScale;
			debugFeature.GetComponent<SpriteRenderer>().color = ((!doesNotIntersect) ? AlphaOn(Color.yellow) : AlphaOn(Color.red));
			Debug.DrawLine(debugFeaturePoints[0], debugFeaturePoints[1], AlphaOn(Color.green, 1f));
		}
	}

	private float ClosestPointOn(Ray r0, Ray r1)
	{
		// Returns how far along r0 it meets the plane that contains r1 and their common
		// perpendicular, which is the point on r0 nearest r1. The result is -1 when the raycast
		// fails, as for parallel rays.
		Vector3 normalized = Vector3.Cross(r0.direction, r1.direction);
		Vector3 inNormal = Vector3.Cross(normalized, r1.direction);
		Plane plane = new Plane(inNormal, r1.origin);
		float distance;
		return (!plane.Raycast(r0, out distance)) ? (-1f) : distance;
	}

	private IEnumerable<Vector3> FeaturePointsFrom(Bounds aabb, Ray? coneRay = default(Ray?))
	{
		// Yields the box centre, then its 8 corners, then, for each of the 12 edges, the point
		// nearest the cone axis when that point lies strictly inside the edge. Without coneRay,
		// only the centre and the corners are produced.
		yield return Vector3.zero;
		// Bits 0, 1 and 2 of the index pick -1 or +1 on x, y and z, so index 5 (binary 101) gives
		// (1, -1, 1).
		Func<int, Vector3> VertexFrom8 = (int a) => new Vector3((float)((a & 1) * 2 - 1), (float)((a >> 1 & 1) * 2 - 1), (float)((a >> 2 & 1) * 2 - 1));
		for (int j = 0; j < 8; j++)
		{
			yield return Vector3.Scale(aabb.extents, VertexFrom8.Invoke(j));
		}
		Vector3[] axes = new Vector3[3]
		{
			Vector3.right,
			Vector3.up,
			Vector3.forward
		};
		for (int i = 0; i < 3; i++)
		{
			Vector3 axis = axes[i];
			for (int edgeSubIndex = 0; edgeSubIndex < 4; edgeSubIndex++)
			{
				if (!coneRay.HasValue)
				{
					break;
				}
				float s = (float)((edgeSubIndex & 1) * 2 - 1);
				float s2 = (float)((edgeSubIndex >> 1 & 1) * 2 - 1);
				// The signs on axes i and i+1 stay fixed while the edge runs from -1 to +1 along
				// axis i+2, so three axes times four sign pairs cover all 12 edges.
				Vector3 vector = axis * s + axes[(i + 1) % 3] * s2 - axes[(i + 2) % 3];
				Vector3 vector2 = axis * s + axes[(i + 1) % 3] * s2 + axes[(i + 2) % 3];
				vector = Vector3.Scale(vector, aabb.extents);
				vector2 = Vector3.Scale(vector2, aabb.extents);
				Ray edge = new Ray(vector, vector2 - vector);
				float length = Vector3.Distance(vector, vector2);
				float num = ClosestPointOn(edge, coneRay.Value);
				if (!(num <= 0f) && num < length)
				{
					yield return edge.GetPoint(num);
				}
			}
		}
	}
}
