/*
 * Result screen after a cup finishes. Activate shows a medal and its credit reward for positions
 * below 4, or else the finishing place and a retry price, and adds the cup credits to the career.
 * Continue, Back to map and Back all clean up the race and tournament and open the tournament
 * list; Retry pays the node price and restarts the same cup, or opens the credit screen when the
 * payment fails.
 */
using UnityEngine;

public class UIStateCupScore : IUIStateBehaviour {

    public PRButton ContinueButton;
    public PRButton BackToMapButton;
    public PRButton RetryButton;

    public ScoreHeader ScoreHeader;

    public GameObject MedalRoot;
    public GameObject NoMedalRoot;

    public UILabel RetryPrice;
    public UILabel RewardAmount;
    public NumberLabel BadFinish;
    public UISprite MedalFinish;

    public override void Init() {
        ContinueButton.ButtonClicked += BackToMap;
        BackToMapButton.ButtonClicked += BackToMap;
        RetryButton.ButtonClicked += RetryClicked;
    }

    private void BackToMap() {
        var raceController = GameController.RaceController;
        raceController.CleanupRace();
        raceController.CleanupTournament();
        GameController.UI.ChangeState(UIController.State.Tournaments);
    }

    private void RetryClicked() {
        var raceController = GameController.RaceController;
        var career = raceController.Career;

        // When UseCredits returns false no cleanup happens and the finished cup stays current.
        if (career.UseCredits(Scoring.NodePrice(raceController.CurrentTournament.Parameters))) {
            // The new tournament is built from the current one's parameters before the cleanup
            // calls run.
            var newTournament = new Tournament(raceController.CurrentTournament.Parameters, career);

            raceController.CleanupRace();
            raceController.CleanupTournament();

            raceController.SetCurrentTournament(newTournament);
            raceController.EnterTournament();
            raceController.CurrentTournament.Save();
            raceController.EnterTournamentRace();
        } else {
            GameController.UI.ChangeState(UIController.State.GetCredits);
        }
    }

    public override void Activate() {
        gameObject.SetActive(true);
        ScoreHeader.Hide();

        // Indexed by finishing position, so position 2 selects "2nd_medal"; index 0 maps to
        // "number_0".
        string[] medals = { "number_0", "1st_medal", "2nd_medal", "3rd_medal" };

        RaceController raceController = GameController.RaceController;
        if (raceController.CurrentTournament.Position < 4) {
            MedalRoot.SetActive(true);
            NoMedalRoot.SetActive(false);
            MedalFinish.spriteName = medals[raceController.CurrentTournament.Position];
            RewardAmount.text = Scoring.GetCupNodeCredits(raceController.CurrentTournament).ToString();
        } else {
            MedalRoot.SetActive(false);
            NoMedalRoot.SetActive(true);
            BadFinish.SetData(raceController.CurrentTournament.Position, raceController.CurrentTournament.ParticipantCount, false, true);
            RetryPrice.text = Scoring.NodePrice(raceController.CurrentTournament.Parameters).ToString();
        }


        Debug.Log("TODO: Add cup credits even if player skips the UI");
        // Credits are added on every activation, whatever the finish, including when the no-medal
        // panel is shown.
        raceController.Career.AddCredits(Scoring.GetCupNodeCredits(raceController.CurrentTournament));
    }

    public override void Deactivate() {
        gameObject.SetActive(false);
    }

    public override void Back() {
        BackToMap();
    }

    public override void ConnectionStateChanged(bool isOnline) {
        if (!isOnline) {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
    }

}
