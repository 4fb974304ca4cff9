/*
 * Shows the player's driver skill ranking and best-time ranking for the current race, first from
 * cached values and then from fresh results. Refresh subscribes a one-shot handler to each Career
 * change event before asking for a refresh; each handler updates its label and delta, then
 * unsubscribes itself.
 */
using UnityEngine;

/**
 * Class for displaying latest race ranking and the players driver skill ranking.
 */
public class RankingSummary : MonoBehaviour
{
    public UILabel RaceRanking;
    public UILabel SkillRanking;

    public DeltaLabel RaceRankingDelta;
    public DeltaLabel SkillRankingDelta;

    private int m_oldDriverRanking;
    private int m_oldRaceRanking;

    /**
     * Refresh this display.
     */
    public void Refresh()
    {
        RaceController rc = GameController.RaceController;
        // Driver ranking
        m_oldDriverRanking = rc.Career.CachedDriverRanking;
        // A cached ranking of 0 means none is known, so the label is left blank.
        if (m_oldDriverRanking == 0)
        {
            SkillRanking.text = string.Empty;
        }
        else
        {
            SkillRanking.text = m_oldDriverRanking.ToString();
        }
        // Subscribing before the request means a result raised during the refresh call would still
        // be caught.
        rc.Career.DriverRankingChanged += DriverRankingAvailable;
        rc.Career.RefreshDriverRanking();
        SkillRankingDelta.ActivateLabel();

        // Track race ranking
        m_oldRaceRanking = rc.Career.GetCachedBestTimeRanking(rc.CurrentRace.RaceId);
        if (m_oldRaceRanking == 0)
        {
            RaceRanking.text = string.Empty;
        }
        else
        {
            RaceRanking.text = m_oldRaceRanking.ToString();
        }
        rc.Career.BestTimeRankingChanged += RaceRankingAvailable;
        rc.Career.RefreshBestTimeRanking(rc.CurrentRace.RaceId);
        RaceRankingDelta.ActivateLabel();
    }

    public void DriverRankingAvailable(int ranking)
    {
        if (ranking == 0)
        {
            SkillRanking.text = "??";
            SkillRankingDelta.Hide();
        }
        else
        {
            // Example: an old rank of 12 and a new rank of 9 give a delta of -3.
            int delta = ranking - m_oldDriverRanking;
            // With no earlier driver ranking there is no baseline, so the change is shown as 0.
            if (m_oldDriverRanking == 0) { delta = 0; }
            SkillRanking.text = ranking.ToString();
            SkillRankingDelta.SetDelta(delta);
        }
        GameController.RaceController.Career.DriverRankingChanged -= DriverRankingAvailable;
    }

    public void RaceRankingAvailable(BestTimeRanking ranking)
    {
        // A null result shows ?? and hides the delta instead of showing a number.
        if (ranking == null)
        {
            RaceRanking.text = "??";
            RaceRankingDelta.Hide();
        }
        else
        {
            int delta = ranking.Ranking - m_oldRaceRanking;
            if (m_oldRaceRanking == 0) { delta = 0; }
            RaceRanking.text = ranking.Ranking.ToString();
            RaceRankingDelta.SetDelta(delta);
        }
        // After this unsubscribe, later ranking changes no longer update this display until
        // Refresh is called again.
        GameController.RaceController.Career.BestTimeRankingChanged -= RaceRankingAvailable;
    }
}
