using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Linq;

/// <summary>
/// A state that puts the main game to sleep and enables camera orbit control
/// and some simple UI elements
/// </summary>
public class UIStatePause : IUIStateBehaviour
{
    /// <summary>
    /// A reference to an mandatory Ads -object 
    /// </summary>
    public Ads Ads;

    /// <summary>
    /// If readily active, the state continues the game
    /// </summary>
    public PRButton ResumeButton;

    /// <summary>
    /// If readily active, the state enters the home planet screen
    /// </summary>
    public PRButton ExitButton;

    /// <summary>
    /// If readily active, the state enters the loading screen
    /// </summary>
    public PRButton RetryButton;

    /// <summary>
    /// Reference to the in-game pause button that should be disabled for the whole Pause state
    /// </summary>
    public ButtonSlider PauseButton;

    /// <summary>
    /// The overlay that sits on top of the game while the Pause state is active
    /// </summary>
    public GameObject PauseUiElements;

    /// <summary>
    /// The elements that need to be disabled while this state is active
    /// </summary>
    public GameObject DrivingControls;
    public GameObject VehicleHUD;

    /// <summary>
    /// This state communicates directly with the racecontroller state, to reset it 
    /// correctly if the player retries or exits a race
    /// </summary>
    public UIStateRacePlaying RacingUI;

    /// <summary>
    /// A name of the track
    /// </summary>
    public UILabel TrackName;
    public UILabel PlanetName;

    /// <summary>
    /// A reference to a list of the participants, to show them and return them to the intial
    /// positions
    /// </summary>
    public RaceParticipantsList Participants;

    /// <summary>
    /// object reference to the tween
    /// </summary>
    Tweener m_orbitTweener;

    /// <summary>
    /// Durations of the camera transitions into and out of the Pause state, and the
    /// camera offset of the pause view relative to the camera's own axes
    /// </summary>
    public float PauseTransitionDuration;
    public Vector3 PauseCameraTransitionRelative;
    public float ResumeTransitionDuration;


    Vector3 m_originalPosition;

    /// <summary>
    /// Sets up the exit and retry buttons
    /// </summary>
    public override void Init()
    {
        ExitButton.ButtonClicked += ExitClicked;
        RetryButton.ButtonClicked += RetryClicked;
		
		// The state stays disabled until Activate. Exit and retry are subscribed once here, while
		// resume is subscribed each time the camera reaches orbit.
		enabled = false;
    }

    /// <summary>
    /// Resume the main game from the pause state
    /// </summary>
    void ResumeClicked()
    {
        AnimateCameraBackToCar();
    }

    /// <summary>
    /// Exits to the pit menu from the pause state
    /// </summary>
    void ExitClicked()
    {
        // set the time back to normal, no matter what 
        Time.timeScale = 1;
        // set the pause overlay inactive
        gameObject.SetActive(false);

        // disable the resume button
        ResumeButton.ButtonClicked -= ResumeClicked;
        // Time scale is restored and the resume handler removed before the ad and race abort, so
        // nothing that follows runs frozen or can resume the race.
        Ads.Show();
        // the race's own screen leaves with the pause
        RacingUI.ExitViaPauseState();
        // bring back the game status to a "home" state
        GameController.RaceController.AbortRace();

    }

    void RetryClicked()
    {
        // set the time back to normal, no matter what 
        Time.timeScale = 1;
        // set the pause overlay inactive
        gameObject.SetActive(false);

        // disable the resume button
        ResumeButton.ButtonClicked -= ResumeClicked;

        RacingUI.ExitViaPauseState();

        // reset the race without any other UI changes.
        GameController.RaceController.InstantRetry();

    }


    /// <summary>
    /// Activates the state, and places the camera in a given transition behind and above
    /// the controlled vehicle. After moving to the transition point, trigger activation 
    /// of all the required elements in the rest of the UI
    /// </summary>
    public override void Activate()
    {
        // Time.timeScale = 0 freezes the race, but not UI input or the time-independent camera
        // tweens.
        enabled = true;

        // pause the game
        Time.timeScale = 0;

        // enable the orbit control
        AnimateCameraToOrbit();

        // set driving controls inactive
        DrivingControls.SetActive(false);
        VehicleHUD.SetActive(false);

        // get the planet data
        var planet = GameController.PlanetDatabase.GetPlanet(GameController.RaceController.CurrentPlanetId);

        // set the header
        PlanetName.text = planet.Name;
        TrackName.text = GameController.RaceController.CurrentRace.Name;

    }

