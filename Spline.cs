using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Catmull-Rom curve through the positions of its SplineNode children, in child order. The
/// parameter runs from 0 at the first node to 1 at the last, each segment taking an equal share.
/// </summary>
public class Spline : MonoBehaviour
{
    private SplineNode[] m_nodes;
    private float m_length = -1;

    public SplineNode[] SplineNodes
    {
        get
        {
            if (m_nodes == null)
                UpdateSpline();
            return m_nodes;
        }
    }

    /// <summary>
    /// The length along the curve, measured when the nodes were last taken.
    /// </summary>
    public float Length
    {
        get
        {
            if (m_length < 0)
                UpdateSpline();
            return m_length;
        }
    }

    /// <summary>
    /// Takes the nodes again and measures the length; call it after moving or adding nodes.
    /// </summary>
    public void UpdateSpline()
    {
        List<SplineNode> nodes = new List<SplineNode>();
        foreach (Transform child in transform)
        {
            SplineNode node = child.GetComponent<SplineNode>();
            if (node != null)
                nodes.Add(node);
        }
        m_nodes = nodes.ToArray();
        m_length = ConvertNormalizedParameterToDistance(1f);
    }

    public GameObject AddSplineNode()
    {
        GameObject go = new GameObject("SplineNode" + SplineNodes.Length);
        go.transform.parent = transform;
        if (m_nodes.Length > 0)
            go.transform.position = m_nodes[m_nodes.Length - 1].transform.position;
        go.AddComponent<SplineNode>();
        UpdateSpline();
        return go;
    }

    // Before the first and after the last node the curve goes on straight, as if one more node
    // stood there.
    private Vector3 Node(int i)
    {
        int last = SplineNodes.Length - 1;
        if (i < 0)
            return 2f * Node(0) - Node(1);
        if (i > last)
            return 2f * Node(last) - Node(last - 1);
        return m_nodes[i].transform.position;
    }

    public Vector3 GetPositionOnSpline(float param)
    {
        int count = SplineNodes.Length;
        if (count < 2)
            return count == 1 ? Node(0) : transform.position;
        float f = Mathf.Clamp01(param) * (count - 1);
        int i = Mathf.Min(Mathf.FloorToInt(f), count - 2);
        float t = f - i;
        Vector3 p0 = Node(i - 1), p1 = Node(i), p2 = Node(i + 1), p3 = Node(i + 2);
        return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
    }

    /// <summary>
    /// The unit direction of the curve at the parameter.
    /// </summary>
    public Vector3 GetTangentToSpline(float param)
    {
        const float step = 0.001f;
        float a = Mathf.Clamp01(param - step), b = Mathf.Clamp01(param + step);
        return (GetPositionOnSpline(b) - GetPositionOnSpline(a)).normalized;
    }

    /// <summary>
    /// The distance along the curve from its start to the parameter.
    /// </summary>
    public float ConvertNormalizedParameterToDistance(float param)
    {
        int steps = Mathf.Max(1, SplineNodes.Length * 16);
        float distance = 0;
        Vector3 previous = GetPositionOnSpline(0);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 p = GetPositionOnSpline(param * i / steps);
            distance += (p - previous).magnitude;
            previous = p;
        }
        return distance;
    }

    /// <summary>
    /// The parameter between start and end whose point is nearest: a search in steps, then each of
    /// the iterations searches around the best one in steps ten times finer.
    /// </summary>
    public float GetClosestPointParam(Vector3 point, int iterations, float start, float end, float step)
    {
        return Closest(u => (GetPositionOnSpline(u) - point).sqrMagnitude, iterations, start, end, step);
    }

    public float GetClosestPointParamToRay(Ray ray, int iterations, float start, float end, float step)
    {
        return Closest(u => Vector3.Cross(ray.direction, GetPositionOnSpline(u) - ray.origin).sqrMagnitude, iterations, start, end, step);
    }

    private static float Closest(System.Func<float, float> distance, int iterations, float start, float end, float step)
    {
        start = Mathf.Clamp01(start);
        end = Mathf.Clamp01(end);
        float best = start;
        float bestDistance = distance(start);
        for (int i = 0; i <= iterations; i++)
        {
            for (float u = start; u <= end + step * 0.5f; u += step)
            {
                float d = distance(Mathf.Min(u, end));
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = Mathf.Min(u, end);
                }
            }
            start = Mathf.Clamp01(best - step);
            end = Mathf.Clamp01(best + step);
            step *= 0.1f;
        }
        return best;
    }
}
