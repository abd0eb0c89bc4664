/*
 * Pure 2D steering functions for agents moving on the XZ ground plane; each takes positions and
 * directions as Vector2 and returns a steering vector, with no state kept between calls.
 * Separation, alignment and arrival return a unit or shorter vector, and evasion returns a push
 * scaled by how deep the agent is inside the threat range. Obstacle avoidance builds a local frame
 * from the agent's position and forward, finds the nearest obstacle ahead, and maps a lateral and
 * braking push back to world space.
 */
using UnityEngine;

namespace Galnovo.AI
{
	public static class SteeringBehaviors
	{
		/// <summary>
		/// Averages the offsets pointing away from every position within the radius, then
		/// normalizes, so only the direction survives; e.g. me (0,0), others (1,0) and (0,1),
		/// radius 2, gives (-1,-1)/2 and then about (-0.71,-0.71); with no neighbour in range the
		/// result is zero.
		/// </summary>
		public static Vector2 Separation(Vector2 a_me, Vector2[] a_others, float a_separationRadius)
		{
			Vector2 result = Vector2.zero;
			int count = 0;
			foreach (Vector2 position in a_others)
			{
				// Squared distances avoid a square root, and a neighbour exactly on the radius
				// counts as inside.
				if (Vector2.SqrMagnitude(position - a_me) <= a_separationRadius * a_separationRadius)
				{
					result += a_me - position;
					++count;
				}
			}
			if (count > 0)
			{
				result /= (float)count;
				result.Normalize();
			}
			return result;
		}

		public static Vector2 Alignment(Vector2 a_me, Vector2[] a_others, Vector2[] a_othersForward, float a_alignmentRadius)
		{
			// Forward vectors are matched to positions by index, so both arrays must line up one
			// to one.
			Assertion.Check(a_others.Length == a_othersForward.Length, "Invalid parameters for SteeringBehaviours.Alignment : the two arrays must have the same length.");
			//
			Vector2 result = Vector2.zero;
			int count = 0;
			for (int index = 0; index < a_others.Length; ++index )
			{
				if (Vector2.SqrMagnitude(a_others[index] - a_me) <= a_alignmentRadius * a_alignmentRadius)
				{
					result += a_othersForward[index];
					++count;
				}
			}
			// Zero when nobody is in range, otherwise the unit average heading of the neighbours.
			if (count > 0)
			{
				result /= (float)count;
				result.Normalize();
			}
			return result;
		}

		public static Vector2 Arrive(Vector2 a_me, Vector2 a_target, float a_slowingRadius)
		{
			Vector2 offset = a_target - a_me;
			Vector2 direction = offset.normalized;
			// Unit direction scaled by distance over slowing radius, capped at 1; e.g. 2 units
			// away with radius 4 gives length 0.5, and standing on the target gives zero.
			return direction * Mathf.Clamp01(offset.magnitude / a_slowingRadius);
		}

		/// <summary>
		/// Only reacts within a_distance of the target; dodgeDirection is a_targetForward turned 90
		/// degrees counter-clockwise, e.g. (0,1) becomes (-1,0), and is returned unchanged when
		/// both points coincide.
		/// </summary>
		public static Vector2 Evade(Vector2 a_me, Vector2 a_target, Vector2 a_targetForward, float a_distance)
		{
			Vector2 result = Vector2.zero;
			Vector2 providedVector = a_me - a_target;
			if (providedVector.magnitude < a_distance)
			{
				// Direction for the the dodge in 2D.
				Vector2 dodgeDirection = Quaternion.Euler(0.0f, 0.0f, 90.0f) * a_targetForward;
				// Process.
				if (providedVector.magnitude == 0)
				{
					result = dodgeDirection;
				}
				else
				{
					Vector2 impactVector = providedVector / providedVector.magnitude;
					float impactMagnitude = Vector2.Dot(impactVector, a_targetForward);
					// A positive dot means the agent lies in front of the target; behind it the
					// result stays zero.
					if (impactMagnitude > 0.0f)
					{
						Vector2 perpendicularVector = Quaternion.Euler(0.0f, 0.0f, 90.0f) * -impactVector;
						float directionMagnitude = Vector2.Dot(impactVector, dodgeDirection);
						// The side test picks the sign and the push grows as the gap shrinks; e.g.
						// target at origin facing (0,1), me at (0.5,1), distance 2: gap about
						// 1.118, impact (0.447,0.894), side test -0.447, so the result is
						// (0.894,-0.447) times 0.882.
						result = directionMagnitude > 0.0f ? -perpendicularVector : perpendicularVector;
						result *= (a_distance - providedVector.magnitude);
					}
				}
			}
			return result;
		}

		#region ObstacleAvoidance

