/*
 * Runs the post-race screen as a small state machine over OutroState. Activate starts the outro,
 * StopCapture ends recording after OutroCaptureDuration, DelayedResults shows the race results,
 * and NextClicked moves on to the XP and credit rewards. A level-up screen can interrupt this; on
 * the return visit Activate keeps the sub-state and replays the stored m_returnFromLevelUpAction
 * instead of resetting. Tournament races wait for the capture-save callback before results appear.
 * UniRate hooks hold back rating prompts when no race is loaded, and finishes in the top three
 * count as rating events.
 */
using UnityEngine;

public class UIStateRaceOutro : IUIStateBehaviour
{
    /// <summary>
    /// RaceResults, XPRewards and ShowLevelUp are treated by Activate as a return visit.
    /// FinishedDelay and Done lead to a full reset.
    /// </summary>
    private enum OutroState
    {
        FinishedDelay,
        RaceResults,
        XPRewards,
        ShowLevelUp,
        Done
    }

    private delegate void OnReturnFromLevelUp();

    public PRButton NextButton;
    public PRButton ExitButton;
    public PRButton RetryButton;
    public PRButton SkillRankingsButton;
    public PRButton BestTimesButton;
    public NumberLabel Position;
    public UILabel Skills;
    public UILabel PersonalBestRanking;
    public TimeLabel FinishTime;
    public TimeLabel Delta;
    public XpRewardsDisplay XpRewards;
    public RaceResultsDisplay RaceResultsDisplay;
    public RankingSummary RankingSummary;
    public float OutroCaptureDuration;
    public ObjectSlider YouFinishedTitle;
    public ObjectSlider CreditsGainedTitle;
    public GameObject DelayedStuffRoot;
    public GameObject YouFinishedDisplay;
    public UILabel FinishedTitle;
    public GameObject RewardDisplay;
    public UILabel RewardAmount;
    public GameObject DailyCupIndicator;
    public GameObject WaitingTournamentSave;
    public Ads Ads;

    private OutroState m_subState;
    /// <summary>
    /// Action to run again after the level-up screen closes; null means nothing is resumed.
    /// </summary>
    private OnReturnFromLevelUp m_returnFromLevelUpAction;

    /// <summary>
    /// Keeps the level-up screen to at most one showing per outro; a full reset in Activate clears
    /// it.
    /// </summary>
    private bool m_levelUpShown;

    /// <summary>
    /// Starting in FinishedDelay makes the first Activate do a full setup.
    /// </summary>
    public override void Init()
    {
        NextButton.ButtonClicked += new PRButton.OnButtonClick(NextClicked);
        ExitButton.ButtonClicked += new PRButton.OnButtonClick(ExitClicked);
        RetryButton.ButtonClicked += new PRButton.OnButtonClick(RetryClicked);
        SkillRankingsButton.ButtonClicked += new PRButton.OnButtonClick(SkillRankingsClicked);
        BestTimesButton.ButtonClicked += new PRButton.OnButtonClick(BestTimesClicked);

        m_subState = OutroState.FinishedDelay;

        // UniRate
        UniRate.Instance.ShouldUniRatePromptForRating += Instance_ShouldUniRatePromptForRating;
        UniRate.Instance.OnUserWantReminderToRate += Instance_OnUserWantReminderToRate;
    }

