/*
 * Builds the ranking screen shown after a race by placing the player and each ghost car in
 * finishing order, adding "DNS" rows for tournament entrants without a ghost, then scrolling to
 * the player's row. Rows are spawned as children of ResultGrid and kept in m_results so Deactivate
 * can destroy them and empty the list before the next Activate, whose "player is last" check
 * counts rows on the assumption that the list starts empty. Buttons go back home, retry the race
 * or move on to tournament results, best times, a new-version notice or another race depending on
 * tournament mode and server status. Going offline resets the race and returns to the offline
 * welcome screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStateRaceResults : IUIStateBehaviour
{
    public PRButton NextButton;
    public PRButton ExitButton;
    public PRButton RetryButton;

    public GameObject ResultDelegatePrefab;
    public UIGrid ResultGrid;

    public UIScrollView ScrollView;
    public UILabel Title;
	public Ads Ads;

    private List<GameObject> m_results;

    public override void Init()
    {
        NextButton.ButtonClicked += NextClicked;
        ExitButton.ButtonClicked += ExitClicked;
        RetryButton.ButtonClicked += RetryClicked;
    }

    private void ExitClicked()
    {
        // Ends any running tournament before leaving, so going home never leaves a half-finished
        // tournament behind.
        GameController.RaceController.AbortTournament();
        GameController.RaceController.EnterHomePlanet(UIController.State.Home);
    }

    private void RetryClicked()
    {
        GameController.RaceController.RetryRace();
    }

    private void NextClicked()
    {
         // Tournament mode wins first; otherwise the server status picks best times, the
         // new-version screen, or another owned race for any other status.
         if (GameController.RaceController.IsTournament)
         {
             GameController.UI.ChangeState(UIController.State.TournamentResults);
         }
         else if (CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.Online)
         {
             GameController.UI.ChangeState(UIController.State.BestTimes);
         }
         else if (CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.WrongVersion)
         {
             GameController.UI.ChangeState(UIController.State.NewVersionAvailable);
         }
         else
         {          
             GameController.RaceController.EnterRandomOwnedRaceWithPromo();
         }
    }
    
    public override void Activate()
    {
		Ads.Show();
		gameObject.SetActive(true);

        if(m_results == null)
        {
            m_results = new List<GameObject>();
        }
        
        ResultGrid.Reposition();
        ScrollView.ResetPosition();

        var race = GameController.RaceController;
        int position = 1;

        // The reference time for gaps: the player's time unless the first ghost is faster; only
        // the first ghost is compared.
        float ghostWinnerTime = race.CurrentRace.RaceTime;

        if (race.RaceGhostCars.Count > 0 && race.RaceGhostCars[0].RaceTime < ghostWinnerTime)
        {
            ghostWinnerTime = race.RaceGhostCars[0].RaceTime;
        }

        // Inserts the player when the counter reaches the player's recorded position. Example:
        // LatestPosition 2 with ghosts A and B gives A at 1 with its full time, the player at 2
        // with a gap, and B at 3 with a gap from ghostWinnerTime.
        foreach(var ghost in race.RaceGhostCars)
        {            
            if(position == race.CurrentRaceResults.LatestPosition)
            {
                if(position == 1)
                {
                    m_results.Add(SpawnResult(position, race.Career.PlayerName, race.Career.Flag,
                    TimeFormatter.FormatTime(race.CurrentRace.RaceTime), true));
                }
                else
                {
                    m_results.Add(SpawnResult(position, race.Career.PlayerName, race.Career.Flag,
                    race.CurrentRaceResults.GetGapString(), true));
                }

                // Advanced here so the ghost handled in this same pass takes the next place after
                // the player.
                position++;
            }

            if(position == 1)
            {
                m_results.Add(SpawnResult(position, ghost.PlayerName, ghost.Flag, TimeFormatter.FormatTime(ghost.RaceTime), false));
            }
            else
            {
                m_results.Add(SpawnResult(position, ghost.PlayerName, ghost.Flag, GetGhostGap(ghost, ghostWinnerTime), false));
            }

            position++;
        }

        if(race.RaceGhostCars.Count == 0) //player is first
        {
            m_results.Add(SpawnResult(position, race.Career.PlayerName, race.Career.Flag,
                    TimeFormatter.FormatTime(race.CurrentRace.RaceTime), true));
        }
        else if(m_results.Count == race.RaceGhostCars.Count) //player is last
        {
            m_results.Add(SpawnResult(race.CurrentRaceResults.LatestPosition, race.Career.PlayerName, race.Career.Flag,
                race.CurrentRaceResults.GetGapString(), true));
        }

        // Runs after the finishers so DNS rows follow them.
        SpawnDNSGhosts();

        ResultGrid.Reposition();
        ScrollView.ResetPosition();

        // Called only after every row has been built from the current race and ghost data.
        GameController.RaceController.CleanupRace();
        ScrollToItem(race.PositionTracker.Position);

        if (race.IsTournament)
        {
            Title.text = "Race " + race.CurrentTournament.RacesCompleted + "/" + race.CurrentTournament.TotalRaceCount + " results:";
        }
        else
        {
            if(race.CurrentRace.IsOfficial)
            {
                Title.text = "Race results:";
            }
            else
            {
                Title.text = "Practice results:";
            }
        }

        // At the end of a tournament the exit button is hidden, and Back follows the same rule.
        if(race.IsTournament && race.CurrentTournament.IsEndOfTournament())
        {
            ExitButton.gameObject.SetActive(false);
        }
        else
        {
            ExitButton.gameObject.SetActive(true);
        }

        if(race.IsTournament)
        {
            RetryButton.gameObject.SetActive(false);
        }
        else
        {
            RetryButton.gameObject.SetActive(true);
        }
    }
                
    private void SpawnDNSGhosts()
    {
        var race = GameController.RaceController;
        // The first DNS place comes after every ghost and the player: 3 ghosts put the first DNS
        // row at 6.
        int position = race.RaceGhostCars.Count + 2;

        if(race.IsTournament)
        {
            // When there are as many ghosts as tournament entrants, nobody is listed as not
            // started.
            if(race.RaceGhostCars.Count < race.CurrentTournament.ParticipantStates.Count)
            {
                foreach(var ghost in race.CurrentTournament.ParticipantStates)
                {
                    if(!DidStart(ghost.Id))
                    {
                        m_results.Add(SpawnResult(position, ghost.Name, ghost.Flag, "DNS", false));
                        position++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search: an entrant counts as started when some ghost has a matching PlayerId.
    /// </summary>
    private bool DidStart(string playerId)
    {
        foreach(var ghost in GameController.RaceController.RaceGhostCars)
        {
            if(ghost.PlayerId == playerId) //player already in the ranking list -- no need to do anything
            {
                return true;
            }
        }
        return false;
    }

    private string GetGhostGap(RaceData ghost, float winnerTime)
    {
        var gap = "";
        int lapGap = GetGhostLapsDown(ghost);

        // A ghost that is a lap or more down shows its lap deficit; one on the winner's lap shows
        // its time gap to winnerTime.
        if(lapGap != 0)
        {
            gap = TimeFormatter.FormatDeltaLaps(lapGap);
        }
        else
        {
            gap = TimeFormatter.FormatDeltaTime(ghost.RaceTime - winnerTime);
        }

        return gap;
    }

    private int GetGhostLapsDown(RaceData ghost)
    {
        // Integer division counts whole laps finished. Example: MaxLapCount 3, 8 checkpoint times
        // and 3 checkpoints per lap give 8/3 = 2 laps, so 1 lap down.
        return  GameController.RaceController.CurrentRace.MaxLapCount - ghost.CheckpointTimes.Count/GameController.RaceController.Track.CheckpointsPerLap();
    }

    private GameObject SpawnResult(int count, string name, string flag, string time, bool isPlayer)
    {
        GameObject go = NGUITools.AddChild(ResultGrid.gameObject, ResultDelegatePrefab);
        // Adding 1000 gives four-digit names for counts up to 8999, so comparing names as strings
        // keeps the rows in numeric order.
        go.name = (1000 + count).ToString();

        if(name == null)
        {
            name = "Missing";
        }

        // Null names and flags get fixed defaults so the row delegate always receives text.
        if(flag == null)
        {
            flag = "eu";
        }
       
        go.GetComponent<RaceResultDelegate>().SetData(count.ToString() + "." , name, flag, time, isPlayer);
        
        return go;
    }

    private void ScrollToItem(int index)
    {
        // Keeps the target between the fourth row and four rows before the end. Example: 20 rows
        // and index 18 clamp to 16, scrolling down 12 cell heights.
        index = Mathf.Clamp(index, 4, ResultGrid.transform.childCount - 4);
        float y = ScrollView.transform.localPosition.y + (index - 4) *ResultGrid.cellHeight;
        // SpringPanel animates the scroll view toward the target instead of jumping there.
        SpringPanel.Begin(ScrollView.gameObject, y * Vector3.up, 10f);
    }

    public override void Deactivate()
    {       
        foreach(var go in m_results)
        {
            NGUITools.Destroy(go);
        }
        m_results.Clear();
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        var rc = GameController.RaceController;
        // Back leaves for home unless the tournament has just ended, matching the hidden exit
        // button.
        if(!rc.IsTournament || !rc.CurrentTournament.IsEndOfTournament())
        {
            ExitClicked();
        }
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        if(!isOnline)
        {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);            
        }
    }
}
