/*
 * Splits the level into box-shaped rooms and answers which room holds a given object. In the
 * editor only, CreateRooms turns each island from ObjectIslands.Build into a Room object that
 * keeps the island's bounds. It then collects, from SceneInfoCache, the door portals whose
 * hotspots fall inside those bounds. At runtime each Room adds itself on Awake to a shared
 * instance list, which Get scans to find the room containing an object's position.
 * GetNearestPortalFrom picks the portal whose chosen end lies closest to an object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[Serializable]
public class Room : MonoBehaviour
{
		#region FullSerialization

	[SerializeField]
	List<Portal> m_portals = new List<Portal>();

			#endregion

	#region TransientSerialization

	/// <summary>
	/// Not serialized, so this list is empty after every load until runtime code fills it.
	/// </summary>
	[NonSerialized]
	List<Room> m_commections = new List<Room>();

			#endregion

	#region Members

	/// <summary>
	/// Shared by all rooms: Awake adds to it and OnDestroy takes away, and Get searches it.
	/// </summary>
	[NonSerialized]
	static LocalInstances<Room> m_instances = new LocalInstances<Room>();

	#endregion

		#region Static / Properties / Public

		public static ReadOnlyCollection<Room> instances {
			get {
				return m_instances.List;
			}
		}
	
		public List<Room> connections {
			get {
				return m_commections;
			}
		}

		public List<Portal> portals {
			get {
				return m_portals;
			}
		}

		public static void CreateRooms()
		{
			// Room generation is editor-only and is skipped while the game is playing.
			if (Application.isPlaying) {
				return;
			}

			List<ObjectIsland> islands = ObjectIslands.Build();
			foreach (var island in islands) {
				GameObject obj = new GameObject("Room", new System.Type[]{typeof(Room)});
				Room room = obj.GetComponent<Room>();
				if (room != null) {
					room.transform.position = island.bounds.center;
					room.m_bounds = island.bounds;
					room.RetrievePortals();
				}
				// The island object is destroyed once its bounds have been copied into the room.
				DestroyImmediate((island as Component).gameObject);
			}
			islands.Clear();
		}
	
		public Bounds bounds {
			get {
				return m_bounds;
			}
		}

		#region Private

		#region FullSerialization

		[SerializeField]
		Bounds m_bounds = new Bounds();

				#endregion

		/// <summary>
		/// Retrieves the portals.
		/// </summary>
		void RetrievePortals() 
		{
			m_portals.Clear();

			SceneInfoCache.UpdateCache();

			ReadOnlyCollection<HotspotInfos> doors = SceneInfoCache.doors;

			// Each door inside the bounds becomes one of the room's portals.
			foreach(HotspotInfos hotspot in doors) {
				if(Contains(hotspot.spot.gameObject)) {
					Portal p = new Portal();
					p.@out.obj = hotspot.spot.gameObject;
					m_portals.Add(p);
				}
			}

			foreach(Portal p in m_portals) {

				// Each portal's in end is a door that SceneInfoCache reports as leading to this
				// room; when none is found, the in end stays unset.
				HotspotInfos hotspot = SceneInfoCache.RetrieveDoorLeadingTo(this);
				if (hotspot != null) {
					p.@in.obj = hotspot.spot.gameObject;
				}
			}
		}

		public Portal GetNearestPortalFrom(PortalNode.TYPE type, GameObject obj)
		{
			if (obj == null) {
				return null;
			}
			
			Portal nearest = null;
			float distCache = float.MaxValue;

			foreach(Portal pt in m_portals) {

				PortalNode pn = (type == PortalNode.TYPE.IN ? pt.@in : pt.@out);

				if (pn.obj != null) {

					// Squared distances sort the same way as real distances, so no square root is
					// needed. The strict comparison keeps the first portal on a tie, and portals
					// with an unset end are skipped, so the result is null when none qualify.
					float d = (pn.obj.transform.position - obj.transform.position).sqrMagnitude;
					
					if(distCache > d) {
						distCache = d;
						nearest = pt;
					}
				}
			}
			
			return nearest;
		}

		public bool Contains(GameObject obj)
		{
			// Only the object's pivot position is tested, not the extent of its renderer or
			// collider.
			return obj != null ? m_bounds.Contains(obj.transform.position) : false;
		}
	
		public static Room Get(GameObject obj) {

			if (obj == null) {
				return null;
			}

			ReadOnlyCollection<Room> rooms = instances;
			if (rooms != null) {
				// Rooms are tried in instance-list order, so where bounds overlap the first room
				// in the list wins.
				foreach(Room room in rooms) {
					if(room.Contains(obj)) {
						return room;
					}
				}
			}

			return null;
		}

		public void SetLayer(string layer)
		{
			if (!String.IsNullOrEmpty(layer)) {
				gameObject.layer = LayerMask.NameToLayer(layer);
			}
		}
		#endregion

		#endregion
		
		#region MonoBehaviour

	void Awake()
	{
		m_instances.RegisterInstance(this);
	}
	
	void OnDestroy()
	{
		m_instances.UnregisterInstance(this);
	}

	void OnEnable() {
		// Moves the room's own object onto the raycast-ignoring layer each time it is enabled.
		SetLayer("Ignore Raycast");
	}
	
	public void OnDrawGizmos()
	{
		// Draws the stored bounds as a translucent magenta box with alpha 0.3.
		Gizmos.color = new Color(Color.magenta.r, Color.magenta.g, Color.magenta.b, 0.3f);
		Gizmos.DrawCube(m_bounds.center, m_bounds.size);
	}
		#endregion
}
