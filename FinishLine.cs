using UnityEngine;

/// <summary>
/// The finish line: the player's vehicle driving through raises FinishLineTrigger with the time
/// it crossed before the physics step noticed, and a display over the line shows the laps left.
/// </summary>
public class FinishLine : MonoBehaviour
{
    public delegate void OnFinishLineTrigger(float timeFix);
    public event OnFinishLineTrigger FinishLineTrigger;

    public UILabel LapDisplay;
    public CheckpointTriggerEffect Effect;

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.tag != "Player")
            return;
        // The vehicle is already past the line by up to one step of its speed; the time that took
        // is given back, within one physics step.
        float timeFix = 0f;
        Rigidbody body = hit.attachedRigidbody;
        float speed = body == null ? 0f : Mathf.Abs(Vector3.Dot(body.velocity, transform.forward));
        if (speed > 10f)
        {
            float past = Mathf.Abs(Vector3.Dot(hit.transform.position - transform.position, transform.forward));
            timeFix = Mathf.Min(past / speed, Time.fixedDeltaTime);
        }
        if (FinishLineTrigger != null)
            FinishLineTrigger(timeFix);
    }

    /// <summary>
    /// A counted crossing: the line flashes.
    /// </summary>
    public void FinishLineTriggered()
    {
        if (Effect != null)
            Effect.Launch();
    }

    public void SetLapDisplay(string text)
    {
        LapDisplay.text = text;
    }
}
