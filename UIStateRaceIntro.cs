/*
 * Drives the pre-race screen. It picks one of three button layouts (tutorial, tournament or quick
 * race), and a purchase overlay replaces the play buttons when the track is not owned. It fills
 * the lap, planet, track and best-time labels, and runs a camera move whose completion reveals the
 * delayed buttons. Activate subscribes to server-availability changes, and to
 * RaceController.ReadyForIntro when the race is not yet ready; Deactivate removes both. Button
 * handlers pass control to GameController.RaceController and GameController.UI, mostly by setting
 * up ghosts and switching to RaceCountdown. Online, the global best time arrives asynchronously
 * through DataUpdated, which does nothing once the screen is inactive.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UIStateRaceIntro : IUIStateBehaviour
{
    /// <summary>
    /// Hidden at the start of Activate and shown only when the intro camera move finishes in
    /// OnSmoothingDone; Back does nothing while it is hidden.
    /// </summary>
    public GameObject DelayedButtons;
    public PRButton RaceButton;
    public PRButton PracticeButton;
    public PRButton DailyChallengeButton;
    public PRButton TournamentRaceButton;
    public PRButton TutorialRaceButton;
    public PRButton HomeButton;
    public PRButton NextButton;
    public PRButton BuyPlanetButton;
    public GameObject QuickplayButtons;
    public GameObject TournamentButtons;
    public GameObject TutorialButtons;
    public GameObject PurchaseButtons;
    public CountdownLabel DailyChallengeTimer;
    public UILabel LapCount;
    public GameObject ReverseIndicator;
    public UILabel PlanetName;
    public UILabel TrackName;
    public AsyncLabel BestTime;
    public UILabel MyBestTime;
    public ScoreHeader ScoreHeader;
    public UILabel RacePrice;
    public GameObject CupRaceCountIndicator;
    public UILabel CupRaceCount;
    public UILabel PurchaseTitle;
    public UILabel PurchasePrice;
    public Ads Ads;
    public RaceParticipantsList Participants;
    public GameObject OfflineIndicator;
    public GameObject OrbitCam;
    public GameObject MenuCam;

    /// <summary>
    /// Wires each button's click event to its handler; the handlers are not removed anywhere in
    /// this class.
    /// </summary>
    public override void Init()
    {
        RaceButton.ButtonClicked += new PRButton.OnButtonClick(RaceClicked);
        PracticeButton.ButtonClicked += new PRButton.OnButtonClick(PracticeClicked);
        TournamentRaceButton.ButtonClicked += new PRButton.OnButtonClick(TournamentRaceClicked);
        TutorialRaceButton.ButtonClicked += new PRButton.OnButtonClick(TutorialRaceClicked);
        DailyChallengeButton.ButtonClicked += new PRButton.OnButtonClick(DailyChallengeClicked);
        HomeButton.ButtonClicked += new PRButton.OnButtonClick(HomeClicked);
        NextButton.ButtonClicked += new PRButton.OnButtonClick(NextClicked);
        BuyPlanetButton.ButtonClicked += new PRButton.OnButtonClick(BuyPlanetClicked);
    }

    /// <summary>
    /// Ghosts are set up before the switch to RaceCountdown so they exist when the countdown
    /// starts; the tracking event records race id and player rating, with the last two values
    /// passed as zero.
    /// </summary>
    private void RaceClicked()
    {
        RaceController raceController = GameController.RaceController;
        // Confirm the set up is done correctly before entering the race.
        raceController.SetupGhosts();
        GameController.UI.ChangeState(UIController.State.RaceCountdown);
        Tracking.GameEvent(Tracking.GameEvents.QuickRaceEnter, raceController.CurrentRace.RaceId, raceController.Career.PlayerRating, 0, 0);
    }

    /// <summary>
    /// Same entry path as a quick race, but without a tracking event.
    /// </summary>
    private void PracticeClicked()
    {
        RaceController raceController = GameController.RaceController;
        raceController.SetupGhosts();
        GameController.UI.ChangeState(UIController.State.RaceCountdown);
    }

    private void TournamentRaceClicked()
    {
        RaceController raceController = GameController.RaceController;
        raceController.SetupGhosts();
        GameController.UI.ChangeState(UIController.State.RaceCountdown);
        // Logs the tournament's career index and the position of the current race within that
        // tournament.
        Tracking.GameEvent(Tracking.GameEvents.CupRaceEnter, raceController.CurrentTournament.Parameters.CareerIndex, raceController.CurrentTournament.RaceIndex(raceController.CurrentRace.RaceId));
    }

    private void TutorialRaceClicked()
    {
        RaceController raceController = GameController.RaceController;
        raceController.SetupGhosts();
        GameController.UI.ChangeState(UIController.State.RaceCountdown);
        Tracking.GameEvent(Tracking.GameEvents.TutorialEnter, 1);
    }

    /// <summary>
    /// Daily challenges cost credits: UseCredits reports whether the charge went through, and if it
    /// did not, the player is sent to the GetCredits screen.
    /// </summary>
    private void DailyChallengeClicked()
    {
        RaceController raceController = GameController.RaceController;
        if (raceController.Career.UseCredits(DailyChallengePrice(raceController.CurrentRace.RaceId)))
        {
            // The price is already charged at this point, so on the tip path the credits are spent
            // before DailyChallengeTip opens; the PlayerPrefs key defaults to 0, which means the
            // tip is shown.
            if (PlayerPrefs.GetInt("challengeTipShown", 0) == 0)
            {
                GameController.UI.ChangeState(UIController.State.DailyChallengeTip);
            }
            else
            {
                // Confirm that the set up is done before entering the race.
                raceController.Career.EnterDailyChallenge(raceController.CurrentRace.RaceId);
                // Daily challenges use SetupDailyChallenge rather than SetupGhosts before the
                // countdown.
                raceController.SetupDailyChallenge();
                GameController.UI.ChangeState(UIController.State.RaceCountdown);
                Tracking.GameEvent(Tracking.GameEvents.ChallengeEnter, raceController.CurrentRace.RaceId, raceController.Career.PlayerRating);
            }
        }
        else
        {
            GameController.UI.ChangeState(UIController.State.GetCredits);
        }
    }

    /// <summary>
    /// Offline it jumps to a random offline race; online in a tournament it skips the race and
    /// shows tournament results; otherwise it enters a random owned race.
    /// </summary>
    private void NextClicked()
    {
        RaceController raceController = GameController.RaceController;
        if (!raceController.IsOnline)
        {
            raceController.EnterRandomOfflineRace();
        }
        else
        {
            if (raceController.IsTournament)
            {
                raceController.SkipTournamentRace();
                GameController.UI.ChangeState(UIController.State.TournamentResults);
            }
            else
            {
                raceController.EnterRandomOwnedRaceWithPromo();
            }
        }
    }

    /// <summary>
    /// When a warm-up can be consumed, the race is marked unofficial and then entered through the
    /// tournament path, so the CupRaceEnter tracking event still fires.
    /// </summary>
    private void WarmupClicked()
    {
        if (GameController.RaceController.CurrentTournament.ConsumeWarmUp())
        {
            GameController.RaceController.SetUnofficialRace();
            TournamentRaceClicked();
        }
    }

    /// <summary>
    /// Offline the player returns to OfflineWelcome; online a running tournament is aborted first,
    /// and both online branches then go to the Home state.
    /// </summary>
    private void HomeClicked()
    {
        RaceController raceController = GameController.RaceController;
        if (!raceController.IsOnline)
        {
            raceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
        else
        {
            if (raceController.IsTournament)
            {
                raceController.AbortTournament();
                raceController.EnterHomePlanet(UIController.State.Home);
            }
            else
            {
                raceController.EnterHomePlanet(UIController.State.Home);
            }
        }
    }

    /// <summary>
    /// Buys the current track, and its planet too if that is not owned. The total must be
    /// affordable as a whole: for example, a track price of 100 plus an unowned planet price of 500
    /// checks CanAfford(600).
    /// </summary>
    private void BuyPlanetClicked()
    {
        RaceController raceController = GameController.RaceController;
        RaceParameters raceParameters = GameController.Races.GetRace(raceController.CurrentRace.RaceId);
        int price = Scoring.RacePrice(raceParameters);
        if (!raceController.Career.IsPlanetOwned(raceParameters.PlanetId))
        {
            price += Scoring.PlanetPrice(raceParameters.PlanetId);
        }

        if (raceController.Career.CanAfford(price))
        {
            // The planet is bought before the track.
            if (!raceController.Career.IsPlanetOwned(raceParameters.PlanetId))
            {
                raceController.Career.PurchasePlanet(raceParameters.PlanetId);
            }

            raceController.Career.PurchaseTrack(raceController.CurrentRace.RaceId);

            // Rebuilding the layout lets PurchaseConfig see the track as owned and restore the
            // normal play buttons.
            RefreshUIConfig();
        }
        else
        {
            GameController.UI.ChangeState(UIController.State.GetCredits);
        }
    }

    /// <summary>
    /// The price depends on the race's parameters and the player's current XP level, so it can
    /// change as the player levels up.
    /// </summary>
    private int DailyChallengePrice(string raceId)
    {
        return Scoring.GetDailyChallengePrice(GameController.Races.GetRace(raceId), GameController.RaceController.Career.XPLevel);
    }

    /// <summary>
    /// Losing the server during a tournament aborts it and shows ServerError. The indicator is
    /// shown for every status other than Online, not only for Offline.
    /// </summary>
    private void ConnectionStateChanged(CloudStorage.ServerConnectionStatus connectionStatus)
    {
        if (connectionStatus == CloudStorage.ServerConnectionStatus.Offline && GameController.RaceController.IsTournament)
        {
            Debug.LogWarning("TODO: Server connection problem. Show error and go to Welcome screen!");
            GameController.RaceController.AbortTournament();
            GameController.UI.ChangeState(UIController.State.ServerError);
        }

        OfflineIndicator.SetActive(connectionStatus != CloudStorage.ServerConnectionStatus.Online);
    }

    /// <summary>
    /// Copies MenuCam's pose onto the orbit rig, adjusted by the rig's first child's local offset
    /// and rotation, then swaps which camera is active so the intro starts from the menu view.
    /// </summary>
    private void OnReadyForIntro()
    {
        RaceController raceController = GameController.RaceController;

        // Setup the menu camera to orbit around.
        OrbitCam.transform.position = MenuCam.transform.position;
        OrbitCam.transform.position -= OrbitCam.transform.GetChild(0).localPosition;
        OrbitCam.transform.rotation = MenuCam.transform.rotation;
        OrbitCam.transform.rotation *= OrbitCam.transform.GetChild(0).localRotation;

        MenuCam.gameObject.SetActive(false);
        OrbitCam.SetActive(true);

        // Set the intro camera to point at the track and frame it.
        raceController.IntroCamera.SetIntroMode(raceController.Track.GetFinishLine());
        raceController.PlayTrackIntro();

        // Move to the ghost or the car.
        if (raceController.ReferenceRaces != null && raceController.ReferenceRaces.Count > 0)
        {
            raceController.IntroCamera.MoveInOrbit(raceController.GhostPlayer.RandomCar().transform, Vector3.one, OnSmoothingDone);
        }
        else
        {
            raceController.IntroCamera.MoveInOrbit(raceController.Track.GetFinishLine(), Vector3.one, OnSmoothingDone);
        }
    }

    /// <summary>
    /// Reveals the delayed buttons and leaves the intro camera framing a ghost car, or the start
    /// line when there are no reference races.
    /// </summary>
    private void OnSmoothingDone()
    {
        RaceController raceController = GameController.RaceController;
        DelayedButtons.SetActive(true);
        if (raceController.ReferenceRaces != null && raceController.ReferenceRaces.Count > 0)
        {
            raceController.IntroCamera.SetIntroMode(raceController.GhostPlayer.RandomCar().transform);
        }
        else
        {
            raceController.IntroCamera.SetIntroMode(raceController.Track.GetStartLine());
        }
    }

    /// <summary>
    /// Called by name through Invoke shortly after Activate, so the offline indicator reflects the
    /// current availability even if no change event ever fires.
    /// </summary>
    private void DelayedConnectivityCheck()
    {
        ConnectionStateChanged(CloudStorage.ServerAvailability);
    }

    /// <summary>
    /// Tutorial is checked before tournament, so a race flagged as both gets the tutorial layout.
    /// </summary>
    public void RefreshUIConfig()
    {
        RaceController raceController = GameController.RaceController;
        if (raceController.IsTutorial)
        {
            TutorialConfig();
        }
        else if (raceController.IsTournament)
        {
            TournamentConfig();
        }
        else
        {
            QuickRaceConfig();
        }
    }

    /// <summary>
    /// Order matters: the layout is rebuilt first, then the connectivity hooks, then the intro
    /// camera (run now or deferred until ReadyForIntro), then the labels and the best-time request.
    /// </summary>
    public override void Activate()
    {
        gameObject.SetActive(true);
        DelayedButtons.SetActive(false);
        Ads.Show();
        RaceController raceController = GameController.RaceController;

        RefreshUIConfig();

        CloudStorage.Instance.ServerAvailabilityChanged += new CloudStorage.OnServerAvailabilityChanged(ConnectionStateChanged);
        // Invoke looks the method up by its string name, so renaming DelayedConnectivityCheck
        // would silently stop this call.
        Invoke("DelayedConnectivityCheck", 0.01f);

        if (raceController.IsReadyForIntro())
        {
            OnReadyForIntro();
        }
        else
        {
            // Deferred start: the handler runs when the race controller raises ReadyForIntro, and
            // Deactivate removes it again.
            raceController.ReadyForIntro += new RaceController.OnReadyForIntro(OnReadyForIntro);
        }

        // Produces text such as "Laps: 3" from the race's maximum lap count.
        LapCount.text = "Laps: " + raceController.CurrentRace.MaxLapCount.ToString();

        RaceParameters raceParameters = GameController.Races.GetRace(raceController.CurrentRace.RaceId);
        ReverseIndicator.SetActive(raceParameters.IsReverse);

        PlanetParameters planetParameters = GameController.PlanetDatabase.GetPlanet(raceController.CurrentPlanetId);
        PlanetName.text = planetParameters.Name;
        TrackName.text = raceController.CurrentRace.Name;
        float myBestTime = raceController.Career.GetBestFinishTime(raceController.CurrentRace.RaceId);
        // A negative stored time means the player has no recorded finish on this track, so a
        // placeholder is shown.
        if (myBestTime < 0)
        {
            MyBestTime.text = "--:---";
        }
        else
        {
            MyBestTime.text = TimeFormatter.FormatTime(myBestTime);
        }

        // Online, the server's race record is requested and handled in DataUpdated when it
        // arrives; offline, DataUpdated(null) is called at once and shows the placeholder.
        if (raceController.IsOnline)
        {
            CloudStorage.RequestHandle<BestRaceTimesItem> handle = CloudStorage.LoadRaceRecord(raceController.CurrentRace.RaceId);
            handle.OnRequestComplete += new CloudStorage.RequestHandle<BestRaceTimesItem>.RequestCompleted<BestRaceTimesItem>(DataUpdated);

            RefreshCachedRankings();
        }
        else
        {
            DataUpdated(null);
        }
    }

    /// <summary>
    /// Shows only the tutorial buttons, with navigation, score header and cup counter all hidden.
    /// </summary>
    private void TutorialConfig()
    {
        QuickplayButtons.SetActive(false);
        TournamentButtons.SetActive(false);
        TutorialButtons.SetActive(true);
        PurchaseButtons.SetActive(false);

        NextButton.gameObject.SetActive(false);
        HomeButton.gameObject.SetActive(false);
        ScoreHeader.Hide();
        CupRaceCountIndicator.SetActive(false);
    }

    /// <summary>
    /// PurchaseConfig runs after QuickplayButtons is switched on, so an unowned track can turn them
    /// back off.
    /// </summary>
    private void QuickRaceConfig()
    {
        RaceController raceController = GameController.RaceController;

        QuickplayButtons.SetActive(true);
        PurchaseConfig();

        TournamentButtons.SetActive(false);
        TutorialButtons.SetActive(false);

        NextButton.gameObject.SetActive(true);
        NextButton.ChangeIcon("suffle");
        HomeButton.gameObject.SetActive(true);

        // The label shows the daily challenge entry price computed for this race and the player's
        // XP level.
        RacePrice.text = DailyChallengePrice(raceController.CurrentRace.RaceId).ToString();
        if (raceController.IsOnline)
        {
            ScoreHeader.Show();

            // A value of zero or less means the challenge is available now. Otherwise the
            // countdown runs, and ChallengeTimerTriggered swaps the timer for the button when it
            // completes.
            if (raceController.Career.SecondsTillNextDailyChallenge(raceController.CurrentRace.RaceId) <= 0)
            {
                DailyChallengeTimer.gameObject.SetActive(false);
                DailyChallengeButton.gameObject.SetActive(true);
            }
            else
            {
                DailyChallengeTimer.gameObject.SetActive(true);
                DailyChallengeTimer.StartCount(raceController.Career.SecondsTillNextDailyChallenge(raceController.CurrentRace.RaceId), ChallengeTimerTriggered);
                DailyChallengeButton.gameObject.SetActive(false);
            }
            PracticeButton.gameObject.SetActive(false);
            RaceButton.gameObject.SetActive(true);
        }
        else
        {
            ScoreHeader.Hide();

            DailyChallengeTimer.gameObject.SetActive(false);
            DailyChallengeButton.gameObject.SetActive(false);
            PracticeButton.gameObject.SetActive(true);
            RaceButton.gameObject.SetActive(false);
        }
        CupRaceCountIndicator.SetActive(false);
    }

    private void ChallengeTimerTriggered()
    {
        DailyChallengeTimer.gameObject.SetActive(false);
        DailyChallengeButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// TournamentButtons is enabled before PurchaseConfig so an unowned track can hide it again.
    /// NextButton is hidden, then shown again with a skip icon when the track is not owned.
    /// </summary>
    private void TournamentConfig()
    {
        RaceController raceController = GameController.RaceController;

        QuickplayButtons.SetActive(false);
        TournamentButtons.SetActive(true);
        NextButton.gameObject.SetActive(false);
        PurchaseConfig();
        TutorialButtons.SetActive(false);
        HomeButton.gameObject.SetActive(true);

        ScoreHeader.Show();

        CupRaceCountIndicator.SetActive(true);
        if (!raceController.Career.IsTrackOwned(raceController.CurrentRace.RaceId))
        {
            NextButton.gameObject.SetActive(true);
            NextButton.ChangeIcon("icon_skip");
        }
        // The count is one-based: with 2 races completed in a 5-race tournament it reads "Race
        // 3/5".
        CupRaceCount.text = "Race " + (raceController.CurrentTournament.RacesCompleted + 1) + "/" + raceController.CurrentTournament.Parameters.RaceIds.Count;
    }

    /// <summary>
    /// For an unowned track, this hides both play-button groups and shows the combined price. It
    /// uses the same track-plus-planet formula as BuyPlanetClicked, so the shown price matches the
    /// affordability check.
    /// </summary>
    private void PurchaseConfig()
    {
        RaceController raceController = GameController.RaceController;
        RaceParameters raceParameters = GameController.Races.GetRace(raceController.CurrentRace.RaceId);
        bool raceOwned = raceController.Career.IsTrackOwned(raceController.CurrentRace.RaceId);

        PurchaseButtons.SetActive(!raceOwned);
        if(!raceOwned)
        {
            TournamentButtons.SetActive(false);
            QuickplayButtons.SetActive(false);
            int price = Scoring.RacePrice(raceParameters);
            if (!raceController.Career.IsPlanetOwned(raceParameters.PlanetId))
            {
                PurchaseTitle.text = "Purchase this planet and track?";
                price += Scoring.PlanetPrice(raceParameters.PlanetId);
            }
            else
            {
                PurchaseTitle.text = "Purchase this track?";
            }
            PurchasePrice.text = price.ToString();
        }
    }

    /// <summary>
    /// A cached value of zero is treated as not yet loaded and triggers a refresh; any other cached
    /// value is kept.
    /// </summary>
    private void RefreshCachedRankings()
    {
        RaceController raceController = GameController.RaceController;
        if (raceController.Career.CachedDriverRanking == 0)
        {
            raceController.Career.RefreshDriverRanking();
        }
        if (raceController.Career.GetCachedBestTimeRanking(raceController.CurrentRace.RaceId) == 0)
        {
            raceController.Career.RefreshBestTimeRanking(raceController.CurrentRace.RaceId);
        }
    }

    /// <summary>
    /// Callback for the race-record request: the activity check drops replies that arrive after the
    /// screen has been deactivated. Null data shows the placeholder.
    /// </summary>
    public void DataUpdated(BestRaceTimesItem data)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (data == null)
        {
            Debug.Log("Offline? No race record data");
            BestTime.SetText("--:---");
        }
        else
        {
            float localBest = GameController.RaceController.Career.GetBestFinishTime(data.RaceId);
            // The local best is preferred only if one exists and beats the server time; for
            // example, local 61.2 against server 62.0 shows 61.2, and a local value of -1 falls
            // back to the server time.
            if (localBest > 0 && localBest < data.Time)
            {
                BestTime.SetText(TimeFormatter.FormatTime(localBest));
            }
            else
            {
                BestTime.SetText(TimeFormatter.FormatTime(data.Time));
            }
        }
    }

    /// <summary>
    /// Removing a handler through a new delegate instance works because delegates compare by target
    /// and method; removing ReadyForIntro when it was never added has no effect.
    /// </summary>
    public override void Deactivate()
    {
        gameObject.SetActive(false);
        CloudStorage.Instance.ServerAvailabilityChanged -= new CloudStorage.OnServerAvailabilityChanged(ConnectionStateChanged);
        Participants.Reset();
        ScoreHeader.Hide();

        GameController.RaceController.ReadyForIntro -= new RaceController.OnReadyForIntro(OnReadyForIntro);
    }

    /// <summary>
    /// Back works only after the intro buttons are visible, and then behaves like the Home button.
    /// </summary>
    public override void Back()
    {
        if (DelayedButtons.activeInHierarchy)
        {
            HomeClicked();
        }
    }

    /// <summary>
    /// Any change in connectivity resets the race and returns home, to OfflineWelcome when offline
    /// and to Home when online.
    /// </summary>
    public override void ConnectionStateChanged (bool isOnline)
    {
        if (!isOnline)
        {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
        else
        {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.Home);
        }
    }
}
