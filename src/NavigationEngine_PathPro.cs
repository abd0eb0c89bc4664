/*
 * A navigation engine that computes paths with the Pathfinding library's Seeker, found on the
 * object tagged "Player". CacheData reads the scene's raycast helper mesh, builds a KD-tree over
 * its vertices and caches its lowest world Y. GetNearestToNavMesh then snaps a point to the
 * nearest helper vertex. GetPointsArray runs a blocking path request and returns the path points
 * without the start point. The Seeker is looked up only while the ABC_InGame_GameMode game mode is
 * active.
 */
using AC;
using UnityEngine;

using Galnovo;

public class NavigationEngine_PathPro : NavigationEngine
{
    #region Attribute
    private Seeker player;
    public MeshCollider raycastHelper;

    private Vector3[] helperVertices;
    private Quaternion meshRotation;
    private Quaternion inverseMeshRotation;
    private KDTree meshKDTree;
    private float yBottomBound;
    #endregion

    #region Constructor
    public NavigationEngine_PathPro()
        : base()
    {
        player = null;
        helperVertices = null;
        meshRotation = Quaternion.identity;
        inverseMeshRotation = Quaternion.identity;
        meshKDTree = null;
    }
    #endregion

    #region NavigationEngine Method
    public void CacheData()
    {
        raycastHelper = GameObject.FindWithTag(Tags.gameEngine).GetComponent<AC.SceneSettings>().raycastHelper;
        if (raycastHelper != null)
        {
            // The vertices are in the mesh's local space, so the KD-tree indexes local
            // coordinates.
            helperVertices = raycastHelper.sharedMesh.vertices;
            meshKDTree = KDTree.MakeFromPoints(helperVertices);
            meshRotation = raycastHelper.transform.rotation;
            inverseMeshRotation = Quaternion.Inverse(meshRotation);
            // The lowest world Y of the helper's bounds; queries are flattened onto this height.
            yBottomBound = raycastHelper.bounds.min.y;
        }

        CheckPlayer();
    }

    public Vector3 GetNearestToNavMesh(Vector3 hitpoint)
    {
        // Without a helper mesh the result is Vector3.zero.
        if (raycastHelper == null)
            return Vector3.zero;
        Debug.DrawLine(hitpoint, hitpoint + Vector3.up * 4, Color.blue, 2.0f);
        // The point is dropped to the bottom height and then converted to the mesh's local space
        // to match the KD-tree. The vertex found is converted back to world space.
        hitpoint.y = yBottomBound;
        hitpoint = raycastHelper.transform.InverseTransformPoint(hitpoint);
        Debug.DrawLine(hitpoint + new Vector3(0.1f, 0, 0), hitpoint + new Vector3(0.1f, 0, 0) + Vector3.up * 4, Color.green, 2.0f);

        int foundIndex = meshKDTree.FindNearest(hitpoint);

        Vector3 foundPoint = raycastHelper.transform.TransformPoint(helperVertices[foundIndex]);
        Debug.DrawLine(foundPoint, foundPoint + Vector3.up * 4, Color.yellow, 2.0f);

        return foundPoint;
    }

    public override Vector3[] GetPointsArray(Vector3 startPosition, Vector3 targetPosition)
    {
        Pathfinding.Path path;

        if (player == null)
        {
            CheckPlayer();
        }

        if (player == null)
        {
            // Returns null when no Seeker can be found, for example outside the in-game mode.
            return null;
        }

        path = player.StartPath(startPosition, targetPosition);
        // Blocks until the path is computed, so vectorPath is filled before it is read.
        AstarPath.WaitForPath(path);

        // The first point is dropped; [start, a, b] becomes [a, b], while a single-point path is
        // returned unchanged. An empty path returns an array holding only the start, so the caller
        // always gets at least one point.
        if (path.vectorPath.Count > 1)
        {
            path.vectorPath.RemoveAt(0);
        }
        else if (path.vectorPath.Count == 0)
        {
            Log.Error("Player cannot reach destination, path computation failed");
            return new Vector3[1] { startPosition };
        }

        return path.vectorPath.ToArray();
    }

    private void CheckPlayer()
    {
        // Outside this mode the Seeker stays unresolved, and GetPointsArray keeps returning null.
        if (!SOLMEREN.GameMode.Is<ABC_InGame_GameMode>())
            return;

        if (player == null)
        {
            GameObject testPlayer = GameObject.FindWithTag("Player");
            if (testPlayer)
            {
                player = testPlayer.GetComponent<Seeker>();
            }

            if (player == null)
            {
                Debug.LogError("Can not path find, seeker script missing");
            }
        }
    }
    #endregion
}
