/*
 * Result screen for a daily challenge. Activate shows the finishing place among the ghost cars
 * plus the player, plays the race outro and sends two ranking requests, one for the player's race
 * time and one for a time of 999999. Each reply fills in its count, and the credit reward is
 * granted once both the rank and the total are known. After OutroCaptureDuration seconds
 * StopCapture ends recording, cleans up the race and reveals the delayed content; Continue and
 * Back finish the outro and open track selection.
 */
using UnityEngine;

public class UIStateDailyChallengeScore : IUIStateBehaviour {

    public PRButton ContinueButton;

    public ScoreHeader ScoreHeader;

    public GameObject DelayedShow;

    public float OutroCaptureDuration;

    public NumberLabel FinishPosition;
    public BigNumberLabel Reward;
    public BigNumberLabel Faster;
    public BigNumberLabel Slower;

    /// <summary>
    /// Player rank and total entry count from the two replies; Activate resets both to 0.
    /// </summary>
    private int m_ranking;
    private int m_total;

    public override void Init() {
        ContinueButton.ButtonClicked += ToTrackSelection;
    }

    private void ToTrackSelection() {
        var raceController = GameController.RaceController;
        raceController.CompleteRaceOutro();
        GameController.UI.ChangeState(UIController.State.SelectTrack);
    }

    private void MedalFinishConfig() {
        DelayedShow.SetActive(true);
    }

    private void RaceRankingAvailable(BestTimeRanking ranking) {

        Faster.gameObject.SetActive(true);

        if (ranking == null) {
            // A null reply records 99999, which is nonzero, so the reward can still be granted
            // once the total arrives.
            Faster.SetData(99999);
            m_ranking = 99999;
        } else {
            Debug.Log("Ranking " + ranking.Ranking);
            // The number of faster players is one less than the rank: rank 12 shows 11.
            Faster.SetData(ranking.Ranking - 1);
            m_ranking = ranking.Ranking;
        }

        GameController.RaceController.Career.BestTimeRankingChanged -= RaceRankingAvailable;

        // Grants only if the total has already arrived; otherwise TotalTimesAvailable grants it.
        if (m_total > 0) {
            GrantReward();
        }
    }

    /// <summary>
    /// Slower is the total minus the cached player rank; for example, 200 minus 12 gives 188. The
    /// reward needs both the ranking and the total, so whichever request finishes last grants it.
    /// </summary>
    public void TotalTimesAvailable(BestTimeRanking ranking) {
        var raceController = GameController.RaceController;

        Slower.gameObject.SetActive(true);

        if (ranking == null) {
            Slower.SetData(99999);
            m_total = 99999;
        } else {
            Debug.Log("Total " + ranking.Ranking);
            Slower.SetData(ranking.Ranking - raceController.Career.GetCachedBestTimeRanking(raceController.CurrentRace.RaceId));
            m_total = ranking.Ranking;
        }

        if (m_ranking > 0) {
            GrantReward();
        }
    }

    private void GrantReward() {
        var raceController = GameController.RaceController;
        // The amount depends on the stored rank, the total and the player's XP level, and is both
        // credited and shown.
        var dailyChallengeReward = Scoring.GetDailyChallengeReward(m_ranking, m_total, raceController.Career.XPLevel);
        raceController.Career.AddCredits(dailyChallengeReward);
        Reward.SetData(dailyChallengeReward);
    }

    public override void Activate() {
        gameObject.SetActive(true);
        ScoreHeader.Hide();

        DelayedShow.SetActive(false);

        // Both counts stay hidden until their requests complete; ranks start at 1, so 0 is not
        // yet known.
        Faster.gameObject.SetActive(false);
        Slower.gameObject.SetActive(false);
        m_ranking = 0;
        m_total = 0;

        var raceController = GameController.RaceController;
        FinishPosition.SetData(
            raceController.CurrentRaceResults.LatestPosition,
            raceController.RaceGhostCars.Count + 1, true, true);

        CloudStorage.RequestHandle<BestTimeRanking> ranking = CloudStorage.LoadBestTimeRanking(
            raceController.CurrentRace.RaceId, raceController.CurrentRace.RaceTime);
        ranking.OnRequestComplete += RaceRankingAvailable;

        CloudStorage.RequestHandle<BestTimeRanking> totalRanking = CloudStorage.LoadBestTimeRanking(
            raceController.CurrentRace.RaceId, 999999.0f);
        totalRanking.OnRequestComplete += TotalTimesAvailable;

        raceController.PlayRaceOutro();
        // Invoke calls StopCapture by name after OutroCaptureDuration seconds, so the method name
        // must match this string.
        Invoke("StopCapture", OutroCaptureDuration);
    }

    void StopCapture() {
        AudioManager.PlaySfx("medal_earned");

        var raceController = GameController.RaceController;
        raceController.StopCapturing(null);
        raceController.CleanupRace();

        MedalFinishConfig();
    }

    public override void Deactivate() {
        gameObject.SetActive(false);
    }

    public override void Back() {
        ToTrackSelection();
    }

    public override void ConnectionStateChanged(bool isOnline) {
        if (!isOnline) {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
    }
}
