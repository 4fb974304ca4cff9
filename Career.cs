/*
 * Keeps the player's career record in memory, keeps it in step with a cloud server and a local
 * file, and exposes its fields and game rules to the rest of the game. A small state machine
 * (Uninitialized, Offline, Refreshing, Ready) is driven by server availability and app pause
 * events. Fetch, refresh and override requests move it to Refreshing, and their callbacks set
 * Ready or fall back to Offline with the local file or a generated placeholder career. Saves and
 * immediate credit changes need Ready; credits added earlier are queued and applied when Ready is
 * reached. Facebook linking can replace the local career with one found on the server.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// The meta-game career manager. 
/// Holds and handles all data related to the player's Career and it's save/load content
/// A singleton. Handles all requests as instance methods. Static links are for bookeeping.
/// </summary>
public class Career {
    private const string FAKE_CLIENT_ID = "replace_me";

    /// <summary>
    /// Ready is pinned to 3 and Uninitialized to 0, so Offline and Refreshing take 1 and 2.
    /// </summary>
    public enum CareerConnectionState {
        Uninitialized = 0,
        Offline,
        Refreshing,
        Ready = 3,
    }

    CareerConnectionState m_careerState;

    /// <summary>
    /// The private setter raises CareerStateChanged only when the value really changes, so
    /// assigning the same state again, as OfflineStateInput does, fires no event.
    /// </summary>
    public CareerConnectionState CareerState {
        get {
            return m_careerState;
        }
        private set {
            if (value != m_careerState) {
                m_careerState = value;
                if (CareerStateChanged != null) {
                    CareerStateChanged(m_careerState);
                }
            }
        }
    }

    public delegate void OnCareerStateChanged(CareerConnectionState newState);
    public OnCareerStateChanged CareerStateChanged;

    /// <summary>
    /// The constructor sets Uninitialized, which raises no event because the field already defaults
    /// to that value.
    /// </summary>
    static Career s_instance;
    /// <summary>
    /// Last nonzero driver ranking from the server; it keeps its old value when the server answers
    /// 0.
    /// </summary>
    public int CachedDriverRanking = 0;
    /// <summary>
    /// Best-time ranking per race id, filled by BestTimeRankingAvailable; GetCachedBestTimeRanking
    /// returns 0 for races not in it.
    /// </summary>
    public Dictionary<string, int> CachedBestTimeRanking = new Dictionary<string, int>();

    public OnDriverRankingChanged DriverRankingChanged;
    public OnBestTimeRankingChanged BestTimeRankingChanged;

    /// <summary>
    /// Null until a fetch succeeds or the local fallback loads; most properties and methods below
    /// dereference it without a check, so DataReady tells callers whether they may use them.
    /// </summary>
    private CareerData m_data;

    private Career() {
        CareerState = CareerConnectionState.Uninitialized;
        m_pendingCreditAdds = new List<int>();
    }

    public static Career Instance {
        get {
            if (s_instance == null) {
                s_instance = new Career();
                
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Hooks pause events and server availability, then replays an Online status if the server is
    /// already up, because no change event would arrive for a state that already holds. A second
    /// call once data exists only logs an error.
    /// </summary>
    public void Init() {

        if (DataReady) {
            Debug.LogError("Career double Init not allowed");
            return;
        }
        // Registration to ApplicationFocusController
        ApplicationFocusController.RegisterPauseEvent(ApplicationPaused);
        CloudStorage.Instance.ServerAvailabilityChanged += ConnectionStateChanged;
        
        // Autodetect startup connection  
        if (CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.Online) {
            Debug.Log("Server already online.. Proceed with career fetching.");
            ConnectionStateChanged(CloudStorage.ServerConnectionStatus.Online);
        }

    }

    /// <summary>
    /// API level callback for connection loss and resume.
    /// </summary>
    /// <param name="connectionStatus"></param>
    private void ConnectionStateChanged(CloudStorage.ServerConnectionStatus connectionStatus) {
        // Sends each server availability change to the handler for the current career state; the
        // handlers pick the next state.
        switch (CareerState) {
            case CareerConnectionState.Uninitialized:
                UninitializedStateInput(connectionStatus);
                break;
            case CareerConnectionState.Offline:
                OfflineStateInput(connectionStatus);
                break;

            case CareerConnectionState.Ready:
                ReadyStateInput(connectionStatus);
                break;

            case CareerConnectionState.Refreshing:
                RefreshingStateInput(connectionStatus);
                break;
        }
    }

    /// <summary>
    /// First availability report: online starts a fetch, or a refresh if data is already held; any
    /// other status loads the local file or placeholder and settles Offline.
    /// </summary>
    private void UninitializedStateInput(CloudStorage.ServerConnectionStatus connectionStatus) {
        if (connectionStatus == CloudStorage.ServerConnectionStatus.Online) {
            if(m_data == null) {
                Debug.Log("Initial fetch");
                GetInitialCareerData();
            } else {
                Debug.Log("Refresh after offline");
                RefreshCareerData();
            }

        } else {
            Debug.Log("Career at offline in app start");
            BrokenOfflineInit();
            CareerState = CareerConnectionState.Offline;
        }
    }

    /// <summary>
    /// On reconnect, a career that still carries the placeholder id set in
    /// GenerateInitialOfflineCareer gets a full initial fetch so a real career replaces it; a
    /// career with a real id is only refreshed.
    /// </summary>
    private void OfflineStateInput(CloudStorage.ServerConnectionStatus connectionStatus) {
        if (connectionStatus == CloudStorage.ServerConnectionStatus.Online) {
            Debug.Log("ID is " + m_data.PlayerId);
            if (m_data == null || m_data.PlayerId == "offline_placeholder_id") {
                Debug.Log("Initial fetch");
                GetInitialCareerData();
            } else {
                Debug.Log("Refresh after offline");
                RefreshCareerData();
            }
        } else {
            Debug.Log("Career still offline");
            CareerState = CareerConnectionState.Offline;
        }
    }

    private void ReadyStateInput(CloudStorage.ServerConnectionStatus connectionStatus) {
        if (connectionStatus == CloudStorage.ServerConnectionStatus.Online) {
            Debug.Log("Career still online");
        } else {
            Debug.Log("Career dropping to offline");
            CareerState = CareerConnectionState.Offline;
        }
    }

    /// <summary>
    /// Careful if we really don't have any kind of career in the data we are probably ok here.
    /// Can be a flaw.
    /// </summary>
    /// <param name="connectionStatus"></param>
    private void RefreshingStateInput(CloudStorage.ServerConnectionStatus connectionStatus) {
        // Only an Offline report acts here; an Online report is ignored because the pending
        // request's callback sets the next state. If nothing was ever loaded, the local fallback
        // is loaded before going Offline.
        if (connectionStatus == CloudStorage.ServerConnectionStatus.Offline) {
            Debug.Log("Career dropping to offline");
            if (m_data == null) {
                BrokenOfflineInit();
            }
            CareerState = CareerConnectionState.Offline;
        }
    }


    /// <summary>
    /// API level callback from ApplicationFocusController, handles OS level application focus and pause events
    /// </summary>
    /// <param name="isPaused"></param>
    private void ApplicationPaused(bool isPaused) {
        // On pause the career is saved first, while still Ready, because the state is then forced
        // to Refreshing and Save refuses any other state. On resume a refresh request runs, and it
        // falls back to Offline itself when the server is down.
        if (isPaused) {
            if (m_data != null && CareerState == CareerConnectionState.Ready) {
                Debug.Log("isPaused, sending to server");
                Save();
            }
            CareerState = CareerConnectionState.Refreshing;
        } else {
            Debug.Log("Resume, fetch from server");
            RefreshCareerData();
        }
    }

    /// <summary>
    /// end of chain
    /// </summary>
    private void GetInitialCareerData() {
        // With a stored client id the server is asked for that player's career; with none, null is
        // sent. The state stays Refreshing until DataFetched runs.
        Debug.Log("Fetching with ID " + PlayerPrefs.GetString("clientId", null));
        CloudStorage.RequestHandle<CareerData> aHandle;
        if (PlayerPrefs.HasKey("clientId")) {
            aHandle = CloudStorage.LoadCareerData(PlayerPrefs.GetString("clientId"));
        } else {
            aHandle = CloudStorage.LoadCareerData(null);
        }
        
        aHandle.OnRequestComplete += DataFetched;
        CareerState = CareerConnectionState.Refreshing;
    }

    /// <summary>
    /// Same request as GetInitialCareerData but it completes in RefreshReady; when the server is
    /// not online no request is made, and the local fallback is loaded only if no career is in
    /// memory.
    /// </summary>
    private void RefreshCareerData() {
        if (CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.Online) {
            CloudStorage.RequestHandle<CareerData> aHandle;
            if (PlayerPrefs.HasKey("clientId")) {
                aHandle = CloudStorage.LoadCareerData(PlayerPrefs.GetString("clientId"));
            } else {
                aHandle = CloudStorage.LoadCareerData(null);
            }
            aHandle.OnRequestComplete += RefreshReady;
            CareerState = CareerConnectionState.Refreshing;
        } else {
            if (m_data == null) {
                BrokenOfflineInit();
            }
            CareerState = CareerConnectionState.Offline;
        }
    }

    /// <summary>
    /// Loads the career with the given player id; OverrideFetched then replaces the whole in-memory
    /// career with it.
    /// </summary>
    private void OverrideWith(string uid) {
        CloudStorage.RequestHandle<CareerData> aHandle = CloudStorage.LoadCareerData(uid);
        aHandle.OnRequestComplete += OverrideFetched;
        CareerState = CareerConnectionState.Refreshing;
    }

    private void RefreshReady(CareerData data) {
        if (data == null) {
            Debug.Log("No career from server, refresh failed. Offline?");
            if (m_data == null) {
                BrokenOfflineInit();
            }
            CareerState = CareerConnectionState.Offline;
        } else {
            Debug.Log("Career refresh done...");
            m_data = data;
            RefreshPlatform();
            // Pending credits are applied to the fresh server copy once it is Ready, so the Save
            // inside stores them on the server and in the local file.
            CareerState = CareerConnectionState.Ready;
            HandlePendingCreditAdds();
            ObjectReadWriter.SerializeObject(m_data, StorageLocator.InternalDataPath() + "/Career_document.bytes");
            CheckCreditsRefill();
            // A career without a Facebook id waits for one; unregistering before registering keeps
            // SetFbId from being registered twice over repeated refreshes.
            if (m_data.FacebookId == null || m_data.FacebookId.Length < 1) {
                CaldetorFB.UnregisterOnFbIdAvailable(SetFbId);
                CaldetorFB.RegisterOnFbIdAvailable(SetFbId);
            }
        }
    }

    /// <summary>
    /// Completion of the initial fetch. A null answer falls back to the local file or placeholder;
    /// a server career stores its player id as the client id for later fetches. Either way the team
    /// is initialised, Facebook is hooked or started, and the local file is rewritten.
    /// </summary>
    private void DataFetched(CareerData data) {
        if (data == null) {
            BrokenOfflineInit();
        } else {
            m_data = data;
            CloudStorage.SaveClientId(m_data.PlayerId);
            CareerState = CareerConnectionState.Ready;
            HandlePendingCreditAdds();
            CheckCreditsRefill();
        }
        GameController.Team.Init(m_data.TeamId);
        if(m_data.FacebookId == null || m_data.FacebookId.Length < 1) {
            CaldetorFB.UnregisterOnFbIdAvailable(SetFbId);
            CaldetorFB.RegisterOnFbIdAvailable(SetFbId);
        } else {
            // A career linked before signs in again on this start, so its friends load.
            CaldetorFB.Init();
        }
        RefreshPlatform();
        ObjectReadWriter.SerializeObject(m_data, StorageLocator.InternalDataPath() + "/Career_document.bytes");
    }

    /// <summary>
    /// Reads the last career written to the local file; when there is none, a placeholder is
    /// created and written, so m_data is not null after this returns.
    /// </summary>
    private void BrokenOfflineInit() {
        Debug.Log("No career from server or network issue.");

        m_data = ObjectReadWriter.ReadFile<CareerData>(StorageLocator.InternalDataPath() + "/Career_document.bytes");
        if (m_data == null) {
            Debug.Log("Generating dummy");
            m_data = GenerateInitialOfflineCareer();
            ObjectReadWriter.SerializeObject(m_data, StorageLocator.InternalDataPath() + "/Career_document.bytes");
        }
        CareerState = CareerConnectionState.Offline;
    }

    /// <summary>
    /// Every field of the current career is replaced. A career with a personal best on the tutorial
    /// track marks the tutorial as done in PlayerPrefs. Its player id becomes the stored client id,
    /// so later fetches load this career.
    /// </summary>
    private void OverrideFetched(CareerData data) {
        if (data == null) {
            Debug.Log("No career from server, override failed. Offline?");
            CareerState = CareerConnectionState.Offline;
            return;
        }
        Debug.Log("Overriding master career document. No smart merging done...");
        m_data = data;
        CareerState = CareerConnectionState.Ready;
        HandlePendingCreditAdds();
        CheckCreditsRefill();
        RefreshPlatform();
        if (m_data.PersonalBests.ContainsKey("flatPlanet_Track1_tutorial")) {
            PlayerPrefs.SetInt("TutorialFinish", -1);
            PlayerPrefs.Save();
        }


        CloudStorage.SaveClientId(m_data.PlayerId);
        GameController.Team.Init(m_data.TeamId);
        ObjectReadWriter.SerializeObject(m_data, StorageLocator.InternalDataPath() + "/Career_document.bytes");
        if(FacebookConnected != null) {
            FacebookConnected();
        }
    }

    /// <summary>
    /// Stores the RuntimePlatform enum name of the running platform in the career; Save repeats the
    /// same step before uploading.
    /// </summary>
    private void RefreshPlatform() {
        string platformName = Enum.GetName(typeof(RuntimePlatform), Application.platform);
        if (platformName != m_data.Platform) {
            m_data.Platform = platformName;
        }       
    }

    /// <summary>
    /// Called by other classes.
    /// </summary>
    public void CheckCreditsRefill() {
        if (CareerState != CareerConnectionState.Ready) {
            return;
        }
    }

    /// <summary>
    /// Seconds until the next credit refill, by server time. A zero stamp is first set to now, so a
    /// career that never had a refill starts a full interval. With a 600 s interval and a stamp 150
    /// s old, 600 − 150 = 450; the result is clamped to 0 through the interval.
    /// </summary>
    public int TimeToNextSalaryS() {
        if(m_data.CreditRefillTimeStamp == 0) {
            m_data.CreditRefillTimeStamp = CloudStorage.GetServerTimeNow();
        }
        long now = CloudStorage.GetServerTimeNow() - m_data.CreditRefillTimeStamp;
        return Mathf.Clamp((int)(Scoring.GetCreditRefillIntervalInS() - now), 0, Scoring.GetCreditRefillIntervalInS());
    }

    /// <summary>
    /// Provides a notification about upcoming refill. Called from around 1/2 seconds prior to actual credits addition. This to provide visual indication.
    /// </summary>
    public void IndicateRefill() {
        NotificationCentre.Send(Notification.Types.CreditsRefill, Scoring.GetCreditsRefill(XPLevel));
    }

    /// <summary>
    /// Really does the addition. Called directly by the credit indicator animator.
    /// </summary>
    public void DoCreditsRefill() {
        // Adds the level-based refill, restarts the interval by stamping the server time, then
        // saves; outside Ready nothing changes and nothing is queued.
        if (CareerState != CareerConnectionState.Ready) {
            return;
        }
        m_data.Tickets += Scoring.GetCreditsRefill(XPLevel);
        m_data.CreditRefillTimeStamp = CloudStorage.GetServerTimeNow();
        Save();
    }

    /// <summary>
    /// USE THIS TO GET TO ONLINE VALUES
    /// </summary>
    public bool DataReady {
        get {
            return (m_data != null);
        }
    }
    // single frame use only !!!
    public string PlayerId {
        get {
            return m_data.PlayerId;
        }
    }

    public string PlayerName {
        get {
            return m_data.PlayerName;
        }
        set {
            m_data.PlayerName = value;
        }
    }
    public string Flag {
        get {
            return m_data.Flag;
        }
        set {
            m_data.Flag = value;
        }
    }
    public int XP {
        get {
            return m_data.XP;
        }
        /// <summary>
        /// Adding XP should happen in a thread safe way. will happen when XP level changes
        /// </summary>
        set {
            // The level is compared before and after the write, and LevelUp is sent once with the
            // new level even if several levels are crossed at once.
            int oldLevel = XPLevel;
            m_data.XP = value;
            if (XPLevel != oldLevel) {
                NotificationCentre.Send(Notification.Types.LevelUp, XPLevel);
            }
        }
    }
    /// <summary>
    /// Dont use this anywhere else than in this experimental stuff
    /// </summary>
    public int XPLevel {
        // Worked out from XP on each read and never stored.
        get {
            return Scoring.GetCareerLevel(m_data.XP);
        }
    }

    public int TeamXP {
        get {
            return m_data.TeamXP;
        }
        set {
            m_data.TeamXP = value;
        }
    }
    public string TeamId {
        get {
            return m_data.TeamId;
        }
    }
    public float PlayerRating {
        get {
            return m_data.PlayerRating;
        }
        set {
            m_data.PlayerRating = value;
        }
    }
    public int Tickets {
        get {
            return m_data.Tickets;
        }
        /// <summary>
        /// NEVER NEVER NEVER use this. Use the adder method instead
        /// </summary>
        private set {
            m_data.Tickets = value;
        }
    }
    public int RacesFinished {
        get {
            return m_data.RacesFinished;
        }
        set {
            m_data.RacesFinished = value;
        }
    }
   public int RacesWon{
        get {
            return m_data.RacesWon;
        }
        set {
            m_data.RacesWon = value;
        }
    }
    public int MedalsWon {
        get {
            return m_data.MedalsWon;
        }
        set {
            m_data.MedalsWon = value;
        }
    }
    public string CareerProgress {
        get {
            return m_data.CareerProgress;
        }
        set {
            m_data.CareerProgress = value;
        }
    }
    public string FacebookId {
        get {
            return m_data.FacebookId;
        }
        set {
            m_data.FacebookId = value;
        }
    }
    public float DriverPoints {
        get {
            return m_data.DriverPoints;
        }
        set {
            m_data.DriverPoints = value;
        }
    }

    /// <summary>
    /// Unlocked by reaching the unlock level, or once cup node "1" has a status entry, which
    /// EnterCupNode, ResumeCupNode or UpdateBestResult create.
    /// </summary>
    public bool IsCareerUnlocked() {
        if (XPLevel >= Scoring.GetCareerUnlockXPLevel()) {
            return true;
        }

        if (m_data.CupNodeStatuses.ContainsKey("1")) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs when Facebook reports an id: stores it on the career, then looks for a server career
    /// already linked to that id.
    /// </summary>
    private void SetFbId(string id) {
        FacebookId = id;
        FetchCareerWithFacebookId(FacebookId);
    }

    ////// Facebook and career sync ---->>>>>
    private void FetchCareerWithFacebookId(string facebookId) {
        Debug.Log("FetchCareerWithFacebookId " + facebookId);
        List<string> ids = new List<string>();
        ids.Add(facebookId);
        CloudStorage.RequestHandle<List<CareerData>> aHandle = CloudStorage.LoadFBFriendsWithIds(ids);
        aHandle.OnRequestComplete += PreviousCareerDataFetched;
        CareerState = CareerConnectionState.Refreshing;
    }

    private void PreviousCareerDataFetched(List<CareerData> data) {
        // A null answer is a failed lookup, not an unlinked id: the career goes offline unsaved,
        // as a failed override does.
        if (data == null) {
            Debug.Log("No answer to the linked career lookup. Offline?");
            CareerState = CareerConnectionState.Offline;
            return;
        }
        // When no linked career exists, the current career keeps the new Facebook id and is saved
        // as Ready, which links it on the server.
        if (data.Count == 0) {
            Debug.Log("No career to sync with from server");
            CareerState = CareerConnectionState.Ready;
            Save();
            if (FacebookConnected != null) {
                FacebookConnected();
            }
            return;
        }
        // Only the first match is used; its full record is loaded by player id through
        // OverrideWith.
        Debug.Log("Sync to career name " + data[0].PlayerName + " with progress " + data[0].CareerProgress + " node results " + data[0].TournamentResults.Count);
        OverrideWith(data[0].PlayerId);
    }

    public delegate void OnFacebookConnected();
    public OnFacebookConnected FacebookConnected;

    public bool IsConnectedToFacebook() {
        // if we have something as the id, we are connected
        return !(FacebookId == null);
    }

    ////// Facebook and career sync <<<<<-----

    private CareerData GenerateInitialOfflineCareer() {
        // Placeholder career for when neither the server nor the local file has one. Its PlayerId
        // is the marker OfflineStateInput checks to force a full fetch on reconnect, and the
        // rating and five tickets are its starting values.
        CareerData aDataSet = new CareerData {
            PlayerId = "offline_placeholder_id",
            PlayerName = "Offline Player",
            TeamId = "no_team",
            Flag = "caldetor",
            PlayerRating = 1000.0f,
            Tickets = 5
        };
        return aDataSet;
    }

    /// <summary>
    /// Stores the data hierarchy locally and tells the cloud system to send create a serialized data model and send it to the server.
    /// </summary>
    public void Save() {
        // Ids shorter than five characters are refused, so a null or empty id never reaches the
        // server; requiring Ready also means nothing is uploaded while Offline or Refreshing.
        if(m_data.PlayerId == null || m_data.PlayerId.Length < 5) {
            Debug.Log("Not saving career, invalid client id");
            return;
        }
        if (CareerState != CareerConnectionState.Ready) {
            Debug.Log("Not saving career in state " + CareerState);
            return;
        }
        string platformName = Enum.GetName(typeof(RuntimePlatform), Application.platform);
        if (platformName != m_data.Platform) {
            m_data.Platform = platformName;
        }
        // The server copy and the local file are written together, so the local fallback matches
        // the last save that passed these checks.
        CloudStorage.StoreCareerData(m_data);
        ObjectReadWriter.SerializeObject(m_data, StorageLocator.InternalDataPath() + "/Career_document.bytes");
        
    }

    public void SetRaceFinish(RaceData rd, RaceResultsSnapshot result) {
        if (rd.IsOfficial == false) {
            return;
        }

        // Rating and points apply to every official result. Best times and counters apply only to
        // RaceResult.Finished.
        PlayerRating += result.RatingDelta;
        DriverPoints += result.DriverPoints;
        // GetBestFinishTime returns -1 for an unseen race, so a negative value means a first
        // finish; otherwise a lower time replaces the record. A best of 62.5 and a new 60.1 is
        // stored and uploaded by SendRecord, while a new 63.0 leaves it unchanged.
        if (rd.RaceResult == RaceResult.Finished) {
            // Handle personal bests
            float aBestTime = GetBestFinishTime(rd.RaceId);
            if (aBestTime < 0) {
                // First finish in this
                m_data.PersonalBests.Add(rd.RaceId, rd.RaceTime);
                SendRecord(rd.RaceId, rd.RaceTime);
            } else if (aBestTime > rd.RaceTime) {
                m_data.PersonalBests[rd.RaceId] = rd.RaceTime;
                SendRecord(rd.RaceId, rd.RaceTime);
            }
            RacesFinished += 1;
            if(result.LatestPosition == 1) {
                RacesWon++;
            }
            // Positions 1 to 3 earn a medal; a position of 0 or below is left out.
            if (result.LatestPosition >= 1 && result.LatestPosition <= 3) {
                MedalsWon++;
            }
        }
        Save();
    }

    /// <summary>
    /// The tutorial sets the rating outright to the result's RatingDelta instead of adding it, and
    /// only for positions below 4. Personal bests and counters follow SetRaceFinish without the
    /// medal count, and Save runs whatever the result.
    /// </summary>
    public void SetTutorialFinish(RaceData rd, RaceResultsSnapshot result) {
        if (result.LatestPosition < 4) { // Set initial rating to content in race results
            Debug.Log("Tutorial completed, initial rating " + result.RatingDelta);
            PlayerRating = result.RatingDelta;
            Tracking.GameEvent(Tracking.GameEvents.TutorialCompleted, PlayerRating);
        } else {
            Tracking.GameEvent(Tracking.GameEvents.TutorialFailed);
        }
        if (rd.RaceResult == RaceResult.Finished) {
            // Handle personal bests
            float aBestTime = GetBestFinishTime(rd.RaceId);
            if (aBestTime < 0) {
                // First finish in this
                m_data.PersonalBests.Add(rd.RaceId, rd.RaceTime);
                SendRecord(rd.RaceId, rd.RaceTime);
            } else if (aBestTime > rd.RaceTime) {
                m_data.PersonalBests[rd.RaceId] = rd.RaceTime;
                SendRecord(rd.RaceId, rd.RaceTime);
            }
            RacesFinished += 1;
            if (result.LatestPosition == 1) {
                RacesWon++;
            }
           
        }
        Save();
    }

    /// <summary>
    /// Uploads the new personal best with the player's current name, flag and id.
    /// </summary>
    private void SendRecord(string raceId, float time) {
        CloudStorage.StoreRaceRecord(new BestRaceTimesItem {
            Flag =              Flag,
            PlayerId =          PlayerId,
            PlayerName =        PlayerName,
            RaceId =            raceId,
            Time =              time });
    }

    /// <summary>
    /// Returns -1 when no personal best exists, a value no recorded time takes.
    /// </summary>
    public float GetBestFinishTime(string raceId) {
        if (m_data.PersonalBests.ContainsKey(raceId)) {
            return m_data.PersonalBests[raceId];
        }
        return -1;
    }
    /// <summary>
    /// Returns 0 when no result is stored for the id.
    /// </summary>
    public int GetBestFinish(string id) {
        if (m_data.TournamentResults.ContainsKey(id)) {
            return m_data.TournamentResults[id].BestFinish;
        }
        return 0;
    }

    /// <summary>
    /// Returns the stored object itself, so changes to it change the career; null when there is
    /// none.
    /// </summary>
    public TournamentResults GetBestResult(string id) {
        TournamentResults aResult = null;

        if (m_data.TournamentResults.ContainsKey(id)) {
            aResult = m_data.TournamentResults[id];
        }
        return aResult;
    }

    /// <summary>
    /// Called when entering career node. Resumes existing node or creates new.
    /// </summary>
    /// <param name="tp"></param>
    /// <returns></returns>
    public CupNodeStatus EnterCupNode(TournamentParameters tp) {
        // The status is created on first entry with the current rating frozen into it; the try
        // count rises only while the node is not completed, so replays of a finished node are not
        // counted.
        if (!m_data.CupNodeStatuses.ContainsKey(tp.CareerIndex)) {
            m_data.CupNodeStatuses.Add(tp.CareerIndex, CreateNodeStatus());
        }
        if (!m_data.CupNodeStatuses[tp.CareerIndex].IsCompleted) {
            m_data.CupNodeStatuses[tp.CareerIndex].TryCount++;
        }
        Debug.Log("Node " + tp.CareerIndex + " try " + m_data.CupNodeStatuses[tp.CareerIndex].TryCount + " rating " + m_data.CupNodeStatuses[tp.CareerIndex].FreezeRating);
        return m_data.CupNodeStatuses[tp.CareerIndex];
    }

    /// <summary>
    /// Called when resuming from race
    /// </summary>
    /// <param name="tp"></param>
    /// <returns></returns>
    public CupNodeStatus ResumeCupNode(TournamentParameters tp) {
        // Same as EnterCupNode but counts no try, for coming back from a race inside the node.
        if (!m_data.CupNodeStatuses.ContainsKey(tp.CareerIndex)) {
            m_data.CupNodeStatuses.Add(tp.CareerIndex, CreateNodeStatus());
        }
        return m_data.CupNodeStatuses[tp.CareerIndex];
    }

    /// <summary>
    /// The unlock checks compare against the previous best before it is lowered below, so the order
    /// matters. Lower positions are better: a previous best of 5 and a new 2 unlocks the node, sets
    /// progress to this index and then lowers BestFinish to 2. It saves only when something
    /// changed.
    /// </summary>
    public TournamentResults UpdateBestResult(TournamentParameters tp, int position) {
        bool save = false;
        TournamentResults aResult = GetBestResult(tp.CareerIndex);
        if (!m_data.CupNodeStatuses.ContainsKey(tp.CareerIndex)) {
            m_data.CupNodeStatuses.Add(tp.CareerIndex, CreateNodeStatus());
        }
        if (IsNewCareerNodeUnlock(aResult, position)) {
            RefreshCompletedNodeStatus(tp);

            CareerProgress = tp.CareerIndex;
            save = true;
            NotificationCentre.Send(Notification.Types.CareerNodeUnlocked, tp.CareerIndex);
            Tracking.GameEvent(Tracking.GameEvents.CupNodeCompleted, tp.CareerIndex, m_data.CupNodeStatuses[tp.CareerIndex].TryCount, m_data.CupNodeStatuses[tp.CareerIndex].FreezeRating, PlayerRating);
        } else if (IsFailedCareerNodeUnlock(aResult, position)) {
            Tracking.GameEvent(Tracking.GameEvents.CupNodeFailed, tp.CareerIndex, m_data.CupNodeStatuses[tp.CareerIndex].TryCount, m_data.CupNodeStatuses[tp.CareerIndex].FreezeRating, PlayerRating);
        }

        if (aResult != null) {
            if (aResult.BestFinish > position) {
                aResult.BestFinish = position;
                save = true;
            }
        }
        else {
            aResult = new TournamentResults();
            aResult.BestFinish = position;
            aResult.PlayerId = PlayerId;
            aResult.TournamentId = tp.Id;
            
            m_data.TournamentResults.Add(tp.CareerIndex, aResult);
            save = true;
        }
        if (save) {
            Save();
        }
        return aResult;
    }

    /// <summary>
    /// Marks the node completed and gives each child node a new status with the current rating;
    /// Dictionary.Add throws if a child key is already present.
    /// </summary>
    private void RefreshCompletedNodeStatus(TournamentParameters tp) {
        if (m_data.CupNodeStatuses.ContainsKey(tp.CareerIndex)) {
            m_data.CupNodeStatuses[tp.CareerIndex].IsCompleted = true;
        } else {
            Debug.Log("Node completed, but no status info available");
            CupNodeStatus status = CreateNodeStatus();
            status.IsCompleted = true;
            status.TryCount = 1;
            m_data.CupNodeStatuses.Add(tp.CareerIndex, status);
        }
        // deal with children
        foreach (string child in tp.Children) {
            m_data.CupNodeStatuses.Add(child, CreateNodeStatus());
        }
    }
    /// <summary>
    /// Freezes the player's rating at the moment the status is created, with TryCount at 0.
    /// </summary>
    private CupNodeStatus CreateNodeStatus() {
        CupNodeStatus status = new CupNodeStatus();
        status.FreezeRating = PlayerRating;
        status.TryCount = 0;
        return status;
    }

    /// <summary>
    /// A podium finish (1 to 3) unlocks only the first time, when there is no previous result or
    /// the previous best was 4 or worse; a previous 2 followed by a 1 is no new unlock.
    /// </summary>
    private bool IsNewCareerNodeUnlock(TournamentResults previousBest, int newPosition) {
        if (newPosition > 3) {
            return false;
        }
        if (previousBest == null) {
            return true;
        }

        if(previousBest.BestFinish > 3) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Failure is reported only while the node has never had a podium finish and the new position
    /// is 4 or worse; once it is unlocked, later poor results are not failures.
    /// </summary>
    private bool IsFailedCareerNodeUnlock(TournamentResults previousBest, int newPosition) {
        if(previousBest != null && previousBest.BestFinish <= 3) {
            return false;
        }
        
        if(newPosition <= 3) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Zero for a race never entered; otherwise the interval minus the time since entry, with no
    /// clamp, so it turns negative once the interval has passed. With an 86400 s interval entered
    /// 3600 s ago it returns 82800.
    /// </summary>
    public long SecondsTillNextDailyChallenge(string raceId) {
        long remaining = 0;
        if (m_data.DailyChallengeTimestamps.ContainsKey(raceId)) {
            long time = CloudStorage.GetServerTimeNow() - m_data.DailyChallengeTimestamps[raceId];
            remaining = Scoring.GetDailyChallengeIntervalInS() - time;
        }
        return remaining;
    }

    /// <summary>
    /// Stamps entry with the server time, overwriting any earlier stamp, which restarts the
    /// countdown.
    /// </summary>
    public void EnterDailyChallenge(string raceId) {
        if (m_data.DailyChallengeTimestamps.ContainsKey(raceId)) {
            m_data.DailyChallengeTimestamps[raceId] = CloudStorage.GetServerTimeNow();
        } else {
            m_data.DailyChallengeTimestamps.Add(raceId, CloudStorage.GetServerTimeNow());
        }
        Debug.Log("Entering daily");
        Save();
    }

    /// <summary>
    /// Outside Ready the amount is only queued, with no notification until it is applied; in Ready
    /// it is added, announced and saved at once.
    /// </summary>
    public void AddCredits(int amount) {
        if (m_careerState != CareerConnectionState.Ready) {
            // Queued amounts are applied once a fetch, refresh or override makes the career Ready.
            m_pendingCreditAdds.Add(amount);
        } else {
            m_data.Tickets += amount;
            NotificationCentre.Send(Notification.Types.CreditsAdded, amount);
            GameController.RaceController.Career.Save();
        }
    }

    List<int> m_pendingCreditAdds;
    /// <summary>
    /// Applies each queued amount with its own notification, saves, then empties the queue; callers
    /// set Ready first so that Save is not skipped.
    /// </summary>
    void HandlePendingCreditAdds() {
        foreach (int add in m_pendingCreditAdds) {
            m_data.Tickets += add;
            NotificationCentre.Send(Notification.Types.CreditsAdded, add);
        }
        Save();
        m_pendingCreditAdds.Clear();
    }

    /// <summary>
    /// Refuses amounts above the balance; otherwise deducts in memory even when Save skips because
    /// the state is not Ready.
    /// </summary>
    public bool UseCredits(int amount) {
        if (amount > m_data.Tickets) {
            return false; // You shall not pass
        }

        m_data.Tickets -= amount;
        Save();
        return true;
    }

    public bool CanAfford(int amount) {
        return (amount <= m_data.Tickets);
    }

    /// <summary>
    /// Owned if bought, or if the track costs nothing and its planet is owned, by purchase or by
    /// being free.
    /// </summary>
    public bool IsTrackOwned(string raceId) {
        if (m_data.RacesPurchased.Contains(raceId)) {
            return true;
        }
        // Test if free track on free planet
        RaceParameters rParams = GameController.Races.GetRace(raceId);
        if(Scoring.RacePrice(rParams) == 0) {
            if (IsPlanetOwned(rParams.PlanetId)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The price is checked before the purchase is recorded, so UseCredits cannot refuse
    /// afterwards; UseCredits also does the saving.
    /// </summary>
    public bool PurchaseTrack(string raceId) {
        if (m_data.RacesPurchased.Contains(raceId)) {
            Debug.LogError("Purchasing a track already owned: " + raceId);
            return false;
        }
        RaceParameters rParams = GameController.Races.GetRace(raceId);
        if (m_data.Tickets >= Scoring.RacePrice(rParams)) {
            m_data.RacesPurchased.Add(raceId);
            UseCredits(Scoring.RacePrice(rParams));
            Tracking.GameEvent(Tracking.GameEvents.RacePurchased, raceId);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Planets with price 0 count as owned without a purchase.
    /// </summary>
    public bool IsPlanetOwned(string planetId) {
        if (m_data.PlanetsPurchased.Contains(planetId)) {
            return true;
        }
        if (Scoring.PlanetPrice(planetId) == 0) {
            return true;
        }
        return false;
    }

    public bool PurchasePlanet(string planetId) {
        if (m_data.PlanetsPurchased.Contains(planetId)) {
            Debug.LogError("Purchasing a planet already owned: " + planetId);
            return false;
        }
        if (m_data.Tickets >= Scoring.PlanetPrice(planetId)) {
            m_data.PlanetsPurchased.Add(planetId);
            UseCredits(Scoring.PlanetPrice(planetId));
            Tracking.GameEvent(Tracking.GameEvents.PlanetPurchased, planetId);
            return true;
        }
        return false;
    }

    public void RefreshDriverRanking() {
        CloudStorage.RequestHandle<int> aHandle = CloudStorage.LoadDriverRanking(DriverPoints);
        aHandle.OnRequestComplete += DriverRankingAvailable;
    }

    /// <summary>
    /// A ranking of 0 means no answer: the cache keeps its old value, but listeners still receive
    /// the 0.
    /// </summary>
    public void DriverRankingAvailable(int ranking) {

        if (ranking == 0) {
            Debug.Log("Server didn't respond with driver ranking");
        } else {
            CachedDriverRanking = ranking;
        }
        if(DriverRankingChanged != null) {
            DriverRankingChanged(ranking);
        }
        
    }

    public int GetCachedBestTimeRanking(string raceId) {
        if (CachedBestTimeRanking.ContainsKey(raceId)) {
            return CachedBestTimeRanking[raceId];
        }
        return 0;
    }

    /// <summary>
    /// Without a personal best, 999999 is sent as the time, so the server ranks a very large time.
    /// </summary>
    public void RefreshBestTimeRanking(string raceId) {

        float aTime = GetBestFinishTime(raceId);
        if(aTime <= 0) {
            aTime = 999999;
        }

        CloudStorage.RequestHandle<BestTimeRanking> aHandle = CloudStorage.LoadBestTimeRanking(raceId, aTime);
        aHandle.OnRequestComplete += BestTimeRankingAvailable;
    }
    /// <summary>
    /// Listeners are called even when the answer is null, so they get a null ranking in that case.
    /// </summary>
    private void BestTimeRankingAvailable(BestTimeRanking ranking) {

        if (ranking == null) {
            Debug.Log("Server didn't respond with BestTimeRanking");
        } else {
            CachedBestTimeRanking[ranking.RaceId] = ranking.Ranking;
        }
        if (BestTimeRankingChanged != null) {
            BestTimeRankingChanged(ranking);
        }

    }

    public delegate void OnBestTimeRankingChanged(BestTimeRanking ranking);
    public delegate void OnDriverRankingChanged(int newRanking);
    
}
