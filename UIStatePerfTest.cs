/*
 * A performance-test screen that steps through a fixed list of planet and track scenes, showing
 * frame rate, load time and batching time for each. Init builds the list and sets the index to -1.
 * Activate then either starts the first case through NextClicked or, on a later activation,
 * reports how long the last load took. NextClicked advances the index, copies the case's batching
 * flag to the race controller and asks SceneLoader to load the scene, passing the PerfTest state.
 * HomeClicked resets the index, so the next visit starts again from the first case.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStatePerfTest : IUIStateBehaviour
{
	public PRButton NextButton;
	public PRButton SwitchRaceButton;
	public PRButton HomeButton;
	
	public UILabel Title;
	public UILabel Fps;
	public UILabel Loading;
	public UILabel Raycasts;

    public GameObject OrbitCam;
    public GameObject MenuCam;

	public List<TestCase> Tests;

	// =========================================================================================================
	public class TestCase {
		public string Name;
		public string Planet;
		public string Track;
		public bool BatchingEnabled;
	}

    /// <summary>
    /// Last frame rate written to the label, kept so the label is only rewritten when the
    /// whole-number value changes.
    /// </summary>
    private int m_fps;
	/// <summary>
	/// Real time when the last load was requested. realtimeSinceStartup ignores Time.timeScale, so
	/// the measured load time is unaffected by pausing or slow motion.
	/// </summary>
	private float m_loadingStart;

	/// <summary>
	/// -1 means no case has been loaded yet. Activate checks this to decide between starting the
	/// first case and showing results.
	/// </summary>
	private int m_index = -1;

	// =========================================================================================================
	public override void Init()
	{
		NextButton.ButtonClicked += NextClicked;
		HomeButton.ButtonClicked += HomeClicked;
		
		// The list is rebuilt on every Init and replaces anything assigned to Tests before.
		Tests = new List<TestCase>();
		m_index = -1;

			var t = new TestCase();
			t.Name = "Popcorn vtx 10k, split8, batch";
			t.Planet = "PlanetPopcornVC";
			t.Track = "PlanetHomeTrack1";
			t.BatchingEnabled = true;
		Tests.Add(t);

			t = new TestCase();
			t.Name = "SmallPopcorn";
			t.Planet = "SmallPopcorn";
			t.Track = "PlanetHomeTrack1";
			t.BatchingEnabled = true;
		Tests.Add(t);

			t = new TestCase();
			t.Name = "Popcorn vtx 10k, split8, batch";
			t.Planet = "PlanetPopcornVC";
			t.Track = "PlanetHomeTrack1";
			t.BatchingEnabled = true;
		Tests.Add(t);

			t = new TestCase();
			t.Name = "vtx10000_split8_ob500_OC";
			t.Planet = "vtx10000_split8_ob500_OC";
			t.Track = "PlanetHomeTrack1";
			t.BatchingEnabled = false;
		Tests.Add(t);

			t = new TestCase();
			t.Name = "vtx10000_split8_ob250";
			t.Planet = "vtx10000_split8_ob250";
			t.Track = "PlanetHomeTrack1";
			t.BatchingEnabled = true;
		Tests.Add(t);

			t = new TestCase();
			t.Name = "vtx10000_split8_ob125";
			t.Planet = "vtx10000_split8_ob125";
			t.Track = "PlanetHomeTrack1";
			t.BatchingEnabled = true;
		Tests.Add(t);

			// Cases that leave BatchingEnabled unset get the bool default, false.
			t = new TestCase();
			t.Name = "vtx4000_split1_noob";
			t.Planet = "vtx4000_split1_noob";
			t.Track = "PlanetHomeTrack1";
		Tests.Add(t);

			t = new TestCase();
			t.Name = "vtx10000_split8_noob";
			t.Planet = "vtx10000_split8_noob";
			t.Track = "PlanetHomeTrack1";
		Tests.Add(t);

			t = new TestCase();
			t.Name = "vtx4000_split2_noob";
			t.Planet = "vtx4000_split2_noob";
			t.Track = "PlanetHomeTrack1";
		Tests.Add(t);

			t = new TestCase();
			t.Name = "vtx10000_split4_noob";
			t.Planet = "vtx10000_split4_noob";
			t.Track = "PlanetHomeTrack1";
		Tests.Add(t);
	}

	// -----------------------------------------------------
	private void NextClicked()
	{
		// Stamped before the load is requested, so the time later shown in Activate covers the
		// whole load.
		m_loadingStart = Time.realtimeSinceStartup;
		m_index++;
		// Wraps around: with the ten cases added in Init, the step after index 9 goes back to 0.
		if (m_index >= Tests.Count)
			m_index = 0;

		RaceController rc = GameController.RaceController;
		// The batching flag is set on the race controller before the load is requested.
		rc.BatchingEnabled = Tests[m_index].BatchingEnabled;

		SceneLoader.Load(Tests[m_index].Planet,
						 Tests[m_index].Track,
						 UIController.State.PerfTest,
						 true);
	}

	// -----------------------------------------------------
	private void HomeClicked()
	{
		// Going back to -1 makes the next Activate start a fresh run from the first case.
		m_index = -1;
		SceneLoader.LoadHome();
	}

	// -----------------------------------------------------
	private void ConfigClicked()
	{
		GameController.UI.ChangeState(UIController.State.RaceConfig);
	}

	// -----------------------------------------------------
	private void Update()
	{
		// The smoothed frame time is turned into a rounded-up rate. For example, a smoothDeltaTime
		// of 0.016 gives 62.5, which is shown as 63.
		int currentFps = Mathf.CeilToInt(1.0f / Time.smoothDeltaTime);
		if (m_fps != currentFps)
		{
			m_fps = currentFps;
			Fps.text = "FPS: " + m_fps;
		}
	}

	// -----------------------------------------------------
	public override void Activate()
	{
		gameObject.SetActive(true);
		
		// The first activation after Init or Home starts loading instead of showing results,
		// because no case has run yet.
		if (m_index < 0)
			NextClicked();
		else {
			// Shows the seconds since NextClicked stamped the start time, followed by the race
			// controller's batching duration in parentheses.
			Loading.text = "Loading: " + (Time.realtimeSinceStartup - m_loadingStart) + " (" + GameController.RaceController.BatchingDuration + ")";
			Title.text = Tests[m_index].Name;
		}

		// The camera animation only runs if this object carries a MenuCameraAnimator.
		if(GetComponent<MenuCameraAnimator>() != null)
			GetComponent<MenuCameraAnimator>().TriggerAnimation(null, true);
	}

	// -----------------------------------------------------
	public override void Deactivate()
	{
		gameObject.SetActive(false);
	}

	// -----------------------------------------------------
	public override void Back()
	{
		HomeClicked();
	}

	// -----------------------------------------------------
	public override void ConnectionStateChanged(bool isOnline)
	{
		// Only losing the connection is handled; coming back online does nothing here.
		if(isOnline == false)
		{
			GameController.UI.ChangeState(UIController.State.Home);
		}
	}
}
