using UnityEngine;

/// <summary>
/// Moves its object along the spline, facing along it. passedTime is the spline parameter, 0 to 1,
/// and speed is its growth per second for each unit of the spline's length, so a speed of
/// 1 / Length covers the whole spline in a second. It stops at the end.
/// </summary>
public class SplineAnimator : MonoBehaviour
{
    public Spline Spline;
    public float speed;
    public float passedTime;

    void Update()
    {
        passedTime = Mathf.Min(1f, passedTime + speed * Spline.Length * Time.deltaTime);
        transform.position = Spline.GetPositionOnSpline(passedTime);
        Vector3 tangent = Spline.GetTangentToSpline(passedTime);
        if (tangent != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(tangent, transform.up);
    }
}
