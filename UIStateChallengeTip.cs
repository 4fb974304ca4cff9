/*
 * Shows a tip before the daily challenge: Activate records in PlayerPrefs that the tip was shown,
 * and Continue or Back enters the daily challenge for the current race, sets it up and moves to
 * the race countdown.
 */
using UnityEngine;

public class UIStateChallengeTip : IUIStateBehaviour {

    public PRButton ContinueButton;
    public ScoreHeader ScoreHeader;

    public override void Init() {
        ContinueButton.ButtonClicked += ContinueClicked;
    }

    private void ContinueClicked() {
        var raceController = GameController.RaceController;
        raceController.Career.EnterDailyChallenge(raceController.CurrentRace.RaceId);
        raceController.SetupDailyChallenge();
        GameController.UI.ChangeState(UIController.State.RaceCountdown);
    }

    public override void Activate() {
        PlayerPrefs.SetInt("challengeTipShown", 1);
        PlayerPrefs.Save();
        gameObject.SetActive(true);
        ScoreHeader.Hide();
    }

    public override void Deactivate() {
        gameObject.SetActive(false);
    }

    public override void Back() {
        ContinueClicked();
    }

    public override void ConnectionStateChanged(bool isOnline) {
        if (!isOnline) {
            // Going offline leaves for the offline welcome screen without resetting the race.
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
    }


}
