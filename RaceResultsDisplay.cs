/*
 * Builds the post-race results list: Refresh clears earlier rows and walks the ghost cars in
 * order, slotting the player's row in at their finishing position. It then adds did-not-start rows
 * for tournament participants, sets the title and starts AnimateRows. Each row comes from
 * SpawnResult already hidden, and m_results keeps them in display order so AnimateRows can reveal
 * them one by one. Ghost gaps come from GetGhostGap, which shows laps down when a ghost finished
 * fewer laps and a time difference otherwise. Show and Hide only drive the panel's slider.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class RaceResultsDisplay : MonoBehaviour
{
    public GameObject ResultDelegatePrefab;

    public UIGrid ResultGrid;
    public UIScrollView ScrollView;
    public UILabel Title;

    public ObjectSlider Animator;

    /// <summary>
    /// Rows spawned by the last Refresh, in display order; AnimateRows reveals them in this order
    /// and the next Refresh destroys them.
    /// </summary>
    private List<GameObject> m_results;

    public void Show()
    {
        Animator.Show();
    }

    public void Hide()
    {
        Animator.Hide();
    }

    public void Refresh()
    {
        if (m_results == null)
        {
            m_results = new List<GameObject>();
        }

        m_results.DestroyAndClear();

        ResultGrid.Reposition();
        ScrollView.ResetPosition();

        // Will build local list of results here:
        RaceController rc = GameController.RaceController;

        // Missing race data leaves the grid empty, with no title change and no animation.
        if (rc.CurrentRace == null || rc.CurrentRaceResults == null ||
            rc.RaceGhostCars == null)
        {
            return;
        }

        int position = 1;

        RaceResultsSnapshot playerData = rc.CurrentRaceResults;

        // Get best time
        float bestRaceTime = rc.CurrentRace.RaceTime;
        // Only the first ghost is compared, so the winner time is the smaller of the player's time
        // and ghost 0's time; every later gap is measured from it.
        if (rc.RaceGhostCars.Count > 0 && rc.RaceGhostCars[0].RaceTime < bestRaceTime)
        {
            bestRaceTime = rc.RaceGhostCars[0].RaceTime;
        }
        foreach (RaceData car in rc.RaceGhostCars)
        {
            // Example: with two ghosts and LatestPosition 2, ghost 0 is added at 1, then the
            // player at 2, then ghost 1 at 3.
            if (position == playerData.LatestPosition)
            {
                if (position == 1)
                {
                    m_results.Add(SpawnResult(position, rc.Career.PlayerName, rc.Career.Flag,
                        TimeFormatter.FormatTime(rc.CurrentRace.RaceTime), true));
                }
                else
                {
                    m_results.Add(SpawnResult(position, rc.Career.PlayerName, rc.Career.Flag,
                        playerData.GetGapString(), true));
                }
                position++;
            }

            if (position == 1)
            {
                // First result!, only print race time
                m_results.Add(SpawnResult(position, car.PlayerName,
                    car.Flag, TimeFormatter.FormatTime(car.RaceTime), false));
            }
            else
            {
                m_results.Add(SpawnResult(position, car.PlayerName,
                    car.Flag, GetGhostGap(car, bestRaceTime), false));
            }

            position++;
        }

        // If the loop never reached LatestPosition, the row count equals the ghost count and the
        // player is appended at LatestPosition; for example, two ghosts and LatestPosition 3 give
        // rows 1 and 2, then the player at 3.
        if (rc.RaceGhostCars.Count == 0)
        {
            // No ghosts, the player is the only result
            m_results.Add(SpawnResult(position, rc.Career.PlayerName, rc.Career.Flag,
                TimeFormatter.FormatTime(rc.CurrentRace.RaceTime), true));
        }
        else if (m_results.Count == rc.RaceGhostCars.Count)
        {
            // Player finished behind all ghosts
            m_results.Add(SpawnResult(playerData.LatestPosition, rc.Career.PlayerName,
                rc.Career.Flag, playerData.GetGapString(), true));
        }

        // DNS numbering continues right after the finishers.
        SpawnDNSGhosts(m_results.Count + 1);

        ResultGrid.Reposition();
        ScrollView.ResetPosition();

        // Hide rows above view
        ScrollView.MoveRelative(50f * Vector3.up);

        // Go back to non-race state (including destroying ghost objects)
        GameController.RaceController.CleanupRace();

        if (rc.IsTournament)
        {
            // RaceIndex is zero-based here, so index 0 shows as Race 1 of the total.
            int raceIndex = rc.CurrentTournament.RaceIndex(rc.CurrentRace.RaceId) + 1;
            Title.text = "Race " + raceIndex.ToString() + "/" + rc.CurrentTournament.TotalRaceCount.ToString() + " results:";
        }
        else
        {
            if (rc.CurrentRace.IsOfficial)
            {
                Title.text = "Race results:";
            }
            else
            {
                Title.text = "Practice results:";
            }
        }
        // This will animate (scroll) the results rows in
        StartCoroutine(AnimateRows());
    }

    void SpawnDNSGhosts(int startingPos)
    {
        RaceController rc = GameController.RaceController;

        int position = startingPos;
        // Get ids that did not start this race

        if (rc.IsTournament && startingPos <= rc.CurrentTournament.ParticipantStates.Count)
        {
            foreach (TournamentParticipant p in rc.CurrentTournament.ParticipantStates)
            {
                // Participants matching neither the player nor any ghost get a DNS row.
                if (!DidStart(p.Id))
                {
                    m_results.Add(SpawnResult(position++, p.Name, p.Flag, "DNS", false));
                }
            }
        }
    }

    IEnumerator<object> AnimateRows()
    {
        AudioManager.PlaySfxLoop("score_in", 0.5f);
        foreach (GameObject go in m_results)
        {
            // Each row appears 0.2 seconds after the previous one while the looped sound plays.
            yield return new WaitForSeconds(0.2f);
            go.GetComponent<ObjectSlider>().Show();
        }
        AudioManager.StopSfxLoop("score_in", 2f);
        Debug.Log("Stopping score roll naturally.");
    }

    void OnDisable()
    {
        Debug.Log("Stopping score roll from disable.");
        // Stops the loop even when AnimateRows has not reached its own stop call before the object
        // is disabled.
        AudioManager.StopSfxLoop("score_in", 2f);
    }

    bool DidStart(string playerId)
    {
        if (playerId == GameController.RaceController.Career.PlayerId)
        {
            return true;
        }
        foreach (RaceData ghost in GameController.RaceController.RaceGhostCars)
        {
            if (ghost.PlayerId == playerId)
            {
                return true;
            }
        }
        return false;
    }

    string GetGhostGap(RaceData ghost, float winnerTime)
    {
        string gap;
        int ghostLapsDown = GetGhostLapsDown(ghost);
        if (ghostLapsDown != 0)
        {
            gap = TimeFormatter.FormatDeltaLaps(ghostLapsDown);
        }
        else
        {
            gap = TimeFormatter.FormatDeltaTime(ghost.RaceTime - winnerTime);
        }
        return gap;
    }

    int GetGhostLapsDown(RaceData ghost)
    {
        // Whole laps completed are the checkpoint count divided by checkpoints per lap, using
        // integer division; for example, 3 laps max, 4 per lap and 9 checkpoint times give 2 laps,
        // so 1 lap down.
        return (GameController.RaceController.CurrentRace.MaxLapCount - (ghost.CheckpointTimes.Count / GameController.RaceController.Track.CheckpointsPerLap()));
    }

    /**
     * Spawns a result row initially hidden
     */
    private GameObject SpawnResult(int count, string name, string flag, string time, bool isPlayer)
    {
        GameObject result = NGUITools.AddChild(ResultGrid.gameObject, ResultDelegatePrefab);
        // Naming each row 1000 plus its position keeps the names the same length, so their text
        // order matches position order, for example 1003 before 1012.
        result.name = (1000 + count).ToString();
        // Null names and flags fall back to defaults instead of being passed to SetData.
        if (name == null)
        {
            name = "Missing";
        }
        if (flag == null)
        {
            flag = "eu";
        }

        result.GetComponent<RaceResultDelegate>().SetData(count + ".", name, flag, time, isPlayer);
        result.GetComponent<ObjectSlider>().InstantHide();
        return result;
    }
}
