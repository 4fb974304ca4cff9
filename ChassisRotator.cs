using UnityEngine;

public class ChassisRotator : MonoBehaviour {

    /**
     * This is totally a hack periord.
     * 
     * If a car slides it props forward (that's how the original version works)
     * and should be smoothed out. This will do the tricks. Probably.
     * 
     * The reason for making this separately, is that we want to see out separately
     * from engine where the chassis should be.
     */

    public Transform wheel;
    public Engine engine;


    void Update()
    {
        float angle = wheel.localEulerAngles.y;

        float factor = engine.limitVelocity * 2.0f;
        // For example, limitVelocity 0.25 gives 0.25, and 0.5 or more gives 1.
        factor = Mathf.Clamp01(factor * factor);

        // Maps wheel yaw 0..360 to signed degrees, for example 350 to -10.
        angle = angle < (360f - angle) ? Mathf.Min(angle, 360f - angle) : -Mathf.Min(angle, 360f - angle);

        // The roll uses the unsigned yaw, not the signed angle.
        transform.localEulerAngles = new Vector3(0, (factor) * angle, -wheel.localEulerAngles.y);
    }

}
