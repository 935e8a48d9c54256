// Stand-in for the Spline asset family (Spline, SplineNode, SplineSegment, SplineUtils): a path
// through the spline's node children, straight from node to node. Parameters run from 0 to 1 along
// the path's length; converting between distance and parameter does not clamp.
using System.Linq;
using UnityEngine;

/// <summary>
/// Each spline query except WrapValue re-reads the node children, inactive ones included, in
/// hierarchy order, and places each node at its running distance over the total length, so nodes 0,
/// 3 and 4 units apart sit at 0, 0.75 and 1. A parameter picks the segment whose end it doesn't
/// pass, and position and customValue blend linearly inside it, while GetClosestPointParam projects
/// the point onto every piece and keeps the nearest.
/// </summary>
public class SplineNode : MonoBehaviour
{
    public float customValue;
    public Vector3 Position => transform.position;
    public Quaternion Rotation => transform.rotation;
}

public class SplineSegment
{
    readonly float start, end;

    internal SplineSegment(SplineNode startNode, SplineNode endNode, float start, float end)
    {
        StartNode = startNode;
        EndNode = endNode;
        this.start = start;
        this.end = end;
    }

    public SplineNode StartNode { get; }
    public SplineNode EndNode { get; }

    public float ConvertSplineToSegmentParamter(float param) => end > start ? (param - start) / (end - start) : 0;
}

public class Spline : MonoBehaviour
{
    SplineNode[] Nodes => gameObject.GetComponentsInChildren<SplineNode>(true);

    // The parameter where each node lies, by its distance along the path.
    float[] NodeParams(SplineNode[] nodes)
    {
        var at = new float[nodes.Length];
        for (int i = 1; i < nodes.Length; i++) at[i] = at[i - 1] + Vector3.Distance(nodes[i - 1].Position, nodes[i].Position);
        float length = at.Length > 0 ? at[at.Length - 1] : 0;
        return at.Select(d => length > 0 ? d / length : 0).ToArray();
    }

    public float Length
    {
        get
        {
            SplineNode[] n = Nodes;
            return Enumerable.Range(1, System.Math.Max(0, n.Length - 1)).Sum(i => Vector3.Distance(n[i - 1].Position, n[i].Position));
        }
    }

    int SegmentIndex(float[] at, float param)
    {
        int i = 0;
        while (i < at.Length - 2 && param > at[i + 1]) i++;
        return i;
    }

    public SplineSegment GetSplineSegment(float param)
    {
        SplineNode[] n = Nodes;
        float[] at = NodeParams(n);
        int i = SegmentIndex(at, param);
        return new SplineSegment(n[i], n[System.Math.Min(i + 1, n.Length - 1)], at[i], at[System.Math.Min(i + 1, n.Length - 1)]);
    }

    float Local(SplineSegment s, float param) => Mathf.Clamp01(s.ConvertSplineToSegmentParamter(param));

    public Vector3 GetPositionOnSpline(float param)
    {
        SplineSegment s = GetSplineSegment(Mathf.Clamp01(param));
        return Vector3.Lerp(s.StartNode.Position, s.EndNode.Position, Local(s, Mathf.Clamp01(param)));
    }

    public Vector3 GetTangentToSpline(float param)
    {
        SplineSegment s = GetSplineSegment(Mathf.Clamp01(param));
        return (s.EndNode.Position - s.StartNode.Position).normalized;
    }

    public Quaternion GetOrientationOnSpline(float param) => Quaternion.LookRotation(GetTangentToSpline(param));

    public float GetCustomValueOnSpline(float param)
    {
        SplineSegment s = GetSplineSegment(Mathf.Clamp01(param));
        float t = Local(s, Mathf.Clamp01(param));
        return s.StartNode.customValue + (s.EndNode.customValue - s.StartNode.customValue) * t;
    }

    // The parameter of the point on the path nearest to the given point, found exactly on each
    // straight piece.
    public float GetClosestPointParam(Vector3 point, int iterations = 5)
    {
        SplineNode[] n = Nodes;
        float[] at = NodeParams(n);
        float best = 0, bestDistance = float.MaxValue;
        for (int i = 0; i + 1 < n.Length; i++)
        {
            Vector3 a = n[i].Position, ab = n[i + 1].Position - a;
            float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude) : 0;
            float d = Vector3.Distance(point, a + ab * t);
            if (d < bestDistance)
            {
                bestDistance = d;
                best = at[i] + (at[i + 1] - at[i]) * t;
            }
        }
        return best;
    }

    public float ConvertNormalizedParameterToDistance(float param) => param * Length;
    public float ConvertDistanceToNormalizedParameter(float distance) => Length > 0 ? distance / Length : 0;
}

namespace SplineUtilities
{
    public static class SplineUtils
    {
        public static float WrapValue(float v, float start, float end, WrapMode wMode)
        {
            switch (wMode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(v - start, end - start);
                case WrapMode.PingPong: return start + Mathf.PingPong(v - start, end - start);
                default: return Mathf.Clamp(v, start, end);
            }
        }
    }
}
