/*
 * The home menu. Init wires each button's click once, either to a UI state change or to a
 * RaceController entry. Activate runs each time the screen appears: it shows the screen, the score
 * header and the optional buttons. It then starts the intro drive behind the menu at once if
 * RaceController is ready, or subscribes PlayIntro to ReadyForIntro. PlayIntro and Deactivate both
 * unsubscribe, so a pending intro does not start after the screen has been left. Losing the
 * connection sends the player to the offline welcome, and Back asks to quit.
 */
using UnityEngine;

/// <summary>
/// The main menu over the featured race's track: the ways into the races, the cups, the track
/// selection, the profile, Facebook, the credits screen, the salary, a saved cup and the store.
/// </summary>
public class UIStateHome : IUIStateBehaviour
{
    public PRButton QuickRaceButton;
    public PRButton TutorialButton;
    public PRButton CupsButton;
    public PRButton TrackSelectionButton;
    public PRButton ProfileButton;
    public PRButton FacebookButton;
    public PRButton CreditsButton;
    public PRButton SalaryButton;
    public PRButton SavedCupButton;
    public PRButton StoreButton;
    public UILabel FeaturedRace;
    public ScoreHeader ScoreHeader;

    /// <summary>
    /// Handlers are added with +=, so Init must run once. A second call would make every click fire
    /// twice.
    /// </summary>
    public override void Init()
    {
        RaceController rc = GameController.RaceController;
        // Quick race and tutorial go straight to RaceController methods rather than through a
        // state change.
        QuickRaceButton.ButtonClicked += rc.EnterRandomOwnedRaceWithPromo;
        TutorialButton.ButtonClicked += rc.EnterTutorialRace;
        CupsButton.ButtonClicked += CupsClicked;
        TrackSelectionButton.ButtonClicked += TrackSelectionClicked;
        ProfileButton.ButtonClicked += ProfileClicked;
        FacebookButton.ButtonClicked += FacebookClicked;
        CreditsButton.ButtonClicked += CreditsClicked;
        SalaryButton.ButtonClicked += SalaryClicked;
        SavedCupButton.ButtonClicked += SavedCupClicked;
        StoreButton.ButtonClicked += StoreClicked;
    }

    private void CupsClicked()
    {
        GameController.UI.ChangeState(UIController.State.Tournaments);
    }

    private void TrackSelectionClicked()
    {
        GameController.UI.ChangeState(UIController.State.SelectTrack);
    }

    private void ProfileClicked()
    {
        GameController.UI.ChangeState(UIController.State.PlayerProfile);
    }

    private void FacebookClicked()
    {
        GameController.UI.ChangeState(UIController.State.ConnectingFacebook);
    }

    private void CreditsClicked()
    {
        GameController.UI.ChangeState(UIController.State.Credits);
    }

    private void SalaryClicked()
    {
        GameController.UI.ChangeState(UIController.State.SalaryTime);
    }

    private void SavedCupClicked()
    {
        GameController.UI.ChangeState(UIController.State.ContinueSavedCup);
    }

    private void StoreClicked()
    {
        GameController.UI.ChangeState(UIController.State.GetCredits);
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        ScoreHeader.Show();
        Career career = GameController.Career;
        FeaturedRace.text = GameController.Races.GetFeaturedRace().Name;
        // Optional buttons follow the current state. The connect button shows only while not
        // connected, salary only when zero seconds remain to the next one, and saved cup only when
        // a saved cup exists.
        FacebookButton.gameObject.SetActive(!career.IsConnectedToFacebook());
        SalaryButton.gameObject.SetActive(career.TimeToNextSalaryS() == 0);
        SavedCupButton.gameObject.SetActive(Tournament.SavedTournament() != null);

        RaceController rc = GameController.RaceController;
        if (rc.IsReadyForIntro())
            PlayIntro();
        else
            rc.ReadyForIntro += PlayIntro;
    }

    /// <summary>
    /// The featured race's reference ghosts drive behind the menu.
    /// </summary>
    private void PlayIntro()
    {
        RaceController rc = GameController.RaceController;
        // Removed first, so a later ReadyForIntro does not replay the intro. Removing a handler
        // that was never added does nothing in C#.
        rc.ReadyForIntro -= PlayIntro;
        rc.IntroCamera.SetIntroMode(rc.Track.GetStartLine());
        rc.PlayTrackIntro();
    }

    public override void Deactivate()
    {
        // Drops a pending intro subscription when the screen is left before the track is ready.
        GameController.RaceController.ReadyForIntro -= PlayIntro;
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        GameController.UI.ChangeState(UIController.State.QuitGame);
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        // Only going offline acts. Coming back online leaves the menu as it is.
        if (!isOnline)
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
    }
}
