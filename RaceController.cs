/*
 * Runs one race session from entry to results: it builds the race record, loads the scene, places
 * the player's vehicle, plays ghost replays, counts checkpoints and laps, and writes the outcome
 * into the career, tournament and replay store. EnterRace and InitRace create CurrentRace and
 * CurrentRaceResults and start asynchronous requests for reference races and ghosts. SwitchPlanet
 * and SwitchTrack bind the loaded scene and hook the checkpoint and finish-line callbacks.
 * StartCountdown spawns the vehicle and Go starts the clock and capture; the trigger handlers then
 * advance the checkpoint count and laps until a finish or an abort settles position, rating and
 * storage. Listeners are told through delegate fields, each checked for null before it is raised,
 * and a stoppable timer raises YouAreLost when no checkpoint is reached in time.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using System.Collections.Generic;
using UniversalIO;

public class RaceController
{
    /// <summary>
    /// When true, SwitchPlanet static-batches the planet's "Static" child and stores the time this
    /// took in BatchingDuration.
    /// </summary>
    public bool						BatchingEnabled = true;

    private 		GameObject		m_vehiclePrefab;
    /// <summary>
    /// The spawned player instance; SpawnVehicle destroys any earlier one first, and DestroyVehicle
    /// removes it and clears PlayerVehicle.
    /// </summary>
    private 		GameObject		m_vehicle;

    public 			Vehicle			PlayerVehicle;
    public 			GameObject		Planet;
    public   		Track 			Track;

    public   		OrbitFollow    	IntroCamera;
    public          GhostCapture	GhostCapture;
    public 			GhostPlayer		GhostPlayer;

	/// <summary>
	/// Ghosts raced against, sorted best first by GhostsReady; the player is counted on top of
	/// these, so the field size is Count + 1.
	/// </summary>
	public 			List<RaceData>	RaceGhostCars;
	/// <summary>
	/// Races used for track trails, the intro and, when not empty, the rating; null means none have
	/// arrived yet, which IsReadyForIntro relies on.
	/// </summary>
	public 			List<RaceData>	ReferenceRaces;
    
    public 			RaceClock		RaceClock;
    
    public			RaceMonitor		RaceMonitor;

	public 			RacePositionTracker 	PositionTracker;

    public 			RaceData		CurrentRace;
    public 			Tournament		CurrentTournament;
    public 			RaceResultsSnapshot		CurrentRaceResults;
	
	public 			string			CurrentPlanetId;
	public 			string			CurrentTrackId;

    private 		AudioListener	m_menuAudioListener;

	/// <summary>
	/// Set by GhostsReady and cleared by ResetRaceGhosts; IsRaceReady reports it.
	/// </summary>
	private 		bool			m_ghostsReady;

	public 			bool			IsTutorial;

    /// <summary>
    /// Seconds of real time the last static batching took.
    /// </summary>
    public 			float			BatchingDuration;

	public 			delegate void               OnCameraReady();
    public 			OnCameraReady              	CameraReady;

	public 			delegate void 				OnReadyForIntro();
	public 			OnReadyForIntro				ReadyForIntro;

	public 			delegate void 				OnRaceReady();
	public 			OnRaceReady					RaceReady;

	public 			delegate void 				OnRaceStarted();
	public 			OnRaceStarted				RaceStarted;

    public 			delegate void               OnRaceFinished();
    public 			OnRaceFinished              RaceFinished;

    /// <summary>
    /// These reuse the OnRaceFinished signature; FinishLineTriggered raises exactly one of
    /// TutorialRaceFinished, DailyChallengeRaceFinished or RaceFinished.
    /// </summary>
    public 			OnRaceFinished              WarmupFinished;
    public 			OnRaceFinished              TutorialRaceFinished;
    public 			OnRaceFinished              DailyChallengeRaceFinished;

    public 			delegate void               OnMissedCheckpoint();
    public 			OnMissedCheckpoint          MissedCheckpoint;

    public 			delegate void               OnLost();
    public 			OnLost                  	YouAreLost;

    public 			delegate void               OnCheckpointTriggered(float triggerTime, int completedCheckpoints);
    public 			OnCheckpointTriggered   	CheckpointTriggered;

    public 			delegate void               OnRaceAborted();
    public 			OnRaceAborted              	RaceAborted;

    public          delegate void               OnRaceResultsAvailable(RaceResultsSnapshot results);
    public          OnRaceResultsAvailable      RaceResultsAvailable;

    public			delegate void				OnCurrentLapChanged(int lapCount);
    public			OnCurrentLapChanged			CurrentLapChanged;

    private 		Timer						m_youAreLostTimer;
    /// <summary>
    /// Counts checkpoints over the whole race, not per lap; taken modulo CheckpointsPerLap it gives
    /// the checkpoint id expected next. With 4 per lap, checkpoints 0, 1 and 2 take it from 0 to 3,
    /// the finish line is accepted at 3 and takes it to 4, and 4 % 4 asks for checkpoint 0 again.
    /// </summary>
    private 		int							m_completedCheckpoints;

    public RaceController()
    {
        RaceClock       	= new RaceClock();
        RaceMonitor     	= new RaceMonitor();
        PositionTracker 	= new RacePositionTracker(this);
        // Built with 30000 and -1 and stopped at once, so it only counts while a race has started
        // it.
        m_youAreLostTimer   = new Timer(m_youAreLostTimer_Elapsed, null, 30000, -1);
        m_youAreLostTimer.Stop();

        // Rewards and level-ups reach the controller through these handlers whether or not a race
        // is running.
        NotificationCentre.Subscribe(Notification.Types.Reward, Rewarded);
        NotificationCentre.Subscribe(Notification.Types.LevelUp, LevelUp);
    }

    public 			string      	PlayerId				{ get { return Career.PlayerId;} }
    public 			Career			Career					{ get { return GameController.Career;} }
    public 			string			CurrentVehicleResource		{ get; set; }

    /// <summary>
    /// Returns 0 before any ghost list exists; an empty list still gives 1, the player alone.
    /// </summary>
    public			int						CurrentRaceParticipantCount 
    {
    	get
    	{
		    if (RaceGhostCars == null) 	{return 0;}
		    return RaceGhostCars.Count + 1;
    	}
    }
    public 			int						CurrentCheckpoint 
    {
		get {return m_completedCheckpoints;}
    }

    public 			bool				IsTournament
    {
		get { return CurrentTournament != null; }	
    }

    public 			bool				IsOnline
    {
		// Online needs loaded career data and a connection state of either Refreshing or Ready.
		get { return Career.DataReady && (Career.CareerState == Career.CareerConnectionState.Refreshing || Career.CareerState == Career.CareerConnectionState.Ready); }
    }

    public			bool				IsWarmup
    {
    	// A tournament race that is not official is the warm-up; this reads CurrentRace, so it
    	// expects a race whenever a tournament is set.
    	get { return (CurrentTournament != null && !CurrentRace.IsOfficial); }
    }

	/// <summary>
	/// Adds the reward to the current race's snapshot when there is one, and adds it to the career
	/// XP in every case; eventData has to be a RewardEvent or the cast throws.
	/// </summary>
	private void 	Rewarded(object eventData)
	{
        var data =  (RewardEvent) eventData;

        if(CurrentRaceResults != null)
        {
            CurrentRaceResults.AddXp(data.RewardReason, data.RewardAmount);
        }

        Career.XP = Career.XP + data.RewardAmount;
	}

	/// <summary>
	/// eventData has to be a boxed int; only a flag is set on the snapshot, the level number is
	/// just logged.
	/// </summary>
	private void 	LevelUp(object eventData)
	{
        int data =  (int) eventData;

        Debug.Log("LEVEL UP "+data);
        if(CurrentRaceResults != null)
        {
            CurrentRaceResults.LevelUpAchieved = true;
        }
	}

	/// <summary>
	/// Must run before SpawnVehicle or DestroyVehicle, which toggle the AudioListener found here.
	/// </summary>
	public 			void		   					InitStuff(OrbitFollow introCam, GhostCapture capture, GhostPlayer ghostPlayer)
	{
		IntroCamera 	= introCam;
		GhostCapture 	= capture;
		GhostPlayer		= ghostPlayer;

        // The camera object is switched on only for the lookup, as GetComponentInChildren skips
        // inactive objects by default, and is switched off again.
        IntroCamera.gameObject.SetActive(true);
		m_menuAudioListener 	= IntroCamera.GetComponentInChildren<AudioListener>();
        IntroCamera.gameObject.SetActive(false);
	}

	public 			void		   					SetCurrentTournament(Tournament tournament)
	{
		CurrentTournament = tournament;
	}

	/// <summary>
	/// Expects CurrentTournament to have been set; Resume chooses between resuming and entering the
	/// cup node, and the returned status, with its frozen rating, is passed to FetchData only when
	/// the tournament data is not yet loaded.
	/// </summary>
	public 			void		   					EnterTournament()
	{
		CupNodeStatus freezedScore;
		if (!CurrentTournament.Resume)
		{
			freezedScore = Career.EnterCupNode(CurrentTournament.Parameters);
		}
		else
		{
			freezedScore = Career.ResumeCupNode(CurrentTournament.Parameters);
		}
		
		if (!CurrentTournament.IsDataReady)
		{
			CurrentTournament.DataReady += TournamentReady;
			Debug.Log("My rating is " + Career.PlayerRating + " but using rating " + freezedScore.FreezeRating);
			CurrentTournament.FetchData(freezedScore);
		}
	}
	
	private void 	TournamentReady()
	{
	 	Debug.Log("Tournament data fetched");
	}

	/// <summary>
	/// Unlike CleanupTournament, this also calls Abort on the tournament before dropping it.
	/// </summary>
	public 			void		   					AbortTournament()
	{
		if (CurrentTournament != null)
		{
			CurrentTournament.Abort();
			CurrentTournament = null;
		}
	}

	public 			void		   					CleanupTournament()
	{
		CurrentTournament = null;	
	}

	public 			void		   					EnterTournamentRace()
	{
		RaceParameters race = GameController.Races.GetRace(CurrentTournament.GetNextRace());
		EnterRace(race);
	}	

	public 			void		   					EnterTutorialRace()
	{
		EnterRace(GameController.Races.GetTutorialRace(), true);
	}

	/// <summary>
	/// SetUnofficialRace has to follow EnterRace, because InitRace marks every new race as
	/// official.
	/// </summary>
	public 			void		   					EnterRandomOfflineRace()
	{
		RaceParameters race = GameController.Races.GetRandomOwnedRaceWithPromo(Career, false);
		EnterRace(race);
        SetUnofficialRace();
	}

	public 			void		   					EnterRandomOwnedRaceWithPromo()
	{
        RaceParameters race = GameController.Races.GetRandomOwnedRaceWithPromo(Career, true);
		EnterRace(race);
	}

	/// <summary>
	/// Restarts the same race without reloading the scene or fetching ghosts again, and goes
	/// straight to the countdown.
	/// </summary>
	public 			void							InstantRetry()
	{
        bool        isOfficial  = CurrentRace.IsOfficial;
        bool        isTutorial  = IsTutorial;
        // InitRace makes a new results snapshot, so the retries made so far are kept here too.
        int         retryCount  = CurrentRaceResults.RetryCount;

        // Marking the run aborted first makes StopCapturing skip storing the partial run and makes
        // CleanupRace reset the track and remove the vehicle.
        CurrentRace.RaceResult = RaceResult.Aborted;
        StopCapturing();
        CleanupRace();

		// Get race parameters for the same race again
		RaceParameters race = GameController.Races.GetRace(CurrentRace.RaceId);
		
		// Reinit stuff like it's the first start

		InitRace(race);

        // InitRace set these back to defaults, so the values saved above are put back.
        IsTutorial          = isTutorial;
        CurrentRace.IsOfficial     = isOfficial;

        CurrentRaceResults.RetryCount = retryCount + 1;
        
        // Ghosts are already initialized for this race, so use that info
		GhostsReady(RaceGhostCars);
		
		GameController.UI.ChangeState(UIController.State.RaceCountdown);
	}

	/// <summary>
	/// Unlike InstantRetry, this goes through EnterRace, so the scene is loaded again, the race
	/// becomes official and the tutorial flag is cleared.
	/// </summary>
	public 			void		   					RetryRace()
	{
		EnterRace(GameController.Races.GetRace(CurrentRace.RaceId));
	}

	public 			void		   					EnterRace(RaceParameters race, bool isTutorial = false)
	{
		// InitRace clears IsTutorial, so the flag is set after it and before SetupReferenceGhosts,
		// which picks the tutorial reference race from it.
		InitRace(race);
		IsTutorial 		= isTutorial;
		ResetRaceGhosts();
		// With Track null, reference races arriving before the scene is ready are only stored;
		// SwitchTrack builds the trails later.
		Track = null;
		SetupReferenceGhosts();
        SceneLoader.Load(race, UIController.State.RaceIntro, false);
	}

	public 			void		   					EnterHomePlanet(UIController.State nextState = UIController.State.Home)
	{
		// With no current race, SetupGhosts falls through to the offline data for CurrentTrackId.
		CurrentRace = null;
		ResetRaceGhosts();
		Track = null;
		SetupHomeGhosts();
		SceneLoader.LoadHome(nextState);
	}

	private 		void		   					InitRace(RaceParameters rp)
	{
		// Every race uses this one vehicle resource, loaded by SpawnVehicle.
		CurrentVehicleResource 		= "RacerFurious";

		CurrentRace 					= new RaceData(rp.Id, rp.TrackId, rp.LapCount);
        CurrentRace.PlayerId            = PlayerId;
        CurrentRace.PlayerRating        = Career.PlayerRating;
		CurrentRace.PlayerName 			= Career.PlayerName;
        CurrentRace.Flag                = Career.Flag;
		CurrentRace.Name 				= rp.Name;
		CurrentRace.IsOfficial    = true;

		IsTutorial = false;

		RaceClock.ResetClock();

        // A fresh snapshot per race; PreviousBest comes from the career's best time for this race
        // id.
        CurrentRaceResults = new RaceResultsSnapshot();
        CurrentRaceResults.PreviousBest = Career.GetBestFinishTime(CurrentRace.RaceId);
	}

	public 			void							SetUnofficialRace()
	{
	    CurrentRace.IsOfficial     = false;
	    CurrentRaceResults.IsOfficial = false;
	}

    /// <summary>
    /// The flag makes FinishLineTriggered raise DailyChallengeRaceFinished, and the ghosts are
    /// replaced with the daily challenge set.
    /// </summary>
    public          void                            SetupDailyChallenge()
    {
        CurrentRaceResults.IsDailyChallenge = true;
        SetupChallengeGhosts();
    }

	private 		void		   					ResetTrack()
	{
		// The checkpoint count is cleared even when no track is loaded.
		m_completedCheckpoints = 0;
		if (Track != null)
		{
			Track.ResetTrack();
			Track.FinishLine.SetLapDisplay(string.Empty);
		}
			
	}

	private 		void		   					ResetLap()
	{
		// Resets the track between laps without touching the checkpoint count, which runs over the
		// whole race.
		Track.ResetTrack();
	}

	public 			void		   					PauseRace()
	{
		// Pausing and resuming touch only the lost timer, not the race clock.
		m_youAreLostTimer.Stop();
	}
	
	public 			void		   					ResumeRace()
	{
		m_youAreLostTimer.Start();
	}

	private 		void		   					AbortDueCrash(RaceEvent re)
	{
		if (re == RaceEvent.BreakingHit) {
			AbortRace(true);
		}
	}

	public 			void		   					AbortRace()
	{
		AbortRace(false);
	}

	public          void                            AbortRace(bool abortDueCrash)
	{
		m_youAreLostTimer.Stop();
		
		// In a warm-up with a listener, only WarmupFinished is raised: no clock stop, results or
		// storage. Without a listener the abort runs in full.
		if (IsWarmup && WarmupFinished != null) {
			
			WarmupFinished();
			return;
		}

		RaceClock.StopClock();

		if (abortDueCrash) {
			
			CurrentRace.RaceResult = RaceResult.Crashed;
			// A crash records this fixed time and orbits the camera around the wreck; the ghost
			// capture keeps running until StopCapturing stores it.
			CurrentRace.RaceTime = 99999;

			IntroCamera.MoveInOrbit(m_vehicle.transform, Vector3.one, CrashCameraReady);
		}
		else {

			CurrentRace.RaceResult = RaceResult.Aborted;
            
            // On a plain abort the capture is stopped and its data is not kept.
            GhostCapture.StopCapturing();
			GameObject randomCar = GhostPlayer.RandomCar();
			if (randomCar != null)
				IntroCamera.SetIntroMode(randomCar.transform);
			else 
				IntroCamera.MoveInOrbit(Track.GetFinishLine(), Vector3.one, 
		                                AbortCameraReady); 
		}
        
		// Aborted and crashed races still get a position, gap, rating change and tournament score.
		UpdateFinalRacePositionAndGap(PositionTracker.GetRaceAbortedPositionAndGap());
		
		UpdateCareerWithRaceResult();

		if (IsTournament) {
			CurrentTournament.UpdateTournamentScore(RaceGhostCars, CurrentRaceResults);
		}

		if (RaceAborted != null) {
		    RaceAborted();
		}
	}

	private 		void		   			AbortCameraReady()
	{
		Debug.Log ("Abort camera transition done");
		IntroCamera.SetIntroMode(Track.GetFinishLine());
	}

	private 		void		   			CrashCameraReady()
	{
		Debug.Log ("Crash camera transition done");
	}

	/// <summary>
	/// Stops every running part of a race and returns to a neutral state; the tournament reference
	/// is dropped without calling Abort.
	/// </summary>
	public 			void		   			MasterRaceReset()
	{
		if (m_youAreLostTimer != null) {
			m_youAreLostTimer.Stop();
		}
		RaceClock.StopClock();
		if (GhostCapture.IsCapturing())
			GhostCapture.StopCapturing();
		
		IntroCamera.SetIntroMode(null);
		ResetTrack();
		DestroyVehicle();
		CleanupTournament();
		ResetRaceGhosts();
	}

	public 			void		   			SkipTournamentRace()
	{
		// Aborted plus an official tournament race makes StopCapturing call the callback below
		// with an empty list instead of storing the run.
		CurrentRace.RaceResult = RaceResult.Aborted;

		CurrentTournament.UpdateSkippedTournamentScore();

		// Stored as missing, as a race given up is, so the cup moves on to its next race.
		StopCapturing(ids => CurrentTournament.AddRaceDataId("missing"));
	}

	private 		void		   			UpdateCareerWithRaceResult()
	{
		if (IsTutorial)
		{
			// The tutorial rating is taken from the finish time alone, which
			// UpdateFinalRacePositionAndGap has already copied in.
			CurrentRaceResults.RatingDelta = Scoring.GetInitialRating(CurrentRaceResults.Time);
			Career.SetTutorialFinish(CurrentRace, CurrentRaceResults);
		}
		else
		{
			float rating = Career.PlayerRating;
			
			// Reference races are preferred, then the ghosts raced; with neither the rating stays
			// as it is and the delta is 0.
			if (ReferenceRaces != null && ReferenceRaces.Count > 0)
				rating = RaceMonitor.CalculateRating(Career.PlayerRating, CurrentRaceResults.LatestPosition, ReferenceRaces);
			else if (RaceGhostCars.Count > 0)
				rating = RaceMonitor.CalculateRating(Career.PlayerRating, CurrentRaceResults.LatestPosition, RaceGhostCars);
			else
				Debug.LogWarning("Could not improve rating! No reference races.");
			
			// For example 1000 rising to 1012 gives a delta of 12; driver points are computed from
			// the new rating, not the old one.
			CurrentRaceResults.RatingDelta = rating - Career.PlayerRating;
			
			RaceParameters rp = GameController.Races.GetRace(CurrentRace.RaceId);
			
			CurrentRaceResults.DriverPoints = Scoring.GetRaceDriverPoints(rp, rating, CurrentRaceResults);
			
			Career.SetRaceFinish(CurrentRace, CurrentRaceResults);
		}
	}

	//handles aborted and true race finish cases
	private 		void		   			UpdateFinalRacePositionAndGap(RaceResultsSnapshot latestStats)
	{
		//update final placement
		CurrentRaceResults.LatestPosition = latestStats.LatestPosition;
		CurrentRaceResults.GapToLeader = latestStats.GapToLeader;
		CurrentRaceResults.LapsDown = latestStats.LapsDown;
        // The time comes from the position tracker's snapshot as well, so both finish and abort
        // paths set it here.
        CurrentRaceResults.Time = latestStats.Time;
	}

	public 			void		   			PlayRaceOutro()
	{
		// Only a finished race moves the camera to the finish line; the vehicle is shut down in
		// every case.
		if (CurrentRace.RaceResult == RaceResult.Finished) {
			
			IntroCamera.SetIntroMode(Track.GetFinishLine());
		}

		if (m_vehicle != null)
		{
			Vehicle vehicle = m_vehicle.GetComponent<Vehicle>();
			vehicle.Shutdown();
		}
	}

	public 			void		   			StopWarmup()
	{
		// Throws away the warm-up's laps and checkpoint times and makes the race official, so the
		// next Go records a real run; the vehicle is removed and StartCountdown spawns a new one.
		CurrentRace.Laps.Clear();
		CurrentRace.IsOfficial = true;
		CurrentRace.CheckpointTimes.Clear();
		ResetTrack();
		DestroyVehicle();
	}

	/// <summary>
	/// Routes the run by kind: official tournament races go to StoreTournamentRace with the
	/// callback, or on abort call the callback with an empty list; other official races are stored
	/// unless aborted or a tutorial; unofficial races are saved offline unless aborted. The
	/// callback is only called in the tournament branches.
	/// </summary>
	public 			void		   			StopCapturing(CloudStorage.RequestHandle<List<string>>.RequestCompleted<List<string>> callback = null )
	{
		if (CurrentRace == null) return;
		
		if (GhostCapture.IsCapturing()) {
            
			CurrentRace.CaptureData = GhostCapture.StopCapturing(true);
		}
		
		if (CurrentRace.IsOfficial)
		{
			if (IsTournament)
			{
				if (CurrentRace.RaceResult == RaceResult.Aborted)
				{
					if (callback != null)
						callback(new List<string>());
				}
				else
				    GameController.ReplayDatabase.StoreTournamentRace(CurrentRace, callback);
			}
			else if (CurrentRace.RaceResult != RaceResult.Aborted && !IsTutorial)
			{
			    GameController.ReplayDatabase.StoreRace(CurrentRace);
			}
		}
		else
		{
		    if (CurrentRace.RaceResult != RaceResult.Aborted)
		    {
			    GameController.ReplayDatabase.SaveOfflineRace(CurrentRace);
		    }
		}
	}

	private 		void		   			FinishLineTriggered(float timeFix)
	{
        // The finish line counts only once the lap's other checkpoints are done, so it acts as the
        // last checkpoint of each lap.
        if (m_completedCheckpoints % Track.CheckpointsPerLap() != Track.CheckpointsPerLap()-1)
        {
            // Make sure race just started and the player can't stop the timer by piling in the start line
            if (MissedCheckpoint != null && RaceClock.CurrentTime > 10)
            {
                MissedCheckpoint();
            }
            return;
        }

		// The warm-up ends at its first valid crossing.
		if (IsWarmup) {
			if (WarmupFinished != null)
				WarmupFinished();
			return;
		}

		m_youAreLostTimer.Stop();
		Track.FinishLine.FinishLineTriggered();
		m_completedCheckpoints++;
		SendCheckpointGameEvent(m_completedCheckpoints);
		// The lap keeps the race clock at the crossing minus timeFix, which is total race time,
		// not the lap's own length.
		CurrentRace.Laps[CurrentRace.Laps.Count-1].Time = RaceClock.CurrentTime - timeFix;
		CurrentRace.CheckpointTimes.Add(RaceClock.CurrentTime - timeFix);

		// Go added the first lap, so Laps.Count is the lap being driven. With 3 laps: at 1 a
		// second lap is added, at 2 "final_lap" plays and a third is added, at 3 the race
		// finishes.
		if (CurrentRace.MaxLapCount == CurrentRace.Laps.Count)
		{
			AudioManager.PlaySfx("race_complete");
			RaceClock.StopClock();
			// Shifting by -timeFix makes RaceTime match the time stored for the last lap and
			// checkpoint.
			RaceClock.Shift(-timeFix);
			CurrentRace.RaceTime = RaceClock.CurrentTime;
			CurrentRace.RaceResult = RaceResult.Finished;

			UpdateFinalRacePositionAndGap(PositionTracker.GetRaceFinishedPositionAndGap());
			
			UpdateCareerWithRaceResult();

			if (IsTournament)
			{
				CurrentTournament.UpdateTournamentScore(RaceGhostCars, CurrentRaceResults);
			}

			RefreshFinishLine();

			if (IsTutorial)
			{
				if (TutorialRaceFinished != null)
				{
					TutorialRaceFinished();
				}
			}
            else if (CurrentRaceResults.IsDailyChallenge)
            {
                if (DailyChallengeRaceFinished != null)
                {
                    DailyChallengeRaceFinished();
                }
            }
            else if (RaceFinished != null)
			{
				RaceFinished();
			}
		}
		else {
			// The lost timer runs again only when laps remain; it was stopped above.
			m_youAreLostTimer.Start();
			
			if (CurrentRace.MaxLapCount - 1 == CurrentRace.Laps.Count)
				AudioManager.PlaySfx("final_lap");
			
			CurrentRace.Laps.Add(new Lap());

			if (CurrentLapChanged != null)
			{
				CurrentLapChanged(CurrentRace.CurrentLap);
			}
			
			ResetLap();

			// The lap display stays blank until the next checkpoint calls RefreshFinishLine.
			Track.FinishLine.SetLapDisplay(string.Empty);
		}
	}

	/// <summary>
	/// Any checkpoint, right or wrong, restarts the lost timer; only the one whose id matches the
	/// count modulo CheckpointsPerLap advances the race, others raise MissedCheckpoint.
	/// </summary>
	private 		void		   			CheckpointTriggeredHandler(Checkpoint sender, float timeFix)
	{
		m_youAreLostTimer.Stop();
		m_youAreLostTimer.Start();

		if (sender.CheckpointId == m_completedCheckpoints % Track.CheckpointsPerLap()) 
		{
			sender.SetCheckpointTriggerState(true);
			m_completedCheckpoints++;
			// The time goes both to the current lap and to the race-wide list, which GhostsReady
			// later uses to rank ghosts.
			CurrentRace.Laps[CurrentRace.Laps.Count-1].CheckpointTimes.Add(RaceClock.CurrentTime - timeFix);
			CurrentRace.CheckpointTimes.Add(RaceClock.CurrentTime - timeFix);
			RefreshFinishLine();
			if (CheckpointTriggered != null)
				CheckpointTriggered(RaceClock.CurrentTime - timeFix, m_completedCheckpoints);

			SendCheckpointGameEvent(m_completedCheckpoints);
		}
		else 
		{
			if (MissedCheckpoint != null)
				MissedCheckpoint();
		}
	}

	/// <summary>
	/// With 3 laps: CurrentLap 1 shows "2", CurrentLap 2 shows "Last lap", and 3 or more shows
	/// "Finish".
	/// </summary>
	private 		void		   			RefreshFinishLine()
	{
		if (CurrentRace.CurrentLap >= CurrentRace.MaxLapCount)
		{
			Track.FinishLine.SetLapDisplay( "Finish" );
		}
		else if (CurrentRace.CurrentLap == (CurrentRace.MaxLapCount-1))
		{
			Track.FinishLine.SetLapDisplay( "Last lap" );
		}
		else
		{
			Track.FinishLine.SetLapDisplay( (CurrentRace.MaxLapCount - CurrentRace.CurrentLap).ToString () );
		}
	}
	
	private void SendCheckpointGameEvent(int cpCompleted)
	{
		var checkpoint 				= new CheckpointEvent();
		checkpoint.CheckpointNumber	= cpCompleted;
		// The total includes the finish line, since it counts as one checkpoint per lap.
		checkpoint.TotalCheckpoints	= CurrentRace.MaxLapCount * Track.CheckpointsPerLap();
		checkpoint.Position			= PositionTracker.Position;
		checkpoint.TotalRacers		= RaceGhostCars.Count + 1;
		// Needs a spawned PlayerVehicle carrying a VehicleEvents component.
		checkpoint.DamageAmount		= PlayerVehicle.GetComponent<VehicleEvents>().DamageAmount;
        checkpoint.IsOfficial       = CurrentRace.IsOfficial;
        checkpoint.PlayerXpLevel    = Career.XPLevel;
		NotificationCentre.Send(Notification.Types.Checkpoint, checkpoint);
	}

	public 			void		   				RaceGhostsToStartLine()
	{
		GhostPlayer.Init(RaceGhostCars, 1);
	}
	
	public 			void		   				StartCountdown()
	{
		SpawnVehicle();

		m_completedCheckpoints = 0;

		// In a tournament warm-up the ghosts are cleared instead of lined up.
		if (IsTournament && !CurrentRace.IsOfficial)
		{
			GhostPlayer.Reset();
		}
		else
		{
			RaceGhostsToStartLine();
		}

		IntroCamera.MoveInOrbit(m_vehicle.transform, Vector3.one, CameraReadyForCountdown);
	}
	
	private 		void		   			CameraReadyForCountdown()
	{
		// The vehicle may have been removed, for example by MasterRaceReset, while the camera was
		// moving.
		if (m_vehicle == null) return;

        IntroCamera.SetRaceMode(m_vehicle.transform);
		if (CameraReady != null)
		{
			CameraReady();
		}
	}

	private 		void		   			SpawnVehicle()
	{
		if (m_vehicle != null) Object.Destroy(m_vehicle);
		
		m_vehiclePrefab = Resources.Load(CurrentVehicleResource) as GameObject;
	    
		Quaternion  	startRotation;
		Vector3    		startPosition;
	    Track.GetRandomStartPosition(out startPosition, out startRotation);
	    	
		m_vehicle 			= Object.Instantiate(m_vehiclePrefab, startPosition, startRotation) as GameObject;

		PlayerVehicle 		= m_vehicle.GetComponent<Vehicle>();
		PlayerVehicle.Reset();
		PlayerVehicle.Planet = Planet.transform;
		// A BreakingHit from the vehicle ends the race as a crash through AbortDueCrash.
		m_vehicle.GetComponent<VehicleEvents>().VehicleEventHandler += AbortDueCrash;

		// Kinematic until Go, so the car stays on the start spot during the countdown.
		m_vehicle.rigidbody.isKinematic = true;

		// The menu listener is off while a vehicle exists; DestroyVehicle turns it back on.
		m_menuAudioListener.enabled = false;
	}

	private 		void		   				DestroyVehicle()
	{
		if (m_vehicle != null) Object.Destroy(m_vehicle);
		
		PlayerVehicle = null;

		m_menuAudioListener.enabled = true;
	}

	public 			void		   				Go()
	{
		m_vehicle.rigidbody.isKinematic = false;
		GhostPlayer.Play();
		RaceClock.StartClock(-1);
		
		// The handlers write into Laps[Count-1], so this first lap has to exist before any
		// trigger.
		CurrentRace.Laps.Add(new Lap());
		
		// Warm-up runs are not captured.
		if (!IsWarmup)
			GhostCapture.StartCapturing(m_vehicle.transform.FindChild("Model"), m_vehicle.GetComponent<Vehicle>().Shadow );

		m_youAreLostTimer.Start();
		
		if (RaceStarted != null) {
			RaceStarted();
		}
	}
    
    private         void                       m_youAreLostTimer_Elapsed(object state)
    {
        // The elapsed callback does not act itself; it hands IndicateYouAreLost to ExecuteLater.
        ApplicationFocusController.ExecuteLater(IndicateYouAreLost);    
    }
    
	public 			void		   				IndicateYouAreLost()
	{
        m_youAreLostTimer.Stop();
		if (YouAreLost != null)
		{
			YouAreLost();
		}
	}
	
	public 			void		   				CleanupRace()
	{
		// Finished races keep their vehicle and track for the outro until CompleteRaceOutro.
		if (CurrentRace.RaceResult == RaceResult.Aborted)
		{
			ResetTrack();
			DestroyVehicle();
		}
	}

	public 			void		   				CompleteRaceOutro()
	{
		ResetTrack();
		DestroyVehicle();
	}

	/// <summary>
	/// Leaves RaceGhostCars as an empty list, so Count reads stay valid, and ReferenceRaces as
	/// null, so IsReadyForIntro is false until references arrive.
	/// </summary>
	private 		void		   		ResetRaceGhosts()
	{
		if (RaceGhostCars == null) {
			RaceGhostCars = new List<RaceData>();
		}
		
		RaceGhostCars.Clear();
		GhostPlayer.Reset();
		
		if (ReferenceRaces == null) {
			ReferenceRaces = new List<RaceData>();
		}
		
		ReferenceRaces.Clear();
		ReferenceRaces = null;
		m_ghostsReady = false;
	}
	
	public 			void		   				SetupChallengeGhosts()
	{
		ResetRaceGhosts();
        // The daily challenge time span, in seconds, is passed as a uint.
        GameController.ReplayDatabase.GetDailyChallengeRaces(CurrentRace.RaceId, GhostsReady, (uint)Scoring.GetDailyChallengeTimeSpanInS());
	}
	
	private 		void		   				SetupReferenceGhosts()
	{
		// Offline, an empty list is delivered at once; online, the tutorial asks for a fixed race
		// id and rating, other races for the current race and the player's rating.
		if (IsOnline)
		{
            if (IsTutorial)
            {
                GameController.ReplayDatabase.GetReferenceRaces("flatPlanet_Track1_3", 1023, ReferenceRacesReady);
            }
            else
            {
                GameController.ReplayDatabase.GetReferenceRaces(CurrentRace.RaceId, Career.PlayerRating, ReferenceRacesReady);
            }
		}
		else
		{
			ReferenceRacesReady(new List<RaceData>());
		}
	}

	private			void						SetupHomeGhosts()
	{
		RaceParameters featuredRace = GameController.Races.GetFeaturedRace();
		// Only the Ready state fetches online, unlike IsOnline, which also accepts Refreshing;
		// otherwise locally stored data for the featured track is used.
		if (Career.CareerState == Career.CareerConnectionState.Ready)
		{
			GameController.ReplayDatabase.GetReferenceRaces(featuredRace.Id, Career.PlayerRating, ReferenceRacesReady);
		}
		else
		{
			//Offline
			ReferenceRacesReady(GameController.ReplayDatabase.GetOfflineRaceData(featuredRace.TrackId, string.Empty));	
		}
	}

	public 			void		   				SetupGhosts()
	{
		// Tournament ghosts come first; otherwise the source depends on whether a race exists,
		// whether the player is online and whether this is the tutorial.
		if (IsTournament)
		{
			CurrentTournament.GetGhostsForCurrentRace(GhostsReady);
		}
		else if (CurrentRace != null)
		{
			if (!IsOnline)
			{
				GhostsReady(GameController.ReplayDatabase.GetOfflinePersonalBest(CurrentRace.RaceId));
			}
			else if (IsTutorial)
			{
				GameController.ReplayDatabase.GetRaceDataWithId("flatPlanet_Track1_tutorial", PlayerId, 9000, GhostsReady);
			}
			else
			{
				GameController.ReplayDatabase.GetRaceDataWithId(CurrentRace.RaceId, PlayerId, Career.PlayerRating, GhostsReady);
			}
		}
		else
		{
			GhostsReady(GameController.ReplayDatabase.GetOfflineRaceData(CurrentTrackId, string.Empty));
		} 
	}
	

	public 			void		   				ShowTopGhostIndicators()
	{
		// Expects a tournament; ids with no loaded ghost are skipped, so fewer than three
		// indicators can be shown.
		List<string> topThreeGhosts = CurrentTournament.GetTop3Ghosts();
		List<RaceData> topDogs = new List<RaceData>();
		foreach (string id in topThreeGhosts)
		{
			RaceData race = GetRaceDataWithId(id);
			if (race != null)
			{
				topDogs.Add(race);
			}
		}
		
		GhostPlayer.ShowTop3Indicators(topDogs);
	}
	
	public 			void		   				HideTopGhostIndicators()
	{
		GhostPlayer.HideTop3Indicators();
	}
	
	private			RaceData					GetRaceDataWithId(string id)
	{
		// Linear scan by PlayerId; the first match wins.
		foreach (RaceData race in RaceGhostCars)
		{
			if (race.PlayerId == id)
			{
				return race;
			}
		}
		
		// Ghost was not found
		return null;
	}

	private 		void		   				CleanupBrokenGhostsJustInCase(List<RaceData> ghosts)
	{
		//No ghost data from any reason or data from other race - discard this ghost.
		for (int i = 0; i < ghosts.Count; )
		{
			if (ghosts[i].CaptureData == null)
			{
				Debug.LogWarning("Ghost with corrupted data. Discard.");
				ghosts.RemoveAt(i);
			}
			else if (!IsTutorial && CurrentRace != null && ghosts[i].RaceId != CurrentRace.RaceId)
			{
				Debug.LogWarning("Ghost with wrong race id. Discard player id " + ghosts[i].PlayerId);
				ghosts.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}

    private 		void		   				ReferenceRacesReady(List<RaceData> ghosts)
	{
		// The list is stored before the checks below, so even a reply that is ignored replaces
		// ReferenceRaces.
		ReferenceRaces = ghosts;

		if (ReferenceRaces == null) {
			ReferenceRaces = new List<RaceData>();
		}

		CleanupBrokenGhostsJustInCase(ReferenceRaces);

		// Before the scene is ready only the list is kept; SwitchTrack then builds the trails and
		// raises ReadyForIntro.
		if (Track == null) {
			return;	
		}
		if (ReferenceRaces.Count > 0 && ReferenceRaces[0].TrackId != Track.TrackId) {
			//Track change on-the-go, this reply has nothing to us so ignore it
			return;
		}
		Track.GenerateTrails(ReferenceRaces);

		if (ReadyForIntro != null)
			ReadyForIntro();
	}

	/// <summary>
	/// Works on the caller's list in place and keeps that same list as RaceGhostCars.
	/// </summary>
	private 		void		   				GhostsReady(List<RaceData> ghosts)
	{
		if (ghosts == null) {
			//Server didn't respond and master reset was done (RetryRace from retry dialog),
			//this callback is ignored. Otherwise there might be null value exception when removing tournament from it's content.
			Debug.Log("Server didn't respond to ghosts query. Master reset was already done. Ignore GhostsReady.");
			return;	
		}

		//Clean broken ghosts

		CleanupBrokenGhostsJustInCase(ghosts);

		//Tournament ready

		if (IsTournament)
		{
			CurrentTournament.MangleFakeParticipants(ghosts);
		}

		m_ghostsReady = true;

		//Set ghosts

		RaceGhostCars = ghosts;

		//Sort best runs first
		RaceGhostCars.Sort(delegate(RaceData x, RaceData y) {
			// More checkpoint times rank first, then the lower race time: A with 12 times and 95
			// s, B with 12 and 90 s, C with 8 and 60 s sort as B, A, C.
			if (x.CheckpointTimes.Count > y.CheckpointTimes.Count) return -1;
			if (x.CheckpointTimes.Count < y.CheckpointTimes.Count) return 1;
			if (x.RaceTime < y.RaceTime) return -1;
			if (x.RaceTime > y.RaceTime) return 1;
			return 0;
		});
	
		//Ready to move on

		if (RaceReady != null) {
		    RaceReady();
		}
	}
	
	public 			bool		   				IsRaceReady()
	{
		return m_ghostsReady;
	}

	public					bool				IsReadyForIntro()
	{
		// Needs both a bound track and arrived reference races.
		return Track != null && ReferenceRaces != null;
	}

	public 			void		   				PlayTrackIntro()
	{
		// With no references yet, the intro plays an empty list.
		if (ReferenceRaces == null) {
			ReferenceRaces = new List<RaceData>();
		}
		
	    GhostPlayer.Init(ReferenceRaces, 1);
	 	GhostPlayer.Play();
	}

	public 			void		   				SwitchPlanet()
	{
		// Binds the loaded scene's object named "Planet"; the track id is cleared until
		// SwitchTrack finds the track.
		Planet = GameObject.Find("Planet");
		CurrentPlanetId = Planet.GetComponent<Planet>().PlanetId;
		CurrentTrackId = null;
		if (BatchingEnabled)
		{
			float start = Time.realtimeSinceStartup;
			StaticBatchingUtility.Combine(Planet.transform.Find("Static").gameObject);
			BatchingDuration = Time.realtimeSinceStartup - start;
		}
	}

	public 			void		   				SwitchTrack()
	{
		Track = GameObject.Find("Track").GetComponent<Track>();
		CurrentTrackId = Track.TrackId;

		if (CurrentRace != null)
		{
			RaceParameters race = GameController.Races.GetRace(CurrentRace.RaceId);
			// Reverse races turn the track round before the trigger handlers are subscribed.
			if (race.IsReverse)
			{
				Track.Reverse();
			}
		}

		Track.SubscribeCheckpoints(CheckpointTriggeredHandler);
		Track.SubscribeFinishline(FinishLineTriggered);

		// If reference races arrived before the track, the trails and ReadyForIntro are done here;
		// otherwise ReferenceRacesReady does them when the reply comes.
		if (ReferenceRaces != null) {
			Track.GenerateTrails(ReferenceRaces);

			if (ReadyForIntro != null)
				ReadyForIntro();
		}
	}
}
