using UnityEngine;

/// <summary>
/// Shown while SceneLoader brings in a planet and a track: the race controller switches to each as
/// it arrives, and once the track is there the screen the load was for follows.
/// </summary>
public class UIStateLoading : IUIStateBehaviour
{
    public UILabel Status;

    public override void Init()
    {
        SceneLoader.PlanetLoaded += PlanetLoaded;
        SceneLoader.TrackLoaded += TrackLoaded;
    }

    private void PlanetLoaded()
    {
        GameController.RaceController.SwitchPlanet();
    }

    private void TrackLoaded()
    {
        GameController.RaceController.SwitchTrack();
        GameController.UI.ChangeState(SceneLoader.NextState);
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        Status.text = "Loading";
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        // A load can't be left halfway.
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        // The screen after the load hears of the connection.
    }
}
