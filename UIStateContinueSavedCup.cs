/*
 * Offers to resume a saved cup. Continue makes the saved tournament current, enters it and then
 * its race, in that order; Dismiss deletes the save and opens the tournament list; Back goes Home
 * and leaves the save in place.
 */
using UnityEngine;

public class UIStateContinueSavedCup : IUIStateBehaviour {

    public PRButton ContinueButton;

    public PRButton DismissButton;

    public ScoreHeader ScoreHeader;

    public override void Init() {
        ContinueButton.ButtonClicked += ContinueClicked;
        DismissButton.ButtonClicked += DismissClicked;
    }

    private void ContinueClicked() {
        GameController.RaceController.SetCurrentTournament(Tournament.SavedTournament());
        GameController.RaceController.EnterTournament();
        GameController.RaceController.EnterTournamentRace();

    }

    private void DismissClicked() {
        Tournament.DiscardSavedTournament();
        GameController.UI.ChangeState(UIController.State.Tournaments);
    }

    public override void Activate() {
        gameObject.SetActive(true);
        ScoreHeader.Hide();
    }

    public override void Deactivate() {
        gameObject.SetActive(false);
    }

    public override void Back() {
        GameController.UI.ChangeState(UIController.State.Home);
    }

    public override void ConnectionStateChanged(bool isOnline) {
        // Only loss of connection is handled; regaining it changes nothing here.
        if (!isOnline) {
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
    }

}
