using UnityEngine;

/// <summary>
/// The menu while the server can't be reached: practice races, which are kept only on the device,
/// and the credits screen. When the server is back, Home follows.
/// </summary>
public class UIStateOfflineWelcome : IUIStateBehaviour
{
    public PRButton PracticeButton;
    public PRButton CreditsButton;

    public override void Init()
    {
        PracticeButton.ButtonClicked += GameController.RaceController.EnterRandomOfflineRace;
        CreditsButton.ButtonClicked += CreditsClicked;
    }

    private void CreditsClicked()
    {
        GameController.UI.ChangeState(UIController.State.Credits);
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        GameController.UI.ChangeState(UIController.State.QuitGame);
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        if (isOnline)
            GameController.RaceController.EnterHomePlanet(UIController.State.Home);
    }
}
