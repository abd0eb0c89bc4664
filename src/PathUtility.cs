/*
 * Moves an AC player along a path computed by the scene's navigation engine. The engine is looked
 * up once and then cached. Only a NavigationEngine_PathPro engine is ever kept, so MoveTo does
 * nothing and returns false while no such engine exists.
 */
using AC;
using UnityEngine;

using Pathfinding;

public static class PathUtility {
    /// <summary>
    /// Stays null until a PathPro engine is found, so the scene search below repeats on every
    /// access until then.
    /// </summary>
    private static NavigationEngine m_navEngine = null;

    public static NavigationEngine navEngine {
        get {
            if (m_navEngine == null) {
                AC.NavigationManager navigationManager = Object.FindObjectOfType(typeof(AC.NavigationManager)) as AC.NavigationManager;
                NavigationEngine navigationEngine = navigationManager != null ? navigationManager.navigationEngine : null;
                if (navigationEngine is NavigationEngine_PathPro) {
                    m_navEngine = navigationEngine;
                }
            }
            return m_navEngine;
        }
    }

    /// <summary>
    /// Returns false only when there is no engine or no player. It returns true even when the
    /// player is already close enough and no move is issued.
    /// </summary>
    public static bool MoveTo(AC.Player player, Vector3 dest, float distThreshold, bool run) {
        NavigationEngine engine = navEngine;
        if (engine == null)
            return false;

        if (player == null)
            return false;

        Vector3 start = player.transform.position;
        float dist = (dest - start).magnitude;
        // Only half the threshold is used here, so with a threshold of 3 the player is sent
        // walking only when the destination is more than 1.5 units away.
        if (dist > distThreshold * 0.5f) {
            Vector3[] points = navEngine.GetPointsArray(player.transform.position, dest);
            player.MoveAlongPoints(points, run);
        }
        return true;
    }
}
