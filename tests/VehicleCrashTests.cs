using UnityEngine;
using Xunit;

public class VehicleCrashTests
{
	static bool Click (string name)
	{
		return TestLoop.Pump (() => {
			GameObject go = GameObject.Find (name);
			if (go != null)
				UICamera.Click (go);
			return go != null;
		}, 15);
	}

	// Three hard hits break the car: VehicleEvents raises BreakingHit, which the race controller's
	// crash abort answers by ending the race as Crashed.
	[Fact]
	public void ThirdHardHitBreaksTheCarAndAbortsTheRaceAsCrashed ()
	{
		GameSession.EnsureStarted ();
		RaceController rc = GameController.RaceController;
		Assert.True (Click ("TutorialButton"));
		Assert.True (Click ("TutorialRaceButton"));
		Assert.True (Click ("ToolTips"));
		Assert.True (TestLoop.Pump (() => Program.State == UIController.State.RacePlaying, 15));

		GameObject wall = new GameObject ("Wall");
		wall.AddComponent<BoxCollider> ().size = new Vector3 (20f, 20f, 2f);
		for (int hit = 0; hit < 8 && rc.CurrentRace.RaceResult != RaceResult.Crashed; hit++) {
			wall.transform.position = Vector3.zero;
			Assert.True (TestLoop.Pump (() => rc.PlayerVehicle.rigidbody.velocity.magnitude > 20f, 15));
			Transform car = rc.PlayerVehicle.transform;
			wall.transform.position = car.position + car.forward * 4f;
			wall.transform.rotation = car.rotation;
			PlayerLoop.Run (1f);
		}
		Object.Destroy (wall);

		Assert.Equal (RaceResult.Crashed, rc.CurrentRace.RaceResult);
		Assert.Equal (99999f, rc.CurrentRace.RaceTime);
		Assert.Equal (3, rc.PlayerVehicle.GetComponent<VehicleEvents> ().DamageAmount);
		Assert.True (TestLoop.Pump (() => Program.State == UIController.State.TutorialScore, 15));
	}
}
