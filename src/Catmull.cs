/*
 * A Catmull-Rom spline segment from p1 to p2, with p0 and p3 acting as neighbours; t is clamped to
 * 0..1.
 */
using UnityEngine;

public class Catmull
{
    private Vector3 p0 = Vector3.zero;
    private Vector3 p1 = Vector3.zero;
    private Vector3 p2 = Vector3.zero;
    private Vector3 p3 = Vector3.zero;

    public Catmull(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        p0 = v0;
        p1 = v1;
        p2 = v2;
        p3 = v3;
    }

    public Vector3 GetPointAtTime(float t)
    {
        float temp_t = Mathf.Max(t, 0.0f);
        temp_t = Mathf.Min(temp_t, 1.0f);

        Vector3 a = 2.0f * p1;
        Vector3 b = (-p0 + p2);
        Vector3 c = 2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3;
        Vector3 d = (-p0 + 3.0f * p1 - 3.0f * p2 + p3);
        float t2 = temp_t * temp_t;

        // This is the half-scaled cubic form, so t=0 returns p1 and t=1 returns p2.
        return (a + b * temp_t + c * t2 + d * temp_t * t2) * 0.5f;
    }

    public Vector3 GetPointAtTime(Vector3 target_pos, float t)
    {
        // This overwrites p2 for good, so later calls of either overload use the new end point.
        p2 = target_pos;
        return GetPointAtTime(t);
    }
}
