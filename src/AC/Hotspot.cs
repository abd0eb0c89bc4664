using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace AC
{
	public partial class Hotspot
	{
		static List<Hotspot> s_instances = new List<Hotspot>();

		// The enabled hotspots of the scene.
		public static ReadOnlyCollection<Hotspot> instances { get { return s_instances.AsReadOnly(); } }

		// Set once the player has been through this hotspot of a close-up.
		public bool Completed;

		// The mesh the hotspot moves with.
		public Transform linkedMesh;

		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
			if (!s_instances.Contains(this))
			{
				s_instances.Add(this);
			}
		}

		public virtual void OnDisable()
		{
			s_instances.Remove(this);
		}

		protected virtual void OnDestroy()
		{
			s_instances.Remove(this);
		}

		public Bounds GetColliderSize()
		{
			Collider c = GetComponent<Collider>();
			return c != null ? c.bounds : new Bounds(transform.position, Vector3.zero);
		}
	}
}
