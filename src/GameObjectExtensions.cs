/*
 * Extension that sets a layer on a GameObject and all of its descendants.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Works depth-first by recursion through each child's GameObject. A null root returns without
    /// any change.
    /// </summary>
    public static void SetLayerInHierarchy( this GameObject a_root, int a_layer )
    {
        if (null == a_root)
        {
            return;
        }

        a_root.layer = a_layer;

        foreach (Transform child in a_root.transform)
        {
            if (null == child)
            {
                continue;
            }

            child.gameObject.SetLayerInHierarchy(a_layer);  
        }
    }
}
