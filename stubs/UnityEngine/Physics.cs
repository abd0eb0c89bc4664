// Stand-in for Unity (UnityEngine): colliders, layers and ray casts; rays are tested against the enabled colliders' shapes (boxes by their bounds), nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value { get; set; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		/// <summary>The built-in layers, then each other name gets the next free layer when first asked for (the project's layer table is not in the scripts).</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int layer = s_names.IndexOf(layerName);
			if (layer < 0 && s_names.Count < 32)
			{
				s_names.Add(layerName);
				layer = s_names.Count - 1;
			}
			return layer;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool Cast(Ray ray, out float distance)
		{
			return bounds.IntersectRay(ray, out distance) && distance >= 0f;
		}

		protected Bounds Around(Vector3[] localPoints)
		{
			Bounds b = new Bounds(transform.TransformPoint(localPoints.Length > 0 ? localPoints[0] : Vector3.zero), Vector3.zero);
			foreach (Vector3 p in localPoints)
			{
				b.Encapsulate(transform.TransformPoint(p));
			}
			return b;
		}
	}

	/// <summary>
	/// A ray hits a box where it meets the world axis-aligned bounds. A rotated box is therefore
	/// hit anywhere inside the larger box that encloses its corners, whereas Unity tests the box's
	/// own oriented faces.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3[] corners = new Vector3[8];
				for (int i = 0; i < 8; i++)
				{
					corners[i] = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				}
				return Around(corners);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius); } }

		internal override bool Cast(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
			distance = disc >= 0f ? -b - Mathf.Sqrt(disc) : -1f;
			return distance >= 0f;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		/// <summary>
		/// A MeshCollider is hit on the axis-aligned box around its world-space vertices rather
		/// than on its triangles as in Unity. With no sharedMesh it falls back to a zero-size box
		/// at the transform's position.
		/// </summary>
		public override Bounds bounds { get { return sharedMesh != null ? Around(sharedMesh.vertices) : base.bounds; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast(ray, out float d) && d <= maxDistance)
				{
					hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c });
				}
			}
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
			hitInfo = default(RaycastHit);
			foreach (RaycastHit h in hits)
			{
				if (hitInfo.collider == null || h.distance < hitInfo.distance)
				{
					hitInfo = h;
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out RaycastHit hit, maxDistance, layerMask);
		}
	}
}
