using UnityEngine;

/// <summary>
/// A label for a race time or a gap, in the game's time formats.
/// </summary>
public class TimeLabel : MonoBehaviour
{
    public UILabel Label;

    public void SetTime(float time)
    {
        Label.text = TimeFormatter.FormatTime(time);
    }

    public void ResetTime()
    {
        Label.text = "--.---";
    }

    public void SetEmpty()
    {
        Label.text = string.Empty;
    }

    public void SetDeltaTime(float delta)
    {
        Label.text = TimeFormatter.FormatDeltaTime(delta);
    }

    public void SetDeltaLaps(int laps)
    {
        Label.text = TimeFormatter.FormatDeltaLaps(laps);
    }
}