    /// <summary>
    /// Moves the camera from its current position by the pause offset
    /// </summary>
    void AnimateCameraToOrbit()
    {
        Transform camTransform = GameController.RaceController.IntroCamera.transform;

        // Stored so the resume tween can return to exactly this spot. A second call before
        // resuming would overwrite it with the already offset position.
        m_originalPosition = camTransform.position;

        // Each offset component is applied along the camera's own axes, not world axes. Example:
        // offset (0, 2, -5) lifts the camera 2 units along its up vector and pulls it 5 units back
        // along its forward vector.
        var targetPosition = m_originalPosition + PauseCameraTransitionRelative[0] * camTransform.right +
                PauseCameraTransitionRelative[1] * camTransform.up + PauseCameraTransitionRelative[2] * camTransform.forward;

        // The tween must be time-scale independent because Time.timeScale is already 0 here. A
        // scaled update would never advance, so CameraInOrbit would never fire.
        TweenParms tp = new TweenParms()
            .Prop("position", targetPosition, false)
                .UpdateType(UpdateType.TimeScaleIndependentUpdate);

        tp.OnComplete(CameraInOrbit);
        tp.Ease(EaseType.EaseOutCubic);

        m_orbitTweener = HOTween.To(camTransform,
            PauseTransitionDuration, tp);
    }

    void CameraInOrbit()
    {
        m_orbitTweener = null;

        // enable all pause ui elements
        PauseUiElements.SetActive(true);

        // set the results to show
        List<RaceData> results = GameController.RaceController.PositionTracker.GetRaceStatusNow();
        Participants.SetData(results);

        // setup the button for returning from the pause state
        ResumeButton.ButtonClicked += ResumeClicked;
    }

    /// <summary>
    /// Animates the camera back to trail the car
    /// </summary>
    void AnimateCameraBackToCar()
    {
        // Unsubscribing first means repeated clicks during the return tween start no further
        // tweens.
        ResumeButton.ButtonClicked -= ResumeClicked;

        // A back press can come while the camera is still on its way into orbit: that tween stops
        // here, so it can't finish into the overlay.
        if (m_orbitTweener != null)
        {
            m_orbitTweener.Kill();
        }

        Participants.Reset();

        // disable all pause ui elements
        PauseUiElements.SetActive(false);

        // set driving controls active
        DrivingControls.SetActive(true);
        VehicleHUD.SetActive(true);

        Transform camTransform = GameController.RaceController.IntroCamera.transform;

        // This also uses time-scale independent updates, because the game is still frozen at
        // timeScale 0 until CameraInCar runs.
        TweenParms tp = new TweenParms()
            .Prop("position", m_originalPosition, false)
                .UpdateType(UpdateType.TimeScaleIndependentUpdate);

        tp.OnComplete(CameraInCar);
		
		tp.Ease(EaseType.EaseOutCubic); 

        m_orbitTweener = HOTween.To(camTransform,
            ResumeTransitionDuration, tp);
    }

    void CameraInCar()
    {
        m_orbitTweener = null;
        // Time is restored only after the camera is back behind the car, so the race stays frozen
        // for the whole return transition.
        Time.timeScale = 1;

        GameController.UI.ChangeState(UIController.State.RacePlaying);
    }


    /// <summary>
    /// The pause state UI performs a camera lerp towards the orbit and its starting positons
    /// If the state has not yet reached its final state before the deactivate function is
    /// called, the function stops the running camera tween
    /// </summary>
    public override void Deactivate()
    {
        // The reference is cleared on completion, so Kill only runs while a transition is still in
        // progress. A killed tween never reaches its OnComplete, so it does not change state or
        // time scale.
        if (m_orbitTweener != null)
        {
            m_orbitTweener.Kill();
        }

        VehicleHUD.SetActive(true);
        // This uses Unity's object null check, so a destroyed overlay is skipped instead of
        // throwing.
        if (PauseUiElements)
        {
            PauseUiElements.SetActive(false);
        }
    }


    /// <summary>
    /// Return button (Android phone)
    /// Emulate pressing the pause button and pressing the continue button
    /// </summary>
    public override void Back()
    {
        // Back triggers the pause button and then resumes. ResumeClicked starts the return tween
        // whether or not the orbit tween has finished, and stops that one.
        PauseButton.Trigger();
        ResumeClicked();
    }

	/// <summary>
	/// Both branches reset the race the same way and differ only in the home state they enter:
	/// offline welcome when the connection is lost, home when it returns.
	/// </summary>
	public override void ConnectionStateChanged (bool isOnline)
	{
		if (isOnline == false)
		{
            Time.timeScale = 1;

            // set game to the default "not ready" state
            RacingUI.ExitViaPauseState();
            GameController.RaceController.MasterRaceReset();

            // move to offline
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
		}
		else
		{
            Time.timeScale = 1;

            // set game to the default "not ready" state
            RacingUI.ExitViaPauseState();
            GameController.RaceController.MasterRaceReset();

            // move to home
            GameController.RaceController.EnterHomePlanet(UIController.State.Home);
		}
	}
}
