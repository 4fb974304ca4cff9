using UnityEngine;

/// <summary>
/// The vehicle's drive state beside its thrusters: outside forces such as boosters push it,
/// limitVelocity tells how much of its speed goes sideways, 0 when driving straight, 1 when all
/// of it slides, and VehicleEvents is given the velocity before each physics step, against which
/// it measures hits.
/// </summary>
public class Engine : MonoBehaviour
{
    public Vector3 environmentForce;
    public float limitVelocity;

    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body == null)
            return;
        body.AddForce(environmentForce, ForceMode.Acceleration);
        float speed = body.velocity.magnitude;
        limitVelocity = speed > 0.01f ? Mathf.Abs(Vector3.Dot(body.velocity, transform.right)) / speed : 0f;
        VehicleEvents events = GetComponent<VehicleEvents>();
        if (events != null)
            events.PreviousVelocity = body.velocity;
    }

    public Vector3 VehicleUp()
    {
        return transform.up;
    }
}
