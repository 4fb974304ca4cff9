/*
 * Tracks a player's run through a fixed list of races against ghost participants and keeps the
 * whole state in one save file. A tournament is either constructed new or restored by
 * SavedTournament. FetchData then requests the participants, and ParticipantsLoaded pads them to
 * 19 others, builds the score entries, saves, serves any queued ghost request and raises
 * DataReady. After each race, the scoring methods update cumulative scores, and AddRaceDataId
 * either saves or calls End, which deletes the save and uploads the results once every race has
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tournament
{
    /// <summary>
    /// Number of warm-ups granted for each race.
    /// </summary>
    const int WARMUPS_AVAILABLE = 1;

    public TournamentData CurrentState;
    /// <summary>
    /// One entry per participant, with the player appended last; it is built once, when
    /// participants load.
    /// </summary>
    public List<TournamentParticipant> ParticipantStates;
    /// <summary>
    /// The other racers only, never the player.
    /// </summary>
    public List<TournamentData> Participants;
    /// <summary>
    /// Indexed by race index, which is RacesCompleted for the current race.
    /// </summary>
    public List<int> WarmUpsAvailable;

    public bool IsDataReady;

    /// <summary>
    /// Only one queued request is kept; a later call made before the data is ready replaces the
    /// earlier one.
    /// </summary>
    ReplayRequestParams m_pendingReplayFetch;
    public delegate void OnDataReady();
    public OnDataReady DataReady;

    public bool Resume;

    /// <summary>
    /// CurrentState must exist before Parameters is assigned, because the setter writes into it,
    /// and Parameters must be set before InitWarmUps reads the race count.
    /// </summary>
    public Tournament(TournamentParameters tp, Career player)
    {
        CurrentState = new TournamentData();
        CurrentState.PlayerData = new PlayerData(player.PlayerId, player.PlayerName, player.PlayerRating, player.Flag, player.TeamId);
        Participants = new List<TournamentData>();
        ParticipantStates = new List<TournamentParticipant>();
        Parameters = tp;
        InitWarmUps(WARMUPS_AVAILABLE);
        IsDataReady = false;
    }

    /// <summary>
    /// Used only by SavedTournament, which fills every field from the save.
    /// </summary>
    Tournament() { }

    public TournamentParameters Parameters
    {
        get { return CurrentState.Parameters; }
        private set { CurrentState.Parameters = value; }
    }

    public float SkillRating
    {
        get { return CurrentState.PlayerData.SkillRating; }
        set { CurrentState.PlayerData.SkillRating = value; }
    }

    public int Position
    {
        get { return CurrentState.Position; }
        set { CurrentState.Position = value; }
    }

    public int Score
    {
        get { return CurrentState.Score; }
        set { CurrentState.Score = value; }
    }

    public int RacesCompleted
    {
        // Equals the number of recorded race ids, so it is also the index of the next race.
        get { return CurrentState.RaceDataIds.Count; }
    }
    public int TotalRaceCount
    {
        get { return CurrentState.Parameters.RaceIds.Count; }
    }

    public List<string> RaceDataIds
    {
        get { return CurrentState.RaceDataIds; }
    }

    public int ParticipantCount
    {
        get { return ParticipantStates.Count; }
    }

    /// <summary>
    /// Returns null when the file read yields nothing; otherwise it returns a tournament marked to
    /// resume.
    /// </summary>
    public static Tournament SavedTournament()
    {
        var savedTournament = ObjectReadWriter.ReadFile<TournamentSaved>(StorageLocator.InternalDataPath() + "/SavedTournament.bytes");
        Tournament trn = null;
        if (savedTournament != null)
        {
            trn = new Tournament();
            trn.CurrentState = savedTournament.TournamentData;
            trn.Participants = savedTournament.Participants;
            trn.ParticipantStates = savedTournament.ParticipantStates;
            trn.IsDataReady = savedTournament.IsParticipantsReady;
            trn.WarmUpsAvailable = savedTournament.WarmUpsAvailable;

            trn.Resume = true;
        }
        return trn;
    }

    public static void DiscardSavedTournament()
    {
        ObjectReadWriter.DeleteFile(StorageLocator.InternalDataPath() + "/SavedTournament.bytes");
    }
    
    /// <summary>
    /// Overwrites the single save file with the current state, participants and warm-ups.
    /// </summary>
    public void Save()
    {
        TournamentSaved saveTournament = new TournamentSaved();
        saveTournament.TournamentData = CurrentState;
        saveTournament.Participants = Participants;
        saveTournament.ParticipantStates = ParticipantStates;
        saveTournament.IsParticipantsReady = IsDataReady;
        saveTournament.WarmUpsAvailable = WarmUpsAvailable;

        ObjectReadWriter.SerializeObject(saveTournament, StorageLocator.InternalDataPath() + "/SavedTournament.bytes");
    }

    public void FetchData(CupNodeStatus status)
    {
        // A completed node always requests try count 0.
        int tryCount = status.IsCompleted ? 0 : status.TryCount;
        CloudStorage.RequestHandle<List<TournamentData>> request = CloudStorage.LoadTournament(Parameters.Id, status.FreezeRating, tryCount);
        request.OnRequestComplete += ParticipantsLoaded;
    }

    /// <summary>
    /// Participants with too few ids, or with the "missing" marker at this index, are skipped; the
    /// ids of padded entries pass through.
    /// </summary>
    public List<string> GhostDataIds(int raceIndex)
    {
        List<string> ghostIds = new List<string>();
        foreach (TournamentData participant in Participants)
        {
            if (participant.RaceDataIds.Count > raceIndex && participant.RaceDataIds[raceIndex] != "missing")
            {
                ghostIds.Add(participant.RaceDataIds[raceIndex]);
            }
            else
                Debug.Log("Ghost " + participant.PlayerData.Name + " didn't run race " + raceIndex);
        }
        return ghostIds;
    }


    public int RaceIndex(string raceId)
    {
        // Returns -1 when the race is not in the list.
        return Parameters.RaceIds.FindIndex(x => x == raceId);
    }

    public string GetNextRace()
    {
        // Valid only before the tournament ends; when RacesCompleted equals the race count, the
        // index is out of range.
        return Parameters.RaceIds[RacesCompleted];
    }

    public void AddRaceDataId(string id)
    {        
        // The id is added before the end check, so the final race triggers End instead of Save.
        RaceDataIds.Add(id);
        if (IsEndOfTournament())
        {
            End();
        }
        else
        {
            Save();
        }
    }

    public bool IsEndOfTournament()
    {
        return RacesCompleted == Parameters.RaceIds.Count;
    }


    /// <summary>
    /// Shares the precondition of GetNextRace, because it indexes by RacesCompleted.
    /// </summary>
    public bool ConsumeWarmUp()
    {
        if (WarmUpsAvailable[RacesCompleted] > 0)
        {
            WarmUpsAvailable[RacesCompleted]--;
            return true;
        }
        return false;
    }

    public bool WarmUpsAvailableForCurrentRace()
    {
        return WarmUpsAvailable[RacesCompleted] > 0;
    }
    
    /// <summary>
    /// Clearing CurrentState makes a later ParticipantsLoaded callback return early; a finished
    /// tournament is left as it is.
    /// </summary>
    public void Abort()
    {
        if (!IsEndOfTournament())
        {
            Save();
            CurrentState = null;
        }
    }

    public void End()
    {
        ObjectReadWriter.DeleteFile(StorageLocator.InternalDataPath() + "/SavedTournament.bytes");
        Resume = false;

        // The best result is updated even when the upload below is skipped.
        GameController.RaceController.Career.UpdateBestResult(Parameters, CurrentState.Position);
        if (CurrentState.RaceDataIds.Count != CurrentState.Parameters.RaceIds.Count)
        {
            Debug.Log("Missing race data. Cannot send tournament to server");
            return;
        }        
        CloudStorage.StoreTournamentData(CurrentState);
    }

    /// <summary>
    /// Before the first race, participants are ranked by skill rating, highest first; after it,
    /// score entries are ranked by cumulative score with the player's id skipped. Returns up to
    /// three ids, or fewer if fewer are available, and List.Sort gives no fixed order for ties.
    /// </summary>
    public List<string> GetTop3Ghosts()
    {
        List<string> top3 = new List<string>();
        if (RacesCompleted == 0)
        {
            List<TournamentData> ordered = new List<TournamentData>(Participants);
            ordered.Sort((x, y) =>
                {
                    if (x.PlayerData.SkillRating > y.PlayerData.SkillRating)
                        return -1;
                    else if (x.PlayerData.SkillRating < y.PlayerData.SkillRating)
                        return 1;
                    return 0;                    
                });

            for (int i = 0; i < ordered.Count; ++i)
            {
                top3.Add(ordered[i].PlayerData.Id);
                if (i == 2)
                    break;
            }
        }
        else
        {
            List<TournamentParticipant> ordered = new List<TournamentParticipant>(ParticipantStates); 
            ordered.Sort((x, y) =>
            {
                if (x.CumulativeScore > y.CumulativeScore)
                    return -1;
                else if (x.CumulativeScore < y.CumulativeScore)
                    return 1;
                return 0;
            });
            
            for (int i = 0; i < ordered.Count; ++i)
            {
                if (ordered[i].Id != GameController.RaceController.Career.PlayerId)
                    top3.Add(ordered[i].Id);

                if (top3.Count == 3)
                    break;
            }
        }
        return top3;
    }


    private void InitWarmUps(int availableAmount)
    {
        // The capacity is preset, then one entry per race is filled with the same count.
        WarmUpsAvailable = new List<int>(CurrentState.Parameters.RaceIds.Count);
        for (int i = 0; i < CurrentState.Parameters.RaceIds.Count; ++i)
            WarmUpsAvailable.Add(availableAmount);
    }

    
    void ParticipantsLoaded(List<TournamentData> participants)
    {
        if (CurrentState == null) 
            return;

        if (participants != null)
        {
            Participants = participants;
        }
        else
        {
            Debug.Log("No participants");
            Participants = new List<TournamentData>();
        }

        // Pads the field to 19 others: 12 loaded gives 7 padded entries and 20 score entries with
        // the player; 19 or more loaded adds none.
        FillWithFakeParticipants(19 - Participants.Count);

        InitParticipantStates();

        IsDataReady = true;

        Save();

        if (m_pendingReplayFetch != null)
        {
            Debug.Log("Pending fetch");
            GetGhostsForCurrentRace(m_pendingReplayFetch.Callback, m_pendingReplayFetch.MaxCount);
        }

        if (DataReady != null)
            DataReady();
    }

    /// <summary>
    /// Ids run "fake0", "fake1" and so on, and each entry gets one "fake" race id per race.
    /// </summary>
    void FillWithFakeParticipants(int amount)
    {
        if (amount <= 0)
            return;

        int counter = 0;
        while (0 < amount--)
        {
            TournamentData data = new TournamentData();
            PlayerData player = new PlayerData();
            player.Name = "Caldetor Racer";
            player.Id = "fake" + (counter++);
            player.Flag = "caldetor";
            data.PlayerData = player;

            for (int i = 0; i < TotalRaceCount; ++i)
                data.RaceDataIds.Add("fake");

            Participants.Add(data);
        }        
    }

    /// <summary>
    /// For each padded participant, only the first ghost whose player id matches has its name and
    /// flag overwritten.
    /// </summary>
    public void MangleFakeParticipants(List<RaceData> ghosts)
    {
        List<TournamentData> faker = GetFakeParticipants();
        if (faker.Count == 0)
            return;

        foreach (TournamentData trn in faker)
        {
            foreach (RaceData race in ghosts)
            {
                if (race.PlayerId == trn.PlayerData.Id)
                {
                    race.PlayerName = trn.PlayerData.Name;
                    race.Flag = "caldetor";
                    break;
                }
            }
        }
    }

    private void InitParticipantStates()
    {
        foreach (TournamentData data in Participants)
        {
            TournamentParticipant state = new TournamentParticipant();
            state.Id = data.PlayerData.Id;
            state.Name = data.PlayerData.Name;
            state.Flag = data.PlayerData.Flag;
            ParticipantStates.Add(state);
        }
        TournamentParticipant player = new TournamentParticipant();
        player.Id = CurrentState.PlayerData.Id;
        player.Name = CurrentState.PlayerData.Name;
        player.Flag = CurrentState.PlayerData.Flag;
        ParticipantStates.Add(player);
    }

    /// <summary>
    /// Before participant data is ready, the request is stored and replayed by ParticipantsLoaded.
    /// </summary>
    public void GetGhostsForCurrentRace(CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> callback, int maxCount = -1)
    {
        if (IsDataReady)
            FetchReplays(callback, maxCount);
        else
            m_pendingReplayFetch = new ReplayRequestParams(callback, maxCount);
    }

    void FetchReplays(CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> callback, int maxCount = -1)
    {
        // Ghosts are taken for the race about to be run, at index RacesCompleted.
        List<string> ghostIds = GhostDataIds(RacesCompleted);
        if (ghostIds.Count == 0)
        {
            callback(new List<RaceData>());
            return;
        }
        // A maximum count of 0 or more asks for no more ghosts than that; -1 asks for all.
        if (maxCount >= 0 && ghostIds.Count > maxCount)
        {
            ghostIds.RemoveRange(maxCount, ghostIds.Count - maxCount);
        }

        CloudStorage.RequestHandle<List<RaceData>> request = CloudStorage.LoadRaceDataWithIds(ghostIds, null);
        request.OnRequestComplete += callback;
    }

    /// <summary>
    /// Visits score entries in random order and hands out 1, 2, 3 and so on. The player receives no
    /// points, but its turn still uses up a value, so with 20 entries one value between 1 and 20 is
    /// never awarded.
    /// </summary>
    public void UpdateSkippedTournamentScore()
    {
        List<TournamentParticipant> scoreLinear = new List<TournamentParticipant>(ParticipantStates);
        int i = 1;
        while (scoreLinear.Count > 0)
        {
            int randPos = Random.Range(0, scoreLinear.Count);
            TournamentParticipant participant = scoreLinear[randPos];
            if (participant.Id != CurrentState.PlayerData.Id)
            {
                participant.CumulativeScore += i;
                participant.LatestRacePoints = i;
            }
            else
                participant.LatestRacePoints = 0;

            ++i;
            scoreLinear.RemoveAt(randPos);
        }

        Position = CalculateTournamentPosition();
    }

    /// <summary>
    /// Ghosts are placed in list order, skipping the player's finishing position; with the player
    /// second and three ghosts, the ghosts score for positions 1, 3 and 4.
    /// </summary>
    public void UpdateTournamentScore(List<RaceData> ghosts, RaceResultsSnapshot latestRaceResults)
    {
        int position = 1;
        
        int playerPoints;
        if (ghosts.Count == 0)
            playerPoints = Scoring.GetTournamentPoints(ParticipantStates.Count, position);
        else
            playerPoints = Scoring.GetTournamentPoints(ParticipantStates.Count, latestRaceResults.LatestPosition);

        foreach (RaceData ghost in ghosts)
        {
            if (latestRaceResults.LatestPosition == position)
                ++position;
            AddPointsTo(Scoring.GetTournamentPoints(ParticipantStates.Count, position), ghost.PlayerId);
            position++;
        }

        AddPointsTo(playerPoints, CurrentState.PlayerData.Id);
        // The player's points go both to its score entry and to CurrentState.Score, which
        // CalculateTournamentPosition compares.
        Score += playerPoints;

        Position = CalculateTournamentPosition();
    }
    
    /// <summary>
    /// Returns 1 plus the number of others with a strictly higher cumulative score, so ties share a
    /// place; scores 30, 25 and 25 against the player's 25 give position 2.
    /// </summary>
    int CalculateTournamentPosition()
    {
        int pos = 1;
        foreach (TournamentParticipant state in ParticipantStates)
        {
            if (state.Id == CurrentState.PlayerData.Id)
                continue;

            if (Score < state.CumulativeScore)
                ++pos;
        }
        return pos;
    }

    /// <summary>
    /// Only the first entry with a matching id is credited.
    /// </summary>
    void AddPointsTo(int points, string toParticipant)
    {
        foreach (var participant in ParticipantStates)
        {
            if (toParticipant == participant.Id)
            {
                participant.CumulativeScore += points;
                participant.LatestRacePoints = points;
                break;
            }
        }
    }

    /// <summary>
    /// Stops at the first id containing "fake", so any participant listed after a padded entry is
    /// never found.
    /// </summary>
    TournamentData GetParticipantWithId(string playerId)
    {
        foreach (var part in Participants)
        {
            if (part.PlayerData.Id == playerId)
            {
                return part;
            }
            else if (part.PlayerData.Id.Contains("fake"))
                break;
        }
        return null;
    }

    /// <summary>
    /// Any id that contains the substring "fake" counts, not only the generated ones.
    /// </summary>
    List<TournamentData> GetFakeParticipants()
    {
        List<TournamentData> faker = new List<TournamentData>();
        foreach (TournamentData data in Participants)
        {
            if (data.PlayerData.Id.Contains("fake"))
                faker.Add(data);
        }
        return faker;
    }

    class ReplayRequestParams
    {
        public CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> Callback;
        public int MaxCount;
        public ReplayRequestParams(CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> callback, int maxCount) 
        {
            Callback = callback;
            MaxCount = maxCount;
        }
    }
}
