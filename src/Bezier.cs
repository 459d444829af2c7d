/*
 * A quadratic Bezier curve defined by three control points.
 */
using UnityEngine;

public class Bezier
{
    private Vector3 p0 = Vector3.zero;
    private Vector3 p1 = Vector3.zero;
    private Vector3 p2 = Vector3.zero;

    public Bezier(Vector3 v0, Vector3 v1, Vector3 v2)
    {
        p0 = v0;
        p1 = v1;
        p2 = v2;
    }

    public Vector3 GetPointAtTime(float t)
    {
        float temp_t = Mathf.Max(t, 0.0f);
        temp_t = Mathf.Min(temp_t, 1.0f);

        float t2 = temp_t * temp_t;

        // These are the weights (1-t)², 2t(1-t) and t², with t clamped to 0..1; for example, t=0.5
        // gives 0.25, 0.5 and 0.25.
        float a0 = 1.0f - (2.0f * temp_t) + t2;
        float a1 = (2.0f * temp_t) - (2.0f * t2);
        float a2 = t2;

        return (a0 * p0) + (a1 * p1) + (a2 * p2);
    }
}
