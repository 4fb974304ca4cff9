using Holoville.HOTween;

/// <summary>
/// Tween parameters for the user interface, which keeps moving while the game is paused.
/// </summary>
public class UITweenParms : TweenParms
{
    public UITweenParms()
    {
        UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate);
    }
}
