/*
 * Drives the in-race HUD: it shows the driving controls, sets the pause-menu abort button to "Give
 * up" or "Retry", shows missed-checkpoint warnings and moves the UI to the right outro state when
 * the race controller reports the race finished, warmed up or aborted. The flag m_goingToPaused
 * links the pause path across calls: PauseRaceClicked sets it, Deactivate then keeps the HUD
 * object active, and the next Activate resumes the race and clears it. Race-end and checkpoint
 * handlers are attached once in Init, while checkpoint warnings, the pause button and app-pause
 * events are attached in Activate and removed in Deactivate, so those two calls must stay paired.
 */
using UnityEngine;

public class UIStateRacePlaying : IUIStateBehaviour
{
    public PRButton PauseRace;
    public PRButton AbortRace;
    public Transform RetryButton;
    public RaceStatusDisplay RaceStatus;
    public GameObject DrivingControls;
    public GameObject MissedCheckpoint;
    public ButtonSlider PauseButton;

    /// <summary>
    /// Never read.
    /// </summary>
    private int m_racePos;
    private bool m_goingToPaused;
    private bool m_offlineAbort;

    public override void Init()
    {
        GameController.RaceController.TutorialRaceFinished += TutorialRaceFinished;
        GameController.RaceController.DailyChallengeRaceFinished += DailyChallengeRaceFinished;
        GameController.RaceController.RaceFinished += RaceFinished;
        GameController.RaceController.WarmupFinished += WarmupFinished;
        GameController.RaceController.RaceAborted += RaceAborted;
        NotificationCentre.Subscribe(Notification.Types.Checkpoint, CheckpointCompleted);

        // Subscribed once here rather than per activation, so the abort action works on every
        // visit without being added twice.
        AbortRace.ButtonClicked += AbortClicked;
    }

    private void AbortClicked()
    {
        var race = GameController.RaceController;
        // Matches the labels chosen in Activate: tournaments and daily challenges give up the
        // race, anything else restarts it at once.
        if(race.IsTournament || race.CurrentRaceResults.IsDailyChallenge)
        {
            GameController.RaceController.AbortRace();
        }
        else
        {
            GameController.RaceController.InstantRetry();
        }
    }

    private void ActivateMissedCheckpoint()
    {
        MissedCheckpoint.SetActive(true);
        MissedCheckpoint.GetComponentInChildren<UILabel>().text = "Checkpoint missed";
    }

    private void YouAreLost()
    {
        // Skips an already visible warning so an active "Checkpoint missed" message is not
        // overwritten.
        if(!MissedCheckpoint.activeInHierarchy)
        {
            MissedCheckpoint.SetActive(true);
            MissedCheckpoint.GetComponentInChildren<UILabel>().text = "Are you lost?";
        }
    }

    private void CheckpointCompleted(object eventData)
    {
        MissedCheckpoint.SetActive(false);
    }           

    private void PauseRaceClicked()
    {
        // Set before the state change so the Deactivate triggered by ChangeState leaves this HUD
        // object active under the pause screen.
        m_goingToPaused = true;
        GameController.RaceController.PauseRace();
        GameController.UI.ChangeState(UIController.State.RacePaused);
    }

	void ApplicationPaused(bool isPaused)
    {
		// Called with false and no offline abort pending, it animates the pause button and opens
		// the pause screen; otherwise it only pauses the race, so an abort caused by losing the
		// connection never leads to the pause menu.
		if(!isPaused && !m_offlineAbort)
        {
            PauseButton.Trigger();
            PauseRaceClicked();
           
        }
        else
        {
			GameController.RaceController.PauseRace();
        }
	}

    public override void Activate()
    {
		// Cleared on every entry so an earlier offline abort does not block the pause screen in a
		// new race.
		m_offlineAbort = false;
		gameObject.SetActive(true);
		ApplicationFocusController.RegisterPauseEvent(ApplicationPaused);
        GameController.RaceController.MissedCheckpoint += ActivateMissedCheckpoint;
        GameController.RaceController.YouAreLost += YouAreLost;
        var rc = GameController.RaceController;
        // Offline races always offer a retry; online daily challenges and tournaments drop the
        // retry button and become "Give up".
        if(rc.IsOnline)
        {
            if(rc.CurrentRaceResults.IsDailyChallenge || rc.IsTournament)
            {
                PauseButton.RemoveButton(RetryButton);
                AbortRace.ChangeLabel("Give up");
            }
            else
            {
                PauseButton.AddButton(RetryButton);
                AbortRace.ChangeLabel("Retry");
            }
        }
        else
        {
            PauseButton.AddButton(RetryButton);
            AbortRace.ChangeLabel("Retry");
        }

        DrivingControls.SetActive(true);
        PauseRace.ButtonClicked += PauseRaceClicked;

        // True only when coming back from the pause screen, so the race paused by PauseRaceClicked
        // is resumed here and a fresh race is not resumed.
        if (m_goingToPaused)
        {
            rc.ResumeRace();
        }
        m_goingToPaused = false;
    }

    private void TutorialRaceFinished()
    {        
        GameController.UI.ChangeState(UIController.State.TutorialScore);        
        m_goingToPaused = false;
    }

    private void DailyChallengeRaceFinished()
    {
        GameController.UI.ChangeState(UIController.State.RaceOutro);
        m_goingToPaused = false;
    }

    private void RaceFinished()
    {
        GameController.UI.ChangeState(UIController.State.RaceOutro);        
        m_goingToPaused = false;
    }

    private void WarmupFinished()
    {
        GameController.UI.ChangeState(UIController.State.WarmupOutro);
        m_goingToPaused = false;
    }

    /// <summary>
    /// Tutorials go to the tutorial score screen even when aborted; all other aborted races go to
    /// the normal race outro.
    /// </summary>
    private void RaceAborted()
    {
        if (GameController.RaceController.IsTutorial)
        {
            TutorialRaceFinished();
        }
        else
        {
            GameController.UI.ChangeState(UIController.State.RaceOutro);
            m_goingToPaused = false;
        }
    }

    /// <summary>
    /// Clears the pause flag first so that Deactivate hides the HUD object instead of keeping it
    /// for a return from pause.
    /// </summary>
    public void ExitViaPauseState()
    {
        m_goingToPaused = false;
        Deactivate();
    }

    public override void Deactivate()
    {
        PauseRace.ButtonClicked -= PauseRaceClicked;
		ApplicationFocusController.UnRegisterPauseEvent(ApplicationPaused);

        GameController.RaceController.MissedCheckpoint -= ActivateMissedCheckpoint;
        GameController.RaceController.YouAreLost -= YouAreLost;
        MissedCheckpoint.SetActive(false); 
       
        // While the pause screen is opening the object stays active, and Activate later runs again
        // without it having been hidden.
        if (!m_goingToPaused)
        {
            this.gameObject.SetActive(false);
        }
    }

    public override void Back()
    {
        // Ignored while already on the way to the pause screen, so repeated back presses do not
        // pause twice.
        if(!m_goingToPaused)
        {
            PauseButton.Trigger();
            PauseRaceClicked();
        }
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        //if internet is suddenly unavailable we need to abort
        //if we get het back it's the best to abort too to prevent unfair results.

        if(!isOnline)
        {
            // Lets ApplicationPaused know the race is being dropped so it only pauses the race and
            // does not open the pause menu.
            m_offlineAbort = true;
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
