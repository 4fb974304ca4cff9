using UnityEngine;

/// <summary>
/// Finds the ground nearest a point, looking down along the hint from a little above the point.
/// </summary>
public static class ClosestSurfaceFinder
{
    private const float LookFrom = 10f;
    private const float LookRange = 100f;

    /// <summary>
    /// Each of the iterations looks down along the normal the previous one found. Without a hit,
    /// the point and the hint come back and the answer is false.
    /// </summary>
    public static bool GetSurface(out Vector3 position, out Vector3 normal, Vector3 point, int iterations, Vector3 hint)
    {
        position = point;
        normal = hint.sqrMagnitude > 0 ? hint.normalized : Vector3.up;
        bool found = false;
        for (int i = 0; i < iterations; i++)
        {
            RaycastHit hit;
            if (!Physics.Raycast(new Ray(point + normal * LookFrom, -normal), out hit, LookRange))
                break;
            position = hit.point;
            normal = hit.normal;
            found = true;
        }
        return found;
    }
}
