/*
 * Groups scene objects that have mesh geometry into islands, which are axis-aligned boxes holding
 * objects whose world bounds lie within a distance threshold of one another. BoundsUtils measures
 * and grows bounds, and treats default(Bounds), with zero center and zero size, as empty. Build
 * runs only outside play mode. It collects the objects with their whole child hierarchies and
 * keeps those with non-empty mesh bounds. Then, one object at a time, it adds an object to an
 * existing island or seeds a new island from the last remaining object. Finally it merges
 * intersecting islands and destroys the absorbed island GameObjects. ObjectIslands holds the
 * threshold and gizmo settings read through Config<ObjectIslands>.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BoundsUtils
{
    public static void Extend(ref Bounds bounds, Vector3 p)
    {
        // Empty bounds become a zero-size box at p instead of being stretched from the origin.
        if (bounds == default(Bounds))
        {
            bounds.center = p;
            return;
        }

        bounds.min = new Vector3(Mathf.Min(bounds.min.x, p.x), Mathf.Min(bounds.min.y, p.y), Mathf.Min(bounds.min.z, p.z));
        bounds.max = new Vector3(Mathf.Max(bounds.max.x, p.x), Mathf.Max(bounds.max.y, p.y), Mathf.Max(bounds.max.z, p.z));
    }

    public static void Extend(ref Bounds bounds, Bounds other)
    {
        // An empty box is ignored, and an empty target is simply replaced by the other box.
        if (other == default(Bounds))
            return;

        if (bounds == default(Bounds))
        {
            bounds = other;
            return;
        }

        // For example, min (0,0,0) max (1,1,1) combined with min (2,0,0) max (3,1,1) gives center
        // (1.5,0.5,0.5) and size (3,1,1).
        Vector3 bmin = new Vector3(Mathf.Min(bounds.min.x, other.min.x), Mathf.Min(bounds.min.y, other.min.y), Mathf.Min(bounds.min.z, other.min.z));
        Vector3 bmax = new Vector3(Mathf.Max(bounds.max.x, other.max.x), Mathf.Max(bounds.max.y, other.max.y), Mathf.Max(bounds.max.z, other.max.z));
        bounds.center	= (bmin + bmax) * 0.5f;
        bounds.size		= bmax - bmin;
    }

	public static void Extend(ref Bounds bounds, Mesh mesh, Matrix4x4 matrix)
	{
		if (mesh == null)
			return;

		int vertexCount = mesh.vertices != null ? mesh.vertices.Length : 0;

		Bounds tmpBounds = new Bounds();
		// The vertices are moved into world space by the matrix; the first one seeds a zero-size
		// box and the rest are encapsulated. A mesh with no vertices leaves the box default, which
		// the final Extend then ignores.
		for (int i = 0; i < vertexCount; ++i)
		{
			Vector3 p = matrix.MultiplyPoint(mesh.vertices[i]);
			if (i == 0)
				tmpBounds = new Bounds(p, Vector3.zero);
			else
				tmpBounds.Encapsulate(p);
		}

        Extend(ref bounds, tmpBounds);
    }

    public static void Extend(ref Bounds bounds, Collider[] colliders)
    {
        if (colliders == null)
            return;

        if (colliders.Length <= 0)
            return;

        for (int i = 0; i < colliders.Length; ++i)
        {
            Extend(ref bounds, colliders[i].bounds);
        }
    }

	/// <summary>
	/// Combines the MeshFilter and SkinnedMeshRenderer meshes in world space; an object with
	/// neither gives default bounds, which FilterObjects drops.
	/// </summary>
	public static Bounds Get(GameObject obj)
	{
		if (obj == null)
			return new Bounds();

		MeshFilter mesh = obj.GetComponent<MeshFilter>();
		SkinnedMeshRenderer skin = obj.GetComponent<SkinnedMeshRenderer>();

		Bounds bounds = new Bounds();

		if (mesh != null)
		{
			Extend(ref bounds, mesh.sharedMesh, mesh.transform.localToWorldMatrix);
		}

		if (skin != null)
		{
			Extend(ref bounds, skin.sharedMesh, skin.transform.localToWorldMatrix);
		}

        return bounds;
    }
}

[System.Serializable]
public class ObjectIsland : MonoBehaviour
{
    // INSTANTIATION ///////////////////////////////////////////////////////////

    public static ObjectIsland CreateInstance()
    {
        return new GameObject("ObjectIsland", typeof(ObjectIsland)).GetComponent<ObjectIsland>();
    }

    // MEMBERS /////////////////////////////////////////////////////////////////
    [SerializeField]
    private Bounds m_bounds = new Bounds();

	[SerializeField]
	private List<GameObject> m_objects = new List<GameObject>();

    // PUBLIC //////////////////////////////////////////////////////////////////

    public Bounds bounds
    {
        get { return m_bounds; }
    }

	public System.Collections.ObjectModel.ReadOnlyCollection<GameObject> objects
	{
		// Callers get a read-only view, so objects join only through Init, Add or Merge.
		get { return m_objects.AsReadOnly(); }
	}

    public void Reset()
    {
        m_bounds = new Bounds();
        m_objects.Clear();
    }

    public void Init(GameObject obj, Bounds objBounds)
    {
        Reset();

		if (obj != null)
		{
			m_objects.Add(obj);
			BoundsUtils.Extend(ref m_bounds, objBounds);
		}
    }

    public bool CanAbsorb(GameObject obj, Bounds objBounds, float distThreshod)
    {
		if (obj == null)
			return false;

        // Per axis, the object fits when the gap between the centers is at most half the summed
        // sizes plus the threshold. For example, an island at x=0 of size 2 and an object at x=3.5
        // of size 1 give a limit of 1.5 + 1 = 2.5 with a threshold of 1, so the object is
        // rejected; a threshold of 2 accepts it. The object itself is only checked for null.
        Vector3 dv = m_bounds.center - objBounds.center;
        Vector3 sz = (m_bounds.size + objBounds.size) * 0.5f + Vector3.one * distThreshod;
        if (Mathf.Abs(dv.x) > sz.x)
            return false;
        if (Mathf.Abs(dv.y) > sz.y)
            return false;
        if (Mathf.Abs(dv.z) > sz.z)
            return false;

        return true;
    }

    public bool Add(GameObject obj, Bounds objBounds, float distThreshod)
    {
		if (obj == null)
			return false;

        // An object already in the island is rejected, so the list holds no duplicates.
        if (m_objects.Contains(obj))
            return false;
        if (!CanAbsorb(obj, objBounds, distThreshod))
            return false;

        m_objects.Add(obj);
        BoundsUtils.Extend(ref m_bounds, objBounds);
        return true;
    }

    public bool Merge(ObjectIsland island)
    {
		if (island == null)
			return false;
		if (island == this)
			return false;
		// Merging needs a real overlap with no threshold, unlike Add. The other island is left
		// unchanged, and removing it is up to the caller.
		if (!m_bounds.Intersects(island.m_bounds))
			return false;
		
		BoundsUtils.Extend(ref m_bounds, island.m_bounds);
		m_objects.AddRange(island.m_objects);

		return true;
    }

    // UNITY INTERFACE /////////////////////////////////////////////////////////

    public void OnDrawGizmos()
    {
        var gizmosColor = Config<ObjectIslands>.Instance.gizmosColor;
        // Takes the configured colour but replaces its alpha with the configured gizmo alpha.
        Gizmos.color = new Color(gizmosColor.r, gizmosColor.g, gizmosColor.b, Config<ObjectIslands>.Instance.gizmosAlpha);
        Gizmos.DrawCube(m_bounds.center, m_bounds.size);
    }
}

[System.Serializable]
public class ObjectIslands : Config<ObjectIslands>
{
    [SerializeField]
    private float m_distThreshold = 1.0f;

    [SerializeField]
    private Color m_gizmosColor = new Color(0.2f, 1.0f, 0.2f);
    [SerializeField]
    private float m_gizmosAlpha = 0.3f;

    public float distThreshold { get { return m_distThreshold; } }

    public Color gizmosColor { get { return m_gizmosColor; } }
    public float gizmosAlpha { get { return m_gizmosAlpha; } }

    /// <summary>
    /// Depth-first and parent before children. Objects already present are skipped, so overlapping
    /// inputs are not repeated.
    /// </summary>
    private static void AddHierarchy(ref List<GameObject> hierarchy, GameObject obj)
    {
        if (hierarchy == null)
            hierarchy = new List<GameObject>();

        if (obj == null)
            return;

        if (hierarchy.Contains(obj))
            return;

        hierarchy.Add(obj);

        int count = obj.transform.childCount;
        for (int i=0; i<count; ++i)
        {
            AddHierarchy(ref hierarchy, obj.transform.GetChild(i).gameObject);
        }
    }

    private static void FilterObjects(GameObject[] objects, ref List<GameObject> list, ref List<Bounds> bnds)
    {
        list.Clear();
        bnds.Clear();

        List<GameObject> hierarchy = new List<GameObject>();
        int objCount = objects != null ? objects.Length : 0;
        for (int i = 0; i < objCount; ++i )
        {
            AddHierarchy(ref hierarchy, objects[i]);
        }

        int count = hierarchy.Count;
        TaskProgression.EditorInstance.Setup("Filtering scene objects", 0, count, 0, TaskProgression.MODE.VISIBLE_CHANGES_ONLY);
        for (int i=0; i<count; ++i)
        {
            GameObject obj = hierarchy[i];
            var bb = BoundsUtils.Get(obj);
            // Only objects with non-empty mesh bounds are kept, and list and bnds stay
            // index-aligned.
            if (bb != default(Bounds))
            {
                list.Add(obj);
                bnds.Add(bb);
            }
            TaskProgression.EditorInstance.dsc = "processed object " + (i + 1) + " of " + count;
            TaskProgression.EditorInstance.cur = i + 1;
        }
        TaskProgression.EditorInstance.ClearProgressBar();
    }

    private static void MergeIslands(ref List<ObjectIsland> islands)
    {
        while (true)
        {
            bool found = false;
            int count = islands.Count;
            // Each merge stops both loops and restarts the scan, because the list has shrunk; the
            // loop ends when a full pass finds no overlapping pair. Pairs with i equal to j are
            // refused by Merge.
            for (int i=0; i<count && !found; ++i)
            {
                for (int j=0; j<count && !found; ++j)
                {
                    found = islands[i].Merge(islands[j]);
                    if (found)
                    {
                        DestroyImmediate(islands[j].gameObject);
                        islands.RemoveAt(j);
                    }
                }
            }
            if (!found)
                break;
        }
    }

    private static GameObject[] EditorSelection()
    {
        return null;
    }

    private static List<ObjectIsland> BuildIslands()
    {
        List<ObjectIsland> islands = new List<ObjectIsland>();

        GameObject[] targetObjs = EditorSelection();
        int targetObjCount = targetObjs != null ? targetObjs.Length : 0;
        // Because the selection comes back null, every GameObject found in the scene is used.
        GameObject[] objs = targetObjCount > 0 ? targetObjs : FindObjectsOfType<GameObject>() as GameObject[];

        List<GameObject> objList = new List<GameObject>();
        List<Bounds> bndList = new List<Bounds>();
        List<GameObject> dropedObjsList = new List<GameObject>();

        FilterObjects(objs, ref objList, ref bndList);

        TaskProgression.EditorInstance.Setup("Building islands", 0, objList.Count, 0, TaskProgression.MODE.VISIBLE_CHANGES_ONLY);
        while (true)
        {
            int dropedCount = dropedObjsList.Count;
            // Step 1: Match with known islands
            if (islands.Count > 0)
            {
                // The loop stops as soon as one object joins an island, so each pass moves at most
                // one object. That also keeps the RemoveAt calls from shifting indices still in
                // use.
                for (int i = 0; i < objList.Count && dropedObjsList.Count == dropedCount; ++i)
                {
                    foreach (ObjectIsland island in islands)
                    {
                        if (island.Add(objList[i], bndList[i], Config<ObjectIslands>.Instance.m_distThreshold))
                        {
                            dropedObjsList.Add(objList[i]);
                            objList.RemoveAt(i);
                            bndList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // Step 2: Create new island with remaining
            if (dropedObjsList.Count == dropedCount && objList.Count > 0)
            {
                int lastIndex = objList.Count - 1;
                ObjectIsland newIsland = ObjectIsland.CreateInstance();
                islands.Add(newIsland);
                newIsland.Init(objList[lastIndex], bndList[lastIndex]);
                dropedObjsList.Add(objList[lastIndex]);
                objList.RemoveAt(lastIndex);
                bndList.RemoveAt(lastIndex);
            }

            // Step 3: Break when no objs was droped
            if (dropedObjsList.Count == dropedCount)
                break;

            // Shows the moved count against the count still waiting, not against the total.
            TaskProgression.EditorInstance.dsc = "Droped object " + dropedObjsList.Count + " of " + objList.Count;
            TaskProgression.EditorInstance.cur = dropedObjsList.Count;
        }
        TaskProgression.EditorInstance.ClearProgressBar();

        return islands;
    }

    public static List<ObjectIsland> Build()
    {
        List<ObjectIsland> islands = new List<ObjectIsland>();

        // In play mode an empty list is returned and no island objects are created.
        if (Application.isPlaying)
        {
            return islands;
        }

        islands = BuildIslands();

        // Islands keep growing after they are made and can come to overlap, so a final merge pass
        // joins them.
        MergeIslands(ref islands);

        return islands;
    }
}
