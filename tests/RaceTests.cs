/*
 * Plays free races through scripted clicks and checks the race controller, career and saved
 * settings. It covers the pause overlay's toggles, retry and exit, the boost pad's effect on
 * travel time, a crash into the wall, and what a finish counts and pays. Each test gets its
 * RaceController from GameSession.FreeRace and returns home at the end, so no test depends on
 * another's screen.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void PauseOverlayMutesTogglesTheCameraResumesAndExitsToTheOutro ()
	{
		RaceController rc = GameSession.FreeRace ();
		GameSession.Do ("click PauseRace");
		GameSession.WaitFor (UIController.State.RacePaused);
		// In this race the overlay offers Resume but not AbortRace.
		Assert.True (TestLoop.Pump (() => Program.Shown ("ResumeButton") != null));
		Assert.Null (Program.Shown ("AbortRace"));
		// The starting values are read first, so the toggles are checked as flips from whatever
		// the saved settings were rather than against fixed values.
		bool muted = AudioManager.IsMutedMusic (), chase = rc.IntroCamera.IsChaseMode;
		GameSession.Do ("click MuteMusic");
		GameSession.Do ("click CameraToggle");
		// Mute is read here through its saved PlayerPrefs key. After one click it must hold the
		// opposite of the starting state, which is 1 if music was playing.
		Assert.True (TestLoop.Pump (() => PlayerPrefs.GetInt ("MusicMuted", 0) == (muted ? 0 : 1) && rc.IntroCamera.IsChaseMode != chase));
		// Clicking both again must restore the starting mute and camera state, which leaves the
		// settings as they were for later tests.
		GameSession.Do ("click MuteMusic");
		GameSession.Do ("click CameraToggle");
		Assert.True (TestLoop.Pump (() => AudioManager.IsMutedMusic () == muted && rc.IntroCamera.IsChaseMode == chase));

		GameSession.Do ("click ResumeButton");
		GameSession.WaitFor (UIController.State.RacePlaying);
		// Each retry counts; then the race is left past its first checkpoint, a lap down.
		for (int retries = 1; retries <= 2; retries++) {
			GameSession.Do ("click PauseRace");
			GameSession.Do ("click RetryButton");
			GameSession.WaitFor (UIController.State.RaceCountdown);
			GameSession.WaitFor (UIController.State.RacePlaying, 30);
			// RetryCount must equal the loop counter, 1 and then 2, so each retry adds exactly one
			// without resetting the results.
			Assert.Equal (retries, rc.CurrentRaceResults.RetryCount);
		}
		// Waits, with a limit of 30, for exactly one recorded checkpoint time, so the exit below
		// happens just after the first checkpoint.
		Assert.True (TestLoop.Pump (() => rc.CurrentRace.CheckpointTimes.Count == 1, 30));
		GameSession.Do ("click PauseRace");
		GameSession.Do ("click ExitButton");
		GameSession.WaitFor (UIController.State.RaceOutro);
		// Leaving after one checkpoint is scored as one lap down, and the outro then offers
		// neither AbortRace nor NextButton.
		Assert.Equal (1, rc.CurrentRaceResults.LapsDown);
		Assert.Null (Program.Shown ("AbortRace"));
		Assert.Null (Program.Shown ("NextButton"));
		GameSession.BackHome ();
	}

	// Seconds from the start to the first checkpoint, on the straight line through the boost pad.
	static int FramesToFirstCheckpoint (bool padOn)
	{
		RaceController rc = GameSession.FreeRace ();
		// GameObject.Find only finds active objects, so the pad is looked up before it may be
		// switched off.
		GameObject pad = GameObject.Find ("Track/BoostPad");
		pad.SetActive (padOn);
		Vector3 start = rc.PlayerVehicle.transform.position;
		int frames = 0;
		// Counts pumped frames until the angle between the start and current positions, both taken
		// from the world origin, passes 80 degrees. The Pump must succeed within its limit of 30.
		Assert.True (TestLoop.Pump (() => {
			frames++;
			return Vector3.Angle (start, rc.PlayerVehicle.transform.position) > 80f;
		}, 30));
		// The pad is switched back on before leaving, because the next call finds it by name and
		// Find would miss an inactive object.
		pad.SetActive (true);
		GameSession.Do ("click PauseRace");
		GameSession.Do ("click ExitButton");
		GameSession.BackHome ();
		return frames;
	}

	[Fact]
	public void TheBoostPadMakesTheSameLineFaster ()
	{
		int with = FramesToFirstCheckpoint (true), without = FramesToFirstCheckpoint (false);
		// The pad must save more than five frames, and the message reports both counts when it
		// doesn't.
		Assert.True (with < without - 5, with + " frames with the pad, " + without + " without");
	}

	// Each time the car drives along the road beside the wall and steers right into it.
	[Fact]
	public void SteeringIntoTheTrackWallThreeTimesCrashesTheCar ()
	{
		RaceController rc = GameSession.FreeRace ();
		Transform wall = GameObject.Find ("Track/Wall").transform;
		// Allows up to six runs at the wall. The loop stops as soon as the race reports a crash,
		// and the asserts then require exactly three damage.
		for (int hit = 0; hit < 6 && rc.CurrentRace.RaceResult != RaceResult.Crashed; hit++) {
			Transform car = rc.PlayerVehicle.transform;
			// The car is placed 12 units to the wall's left, 25 behind it and 1.5 up. It faces the
			// wall's forward direction at 35 units per second with no spin, so every run starts
			// the same way.
			car.position = wall.position - wall.right * 12f - wall.forward * 25f + wall.up * 1.5f;
			car.rotation = wall.rotation;
			rc.PlayerVehicle.rigidbody.velocity = wall.forward * 35f;
			rc.PlayerVehicle.rigidbody.angularVelocity = Vector3.zero;
			// Steering right for 0.2 turns the car into the wall, and one Pump step follows before
			// the next reset.
			Program.Run ("hold right 0.2");
			TestLoop.Pump (() => false, 1);
		}
		Assert.Equal (RaceResult.Crashed, rc.CurrentRace.RaceResult);
		Assert.Equal (3, rc.PlayerVehicle.GetComponent<VehicleEvents> ().DamageAmount);
		GameSession.WaitFor (UIController.State.RaceOutro);
		Assert.Equal ("You crashed:", GameSession.Label ("UIStateRaceOutro/YouFinishedTitle/FinishedTitle"));
		GameSession.BackHome ();
	}

	// After the finish the car coasts to rest, so the race is counted once however long the outro stays.
	[Fact]
	public void AFinishedRaceCountsOnceAndASecondRaceOnTheSameTrackCountsEachCheckpointOnce ()
	{
		RaceController rc = GameSession.FreeRace ();
		int missed = 0;
		// Counts missed checkpoints over both races. The handler is removed before the assert so
		// it doesn't outlive the test.
		RaceController.OnMissedCheckpoint count = () => missed++;
		rc.MissedCheckpoint += count;
		GameSession.WaitFor (UIController.State.RaceOutro, 60);
		int finished = rc.Career.RacesFinished;
		float points = rc.Career.DriverPoints;
		// The finish count and points taken at the outro must not change while the game keeps
		// running.
		TestLoop.Pump (() => false, 8);
		Assert.Equal (finished, rc.Career.RacesFinished);
		Assert.Equal (points, rc.Career.DriverPoints);

		// The rewards step pays the race's credits.
		int credits = rc.Career.Tickets;
		GameSession.Do ("click NextButton");
		// Tickets rise only after NextButton, so the pay comes at the rewards step and not at the
		// finish.
		Assert.True (TestLoop.Pump (() => rc.Career.Tickets > credits));
		GameSession.Do ("click RetryButton");
		// RetryButton and then RaceButton start a second race on the same track, which must add
		// one finish and miss no checkpoint.
		GameSession.Do ("click RaceButton");
		GameSession.WaitFor (UIController.State.RaceOutro, 60);
		rc.MissedCheckpoint -= count;
		Assert.Equal (0, missed);
		Assert.Equal (finished + 1, rc.Career.RacesFinished);

		// From the outro: the race's best times, and the drivers' ranking with its filters.
		GameSession.Do ("click BestTimesButton");
		Assert.True (TestLoop.Pump (() => Program.State == UIController.State.BestTimes && Program.Screen ().Contains (rc.Career.PlayerName)));
		// The list came before the spinner's delay, so the spinner never shows.
		UISprite spinner = Object.FindObjectOfType<UIStateBestTimes> ().WaitSpinner.Spinner;
		// Pump returns false here only if the spinner never became active within the limit of 2.
		Assert.False (TestLoop.Pump (() => spinner.gameObject.activeSelf, 2));
		GameSession.Do ("click BackButton");
		GameSession.Do ("click SkillRankingsButton");
		GameSession.Do ("click Friends");
		// The Friends filter is saved as 2 under areaFilterLeaderboard, and the player's name must
		// appear in the filtered list.
		Assert.True (TestLoop.Pump (() => PlayerPrefs.GetInt ("areaFilterLeaderboard", 0) == 2 && Program.Screen ().Contains (rc.Career.PlayerName)));
		GameSession.Do ("click Global");
		GameSession.BackHome ();
	}
}
