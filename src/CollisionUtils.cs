/*
 * Provides geometric tests: building a box from two points, checking box overlap, checking a point
 * against a box on chosen axes, and hitting a segment against a plane or a box. The segment-box
 * test first culls with the overlap between the segment's own box and the target. It then tries
 * each face plane with the plane test and accepts an impact only if the point lies inside that
 * face on the two other axes. The plane test counts only segments starting on the side the normal
 * points to, so each outward-facing face can be hit only from outside the box.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// \brief Various tools for checking collision places etc...
////////////////////////////////////////////////////////////////////////////////
public static class CollisionUtils
{
    ////////////////////////////////////////////////////////////////////////////
    // Creation of a bounds on two 3D points
    ////////////////////////////////////////////////////////////////////////////
    public static Bounds GetBounds (Vector3 p1, Vector3 p2)
    {
        // Taking the min and max per component makes the argument order irrelevant. For (0,0,0)
        // and (2,-4,1), the result has center (1,-2,0.5) and size (2,4,1).
        Vector3 Min = new Vector3(Math.Min(p1.x, p2.x), Math.Min(p1.y, p2.y), Math.Min(p1.z, p2.z));
        Vector3 Max = new Vector3(Math.Max(p1.x, p2.x), Math.Max(p1.y, p2.y), Math.Max(p1.z, p2.z));
        return new Bounds((Min + Max)*0.5f, (Max - Min));
    }

    ////////////////////////////////////////////////////////////////////////////
    // AABB/AABB Intersection
    ////////////////////////////////////////////////////////////////////////////
    public static bool Intersect (Bounds b1, Bounds b2)
    {
        // The comparisons are strict, so boxes that only touch on a face, edge or corner still
        // count as intersecting.
        if (b1.min.x > b2.max.x || b1.max.x < b2.min.x) return false;
        if (b1.min.y > b2.max.y || b1.max.y < b2.min.y) return false;
        if (b1.min.z > b2.max.z || b1.max.z < b2.min.z) return false;
        return true;
    }

    ////////////////////////////////////////////////////////////////////////////
    // 3D Point / AABB Intersection
    ////////////////////////////////////////////////////////////////////////////
    public static bool Intersect (Vector3 pt, Bounds bounds, AXIS axisSelection)
    {
        // Each flag gates one axis test, with inclusive bounds: AXIS.Y gates the x test, AXIS.Z
        // gates the y test, and AXIS.SELECT_Z gates the z test.
        if (!((axisSelection & AXIS.Y) == 0))
            if (pt.x < bounds.min.x || pt.x > bounds.max.x) return false;
        if (!((axisSelection & AXIS.Z) == 0))
            if (pt.y < bounds.min.y || pt.y > bounds.max.y) return false;
        if (!((axisSelection & AXIS.SELECT_Z) == 0))
            if (pt.z < bounds.min.z || pt.z > bounds.max.z) return false;
        // Even when every selected axis passes, the result is false whenever axisSelection shares
        // no bit with AXIS.SELECT_ALL.
        return !((axisSelection & AXIS.SELECT_ALL) == 0);
    }

    ////////////////////////////////////////////////////////////////////////////
    // Ray / Plane Intersection
    ////////////////////////////////////////////////////////////////////////////
    public static bool Raycast (Vector3 src, Vector3 dst, Vector3 planePt, Vector3 planeNormal, out float t, out Vector3 impact)
    {
        // a is negative only when src lies on the side the normal points to. A start on the plane
        // or behind it reports no hit, with t at MaxValue and impact at zero.
        float a = Vector3.Dot(planePt - src, planeNormal);
        if (a >= 0.0f) {
            t      = Single.MaxValue;
            impact = Vector3.zero;
            return false;
        }
        // b is the segment's travel along the normal, and t = a/b is the fraction of the way from
        // src to the plane. For plane point (0,0,0) with normal up, src (0,2,0) and dst (0,-2,0):
        // a = -2, b = -4, t = 0.5, impact (0,0,0).
        float b = Vector3.Dot(dst-src, planeNormal);
        // A parallel segment has b = 0, which yields t = MaxValue, impact zero, and a false
        // result.
        t       = (b != 0.0f) ? (a/b) : Single.MaxValue;
        impact  = (b != 0.0f) ? (src + (dst - src)*t) : Vector3.zero;
        // A hit counts only between the endpoints inclusive; a segment moving away from the plane
        // gives a negative t.
        return ((t >= 0.0f) && (t <= 1.0f));
    }
    ////////////////////////////////////////////////////////////////////////////
    // Raycast the AABB : check against six faces first, and then check the
    // impact point on faces plane for collision (because i'm a lazy ass)
    ////////////////////////////////////////////////////////////////////////////
    public static bool Raycast (Vector3 src, Vector3 dst, Bounds bounds, out float t, out Vector3 impact)
    {
        // The cheap box-overlap test rejects segments that cannot reach the box before any plane
        // math runs.
        if (CollisionUtils.Intersect(CollisionUtils.GetBounds(src, dst), bounds))
        {
            // Test the 6 faces
            if (Raycast(src, dst, bounds.min, -Vector3.right, out t, out impact))
                if (Intersect(impact, bounds, (AXIS.SELECT_Z | AXIS.Z))) return true;
            // Negative-normal faces pass through bounds.min and positive-normal faces through
            // bounds.max. Each impact is then checked on the two axes other than that face's
            // normal, using the flag-to-axis mapping of the point test. The first passing face
            // returns its own t and impact. A src inside the box lies behind every face plane, so
            // it never reports a hit.
            if (Raycast(src, dst, bounds.min, -Vector3.up, out t, out impact))
                if (Intersect(impact, bounds, (AXIS.SELECT_Z | AXIS.Y))) return true;
            if (Raycast(src, dst, bounds.min, -Vector3.forward, out t, out impact))
                if (Intersect(impact, bounds, (AXIS.Z | AXIS.Y))) return true;
            if (Raycast(src, dst, bounds.max, Vector3.right, out t, out impact))
                if (Intersect(impact, bounds, (AXIS.SELECT_Z | AXIS.Z))) return true;
            if (Raycast(src, dst, bounds.max, Vector3.up, out t, out impact))
                if (Intersect(impact, bounds, (AXIS.SELECT_Z | AXIS.Y))) return true;
            if (Raycast(src, dst, bounds.max, Vector3.forward, out t, out impact))
                if (Intersect(impact, bounds, (AXIS.Z | AXIS.Y))) return true;
        }
        // A miss reports t = MaxValue and impact = zero, the same values the plane test uses.
        t      = Single.MaxValue;
        impact = Vector3.zero;
        return false;
    }

}
