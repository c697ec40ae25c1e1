// Stand-in for a third-party spline asset (class Spline): a working curve (Catmull-Rom) through its nodes, written from
// its callers in src/: a position and an orientation along the curve, a custom value between the nodes' values and a
// closest-point search. Parameter 0 is the first node, 1 the last.
using UnityEngine;

public class Spline : MonoBehaviour
{
    public Transform[] nodes = new Transform[0];
    public float[] customValues = new float[0];

    float Segment(float param, out int index)
    {
        float s = Mathf.Clamp01(param) * (nodes.Length - 1);
        index = Mathf.Clamp((int)s, 0, Mathf.Max(nodes.Length - 2, 0));
        return s - index;
    }

    Vector3 Node(int i) => nodes[Mathf.Clamp(i, 0, nodes.Length - 1)].position;

    public Vector3 GetPositionOnSpline(float param)
    {
        if (nodes.Length < 2) return nodes.Length == 1 ? Node(0) : transform.position;
        float u = Segment(param, out int i);
        Vector3 p0 = Node(i - 1), p1 = Node(i), p2 = Node(i + 1), p3 = Node(i + 2);
        return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
    }

    public Quaternion GetOrientationOnSpline(float param)
    {
        const float h = 0.001f;
        Vector3 tangent = GetPositionOnSpline(Mathf.Min(param + h, 1)) - GetPositionOnSpline(Mathf.Max(param - h, 0));
        return Quaternion.LookRotation(tangent);
    }

    public float GetCustomValueOnSpline(float param)
    {
        if (customValues.Length == 0) return 0;
        float u = Segment(param, out int i);
        float a = customValues[Mathf.Clamp(i, 0, customValues.Length - 1)], b = customValues[Mathf.Clamp(i + 1, 0, customValues.Length - 1)];
        return Mathf.Lerp(a, b, u);
    }

    public float GetClosestPointParam(Vector3 point, int iterations) => GetClosestPointParam(point, iterations, 0, 1);

    /// <summary>Samples the range, then narrows it around the best sample once per iteration.</summary>
    public float GetClosestPointParam(Vector3 point, int iterations, float start, float end)
    {
        const int samples = 10;
        float best = start;
        for (int it = 0; it < Mathf.Max(iterations, 1); it++)
        {
            float step = (end - start) / samples, bestDistance = float.MaxValue;
            for (int k = 0; k <= samples; k++)
            {
                float t = start + step * k, d = (GetPositionOnSpline(t) - point).magnitude;
                if (d < bestDistance) { bestDistance = d; best = t; }
            }
            start = Mathf.Max(best - step, 0);
            end = Mathf.Min(best + step, 1);
        }
        return best;
    }
}
