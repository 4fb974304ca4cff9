using UnityEngine;

/// <summary>
/// Marks a child of a Spline as one of the points the curve passes through.
/// </summary>
public class SplineNode : MonoBehaviour
{
}
