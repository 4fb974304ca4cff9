using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tuning curve: straight lines between its points (x, value), in x order, held level before
/// the first and after the last.
/// </summary>
[Serializable]
public class Curve
{
    public List<Vector2> Points = new List<Vector2>();

    public float Value(float t)
    {
        if (Points.Count == 0)
            return 0f;
        if (t <= Points[0].x)
            return Points[0].y;
        for (int i = 1; i < Points.Count; i++)
        {
            Vector2 a = Points[i - 1], b = Points[i];
            if (t <= b.x)
                return b.x > a.x ? a.y + (b.y - a.y) * (t - a.x) / (b.x - a.x) : b.y;
        }
        return Points[Points.Count - 1].y;
    }
}
