/*
 * Converts between 3D vectors and 2D ground-plane vectors: x and z map to x and y, and height is
 * dropped or set to zero.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector2 ConvertXZ(this Vector3 target)
    {
        return new Vector2(target.x, target.z);
    }

    public static Vector3 ConvertXZ(this Vector2 target)
    {
        return new Vector3(target.x, 0.0f, target.y);
    }
}