    /// <summary>
    /// With no current race loaded, the prompt is refused and the event count is set one short of
    /// eventsUntilPrompt.
    /// </summary>
    private bool Instance_ShouldUniRatePromptForRating()
    {
        if(GameController.RaceController.CurrentRace == null)
        {
            UniRate.Instance.eventCount = UniRate.Instance.eventsUntilPrompt - 1;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Asking to be reminded later restarts the rating event count from zero.
    /// </summary>
    private void Instance_OnUserWantReminderToRate()
    {
        UniRate.Instance.eventCount = 0;
    }


    /// <summary>
    /// If a level-up is pending, the level-up screen is shown and ExitClicked is stored to run
    /// again on return. On that second pass m_levelUpShown is true, so the exit goes ahead.
    /// </summary>
    private void ExitClicked()
    {
        if (!ShowLevelUpIfNeeded(ExitClicked))
        {
            RateMeEvent(GameController.RaceController.CurrentRaceResults.LatestPosition);
            
            CompleteOutro();
            if (!GameController.RaceController.IsOnline)
            {
                GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
            }
            else
            {
                if (GameController.RaceController.IsTournament)
                {
                    GameController.RaceController.AbortTournament();
                    GameController.RaceController.EnterHomePlanet(UIController.State.Home);
                }
                else
                {
                    GameController.RaceController.EnterHomePlanet(UIController.State.Home);
                }
            }
        }
    }

    /// <summary>
    /// Same level-up deferral as ExitClicked, then the race is restarted.
    /// </summary>
    private void RetryClicked()
    {
        if (!ShowLevelUpIfNeeded(RetryClicked))
        {
            RateMeEvent(GameController.RaceController.CurrentRaceResults.LatestPosition);
            
            CompleteOutro();
            GameController.RaceController.RetryRace();
        }
    }

    /// <summary>
    /// Cancels the timed ShowLevelUp scheduled by NextClicked so the level-up screen is not opened
    /// twice.
    /// </summary>
    private bool ShowLevelUpIfNeeded(OnReturnFromLevelUp action)
    {
        if (!m_levelUpShown && GameController.RaceController.CurrentRaceResults.LevelUpAchieved)
        {
            CancelInvoke("ShowLevelUp");
            m_returnFromLevelUpAction = action;
            ShowLevelUp();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Done makes the next Activate do a full reset instead of treating it as a return from
    /// level-up.
    /// </summary>
    private void CompleteOutro()
    {
        m_subState = OutroState.Done;
        GameController.RaceController.CompleteRaceOutro();
    }

    private void SkillRankingsClicked()
    {
        GameController.UI.ChangeState(UIController.State.Leaderboard);
    }

    private void BestTimesClicked()
    {
        GameController.UI.ChangeState(UIController.State.BestTimes);
    }

    /// <summary>
    /// Unofficial races skip the rewards and go straight on. From RaceResults the XP view opens,
    /// and outside tournaments credits are computed and added. A later press shows a pending
    /// level-up, or otherwise moves on.
    /// </summary>
    private void NextClicked()
    {
        RaceController raceController = GameController.RaceController;
        if (!raceController.CurrentRace.IsOfficial)
        {
            NextUI();
            return;
        }

        if (m_subState == OutroState.RaceResults)
        {
            m_subState = OutroState.XPRewards;

            XpRewards.gameObject.SetActive(true);
            RaceResultsDisplay.Hide();

            XpRewards.SetData(raceController.CurrentRaceResults.CareerXPEarned);
            XpRewards.Show();

            if (!raceController.IsTournament)
            {
                RaceParameters raceParameters = GameController.Races.GetRace(raceController.CurrentRace.RaceId);
            
                int creditsGained = 0;
                if (raceController.CurrentRaceResults.IsOfficial)
                {
                    // Participant count is ghost cars plus the player, so 3 ghosts give 4; daily
                    // challenges add their position-based bonus on top.
                    creditsGained = Scoring.GetQuickRaceReward(raceParameters, 1, raceController.CurrentRaceResults, raceController.RaceGhostCars.Count + 1, raceController.Career.XPLevel);
                    if (raceController.CurrentRaceResults.IsDailyChallenge)
                    {
                        creditsGained += Scoring.GetDailyChallengeReward(raceController.CurrentRaceResults.LatestPosition, raceController.RaceGhostCars.Count + 1, raceController.Career.XPLevel);
                    }
                }
                else
                {
                    // Results not marked official earn the practice reward instead.
                    creditsGained = Scoring.GetPracticeReward(raceParameters, 1, raceController.CurrentRaceResults, raceController.Career.XPLevel);
                }
                raceController.Career.AddCredits(creditsGained);

                YouFinishedDisplay.SetActive(false);
                YouFinishedTitle.Hide();

                CreditsGainedTitle.Show();

                RewardDisplay.SetActive(true);
                RewardAmount.text = "+" + creditsGained.ToString();

                DailyCupIndicator.SetActive(raceController.CurrentRaceResults.IsDailyChallenge);

                NextButton.ChangeIcon("suffle");
                ExitButton.gameObject.SetActive(true);
            }
            else
            {
                // On the last tournament race the exit button stays hidden.
                ExitButton.gameObject.SetActive(!raceController.CurrentTournament.IsEndOfTournament());
            }

            if (raceController.CurrentRaceResults.LevelUpAchieved)
            {
                // The level-up screen opens by itself one second later unless a button press gets
                // there first; ShowLevelUpIfNeeded cancels this timer.
                Invoke("ShowLevelUp", 1);
            }

            RetryButton.gameObject.SetActive(!raceController.IsTournament);
        }
        else if (m_subState == OutroState.XPRewards && !m_levelUpShown && raceController.CurrentRaceResults.LevelUpAchieved)
        {
            CancelInvoke("ShowLevelUp");
            m_returnFromLevelUpAction = NextUI;
            ShowLevelUp();
        }
        else
        {
            NextUI();
        }
    }

    /// <summary>
    /// The sub-state and flag are set before switching screens so that the return visit is
    /// recognised in Activate.
    /// </summary>
    private void ShowLevelUp()
    {
        m_subState = OutroState.ShowLevelUp;
        m_levelUpShown = true;
        GameController.UI.ChangeState(UIController.State.LevelUp);
    }

    /// <summary>
    /// Unofficial races continue to a random offline race; tournaments hide the top-ghost
    /// indicators and show tournament results; other races go to a random owned race.
    /// </summary>
    private void NextUI()
    {
        m_subState = OutroState.Done;
        if (!(GameController.RaceController.CurrentRace.IsOfficial))
        {
            GameController.RaceController.EnterRandomOfflineRace();
        }
        else
        {
            if (GameController.RaceController.IsTournament)
            {
                GameController.RaceController.HideTopGhostIndicators();
                RateMeEvent(GameController.RaceController.CurrentRaceResults.LatestPosition);
                GameController.UI.ChangeState(UIController.State.TournamentResults);
            }
            else
            {
                RateMeEvent(GameController.RaceController.CurrentRaceResults.LatestPosition);
                GameController.RaceController.EnterRandomOwnedRaceWithPromo();
            }
        }
    }
    
    /// <summary>
    /// Checks the position and calls appropriate UniRate event trackers
    /// </summary>
    /// <param name="pos">Position.</param>
    private void RateMeEvent(int pos) {
        // Only finishes in positions 1 to 3 log a rating event; lower places log nothing.
        if(pos <= 3) {
            UniRate.Instance.LogEvent(true);
        }
    }

    /// <summary>
    /// Runs by name after OutroCaptureDuration seconds. If the race was already cleared, it stops
    /// early. Tournament races wait for the save callback; other races show results half a second
    /// later.
    /// </summary>
    private void StopCapture()
    {
        if (GameController.RaceController.CurrentRace == null)
        {
            // Crashed!
            return;
        }

        AudioManager.PlaySfx("medal_earned");
        YouFinishedDisplay.SetActive(true);

        if (GameController.RaceController.IsTournament)
        {
            WaitingTournamentSave.SetActive(true);
            GameController.RaceController.StopCapturing(TournamentRaceSaved);
        }
        else
        {
            GameController.RaceController.StopCapturing();
            Invoke("DelayedResults", 0.5f);
        }
        GameController.RaceController.CleanupRace();
    }

    /// <summary>
    /// Exactly one returned id is stored; any other count stores "missing", so the tournament still
    /// gets one entry for this race.
    /// </summary>
    private void TournamentRaceSaved(System.Collections.Generic.List<string> raceDataIds)
    {
        RaceController raceController = GameController.RaceController;
        WaitingTournamentSave.SetActive(false);
        if (raceController.CurrentTournament == null)
        {
            // Crashed!
            return;
        }

        if (raceDataIds.Count == 1)
        {
            raceController.CurrentTournament.AddRaceDataId(raceDataIds[0]);
        }
        else
        {
            raceController.CurrentTournament.AddRaceDataId("missing");
        }
        Invoke("DelayedResults", 0.5f);
    }

    /// <summary>
    /// Results are not shown if the screen was left before this delayed call ran; Done then makes
    /// the next Activate reset fully.
    /// </summary>
    private void DelayedResults()
    {
        if (!gameObject.activeInHierarchy)
        {
            // Can happen if we are fast and there is a delayed stop capture...
            m_subState = OutroState.Done;
            return;
        }

        DelayedStuffRoot.SetActive(true);

        XpRewards.gameObject.SetActive(false);

        RaceResultsDisplay.gameObject.SetActive(true);
        RaceResultsDisplay.Refresh();
        RaceResultsDisplay.Show();
        
        m_subState = OutroState.RaceResults;
    }

    /// <summary>
    /// For example, after a level-up opened from the exit button, ExitClicked runs again and now
    /// passes the level-up check.
    /// </summary>
    private void DelayedActionInvoke()
    {
        if (m_returnFromLevelUpAction != null)
        {
            m_returnFromLevelUpAction();
        }
    }

    public override void Activate()
    {
        Ads.Show();

        AudioManager.PlayMusic("mainTheme");
        gameObject.SetActive(true);
        // To handle the potential revisit from the levelup state.
        if (m_subState == OutroState.RaceResults || m_subState == OutroState.XPRewards || m_subState == OutroState.ShowLevelUp)
        {
            // When the level-up opened from the timed Invoke, no action is stored, so the screen
            // just waits for the next button press.
            Invoke("DelayedActionInvoke", 0.01f);
            return;
        }

        NextButton.ChangeIcon("next");

        m_subState = OutroState.FinishedDelay;
        m_levelUpShown = false;
        m_returnFromLevelUpAction = null;

        DelayedStuffRoot.SetActive(false);
        YouFinishedDisplay.SetActive(false);

        CreditsGainedTitle.InstantHide();
        RewardDisplay.SetActive(false);

        YouFinishedTitle.Show();
        RaceController raceController = GameController.RaceController;
        // The title wording follows the race result: crashed or finished.
        if (raceController.CurrentRace.RaceResult == RaceResult.Crashed)
        {
            FinishedTitle.text = "You crashed:";
        }
        else
        {
            FinishedTitle.text = "You finished:";
        }

        RankingSummary.Refresh();

        raceController.PlayRaceOutro();

        // Invoke calls StopCapture by its string name, so renaming that method would silently stop
        // the outro from advancing.
        Invoke("StopCapture", OutroCaptureDuration);

        // Tournaments report their own participant count instead of the single race's.
        int playerCount = raceController.CurrentRaceParticipantCount;
        if (raceController.IsTournament)
        {
            playerCount = raceController.CurrentTournament.ParticipantCount;
        }
        Position.SetData(raceController.CurrentRaceResults.LatestPosition, playerCount, true, true);

        if (!raceController.CurrentRace.IsOfficial)
        {
            Skills.text = "Unofficial";
        }
        else
        {
            // Driver points are truncated by the int cast: 12.7 shows as "+12 driver points".
            Skills.text = "+" + (int)raceController.CurrentRaceResults.DriverPoints + " driver points";
        }

        float previousBest = raceController.CurrentRaceResults.PreviousBest;
        // No time is shown if the player was lapped or did not finish. The delta is shown only
        // with a positive previous best, and is negative when faster: 58.4 against 60.0 gives
        // -1.6.
        if (raceController.CurrentRaceResults.LapsDown > 0 || raceController.CurrentRace.RaceResult != RaceResult.Finished)
        {
            FinishTime.ResetTime();
            Delta.gameObject.SetActive(false);
        }
        else
        {
            FinishTime.SetTime(raceController.CurrentRace.RaceTime);
            if (previousBest > 0)
            {
                Delta.gameObject.SetActive(true);
                Delta.SetDeltaTime(raceController.CurrentRace.RaceTime - previousBest);
            }
            else
            {
                Delta.gameObject.SetActive(false);
            }
        }

        // Offline, exit and retry are available at once; online they appear only after NextClicked
        // reaches the rewards view.
        ExitButton.gameObject.SetActive(!raceController.IsOnline);
        RetryButton.gameObject.SetActive(!raceController.IsOnline);
        WaitingTournamentSave.SetActive(false);
    }

    /// <summary>
    /// Hiding the screen also completes the race outro and forces pending tracking data to be
    /// submitted.
    /// </summary>
    public override void Deactivate()
    {
        gameObject.SetActive(false);
        GameController.RaceController.CompleteRaceOutro();
        Tracking.ForceSubmit();
    }

    /// <summary>
    /// Back is ignored during the opening delay and on the final tournament race; otherwise it acts
    /// as Exit.
    /// </summary>
    public override void Back()
    {
        RaceController raceController = GameController.RaceController;
        if (m_subState != OutroState.FinishedDelay)
        {
            if (!raceController.IsTournament || !raceController.CurrentTournament.IsEndOfTournament())
            {
                ExitClicked();
            }
        }
    }

    /// <summary>
    /// Any change in connectivity resets the race and returns home, to OfflineWelcome when offline
    /// and to Home when online.
    /// </summary>
    public override void ConnectionStateChanged(bool isOnline)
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