		/// <summary>
		/// Describes both the agent and each obstacle: planar position and forward, speed limits
		/// used to size the detection box, and a bounding radius.
		/// </summary>
		public class ObstacleConfig
		{
			public GameObject m_target;
			public Vector2 m_position;
			public Vector2 m_forward;
			public float m_speed;
			public float m_maxSpeed;
			public float m_minDetectionBoxLength;
			public float m_maxDetectionBoxLength;
			public float m_boundingRadius;
		}

		public class ObstacleResult
		{
			public ObstacleConfig m_obstacle;
			/// <summary>
			/// Starts at float.MaxValue so the first hit found always replaces it.
			/// </summary>
			public float m_intersection = float.MaxValue;
		}

		public static Vector2 ObstacleAvoidance(ObstacleConfig me, ObstacleConfig[] obstacles, out ObstacleResult result, float brakingWeight = 0.0f)
		{
			// Compute detection box length.
			float speedRatio = me.m_maxSpeed > 0.0f ? Mathf.Clamp01(me.m_speed / me.m_maxSpeed) : 0.0f;
			// Box length follows speed; e.g. min 2, max 6, speed 5 of max 10 gives 4, and a max
			// speed of zero or less falls back to the minimum.
			float detectionBoxLength = Mathf.Lerp(me.m_minDetectionBoxLength, me.m_maxDetectionBoxLength, speedRatio);
			float maxDetectionBoxDistSqr = detectionBoxLength * detectionBoxLength;
			// Production value to return.
			result = new ObstacleResult();
			// Setup object space local var.
			Vector2 localObstaclePosition = Vector2.zero;
			// In this frame local y is the distance ahead along m_forward and local x is the
			// sideways offset; MultiplyVector at the end applies only its rotation.
			Matrix4x4 objectMatrix = Matrix4x4.TRS(me.m_position.ConvertXZ(), Quaternion.LookRotation(me.m_forward.ConvertXZ()), Vector3.one);
			// Test against all obstacle.
			for (int index = 0; index < obstacles.Length; ++index)
			{
				// First distance test.
				if (Vector2.SqrMagnitude(me.m_position - obstacles[index].m_position) <= maxDetectionBoxDistSqr)
				{
					// Transform the slected obstacle into my matrix.
					Vector2 localPos = objectMatrix.inverse.MultiplyPoint(obstacles[index].m_position.ConvertXZ()).ConvertXZ();
					// Checks the object is in front of the current unit.
					if (localPos.y >= 0.0f)
					{
						float expandedRadius = obstacles[index].m_boundingRadius + me.m_boundingRadius;
						// do a quick bounding sphere intersection test to see if we can exclude this obstacle from
						// the calculations.
						if (Mathf.Abs(localPos.x) < expandedRadius)
						{
							// We'd like to solve the equation for a circle expanded by the current unit bounding radius.
							// E.g. the resulting contact point would still have place for the given unit to fit in.
							float x = localPos.x;
							float y = localPos.y;
							// Solve the quadratic equation for the ray-circle intersection.
							float root = Mathf.Sqrt(expandedRadius * expandedRadius - x * x);
							// The circle of expanded radius centred at (x, y) meets the forward
							// axis at y minus or plus root; the near crossing is used unless it is
							// at or behind the agent.
							float intersection = y - root;
							// Disregard results that truly are penetrations, we want the solution to be far beyond our obstacle.
							if (intersection <= 0.0f)
							{
								intersection = y + root;
							}
							// Keep the closest point.
							if (intersection < result.m_intersection)
							{
								result.m_obstacle = obstacles[index];
								result.m_intersection = intersection;
								localObstaclePosition = localPos;
							}
						}
					}
				}
			}

			// Nullify result if no obstacle found.
			if (result.m_obstacle == null)
			{
				// A null result tells the caller nothing was hit, and the returned vector is then
				// zero.
				result = null;
			}
			// Computes the steering vector.
			Vector2 newVelocity = Vector2.zero;
			// The multiplier runs from 1 at the box end to 2 at the agent, so nearer obstacles
			// push harder; e.g. box 4, obstacle local (0.5, 2), radius 1: multiplier 1.5, lateral
			// (1-0.5)*1.5 = 0.75, braking 0 with the default weight, giving local (1,0) after
			// normalizing.
			if (result != null)
			{
				// This vector will also encode distance onto armor, and braking.
				float multiplier = 1.0f + (detectionBoxLength - localObstaclePosition.y) / detectionBoxLength;
				// Apply a lateral force away from the obstacle (avoid).
				newVelocity.x = (result.m_obstacle.m_boundingRadius - localObstaclePosition.x) * multiplier;
				// Apply a braking force.
				newVelocity.y = (result.m_obstacle.m_boundingRadius - localObstaclePosition.y) * brakingWeight;
			}
			// Transform result back into the world space.
			return objectMatrix.MultiplyVector(newVelocity.ConvertXZ()).ConvertXZ().normalized;
		}
		#endregion
	}

}
