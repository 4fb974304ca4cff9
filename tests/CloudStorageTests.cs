/*
 * Runs a real GameServer on the local machine and drives CloudStorage through it frame by frame
 * with TestLoop.Pump: the client connects, stores and loads career and race data, drops to Offline
 * when the server stops, and reports WrongVersion against a server built with other version
 * numbers. Await subscribes to a request handle and pumps frames until the callback fires,
 * asserting that the answer never arrives in the frame of the call. The availability events are
 * collected in one list, so the whole run must produce exactly one Online, one Offline and one
 * WrongVersion, in that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CloudStorageTests
{
	// Waits for the handle's answer; the flag tells that it came at all.
	static T Await<T> (CloudStorage.RequestHandle<T> handle)
	{
		bool done = false;
		T result = default (T);
		int frame = Time.frameCount;
		// Frame is captured before subscribing, so a callback fired synchronously inside the
		// request call would fail this assertion.
		handle.OnRequestComplete += data => {
			Assert.True (Time.frameCount > frame, "completed in the frame of the call");
			result = data;
			done = true;
		};
		// Pump returns false when its condition never held, which turns a request that never
		// completes into a test failure instead of returning the default value.
		Assert.True (TestLoop.Pump (() => done), "the request never completed");
		return result;
	}

	[Fact]
	public void ClientGoesOnlineStoresAndLoadsThenOfflineThenWrongVersion ()
	{
		TestLoop.Init ();
		// The helper is created only when none exists, so running this test after others in the
		// same world adds no second copy.
		if (Object.FindObjectOfType<MainLoopHelper> () == null)
			new GameObject ("MainLoopHelper").AddComponent<MainLoopHelper> ();
		// The port is read back from server.Port rather than fixed, so the client always targets
		// the port this server actually reports.
		GameServer server = new GameServer (0, global::Version.PROTOCOL_A, "none");
		server.Start ();
		CloudStorage.ServerAddress = Settings.Load ().ServerAddress;
		CloudStorage.ServerPort = server.Port;
		// A short reconnect interval keeps the pumped waits for Offline and WrongVersion brief.
		CloudStorage.ReconnectIntervalMs = 100;
		List<CloudStorage.ServerConnectionStatus> changes = new List<CloudStorage.ServerConnectionStatus> ();
		CloudStorage.Instance.ServerAvailabilityChanged += changes.Add;

		CloudStorage.Connect ();
		Assert.True (TestLoop.Pump (() => CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.Online));

		// What the client stores comes back, on the main thread in a later frame.
		CareerData fresh = Await (CloudStorage.LoadCareerData (null));
		fresh.PlayerName = "Ann";
		fresh.PersonalBests ["SwampTrack2_1"] = 61.5f;
		CloudStorage.StoreCareerData (fresh);
		CareerData back = Await (CloudStorage.LoadCareerData (fresh.PlayerId));
		Assert.Equal ("Ann", back.PlayerName);
		Assert.Equal (61.5f, back.PersonalBests ["SwampTrack2_1"]);
		RaceData ghost = new RaceData ("SwampTrack2_1", "SwampTrack2", 1) { PlayerId = "b", RaceTime = 70f, CaptureData = new GhostCaptureData (1, 4, 100) };
		List<string> ids = Await (CloudStorage.StoreRaceData (ghost));
		// The ids returned by the store are fed straight back into the load, and exactly one race
		// with the stored time of 70 must come back.
		Assert.Equal (70f, Await (CloudStorage.LoadRaceDataWithIds (ids, null)).Single ().RaceTime);

		server.Stop ();
		Assert.True (TestLoop.Pump (() => CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.Offline));
		// While offline, a load still has to complete, with null, or Await would fail on the pump.
		Assert.Null (Await (CloudStorage.LoadCareerData (fresh.PlayerId)));

		GameServer newer = new GameServer (0, new[] { 2, 230 }, "none");
		newer.Start ();
		CloudStorage.ServerPort = newer.Port;
		Assert.True (TestLoop.Pump (() => CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.WrongVersion));
		// Exactly three entries are expected, so repeated failed reconnects while offline must not
		// raise the event again.
		Assert.Equal (new[] { CloudStorage.ServerConnectionStatus.Online, CloudStorage.ServerConnectionStatus.Offline, CloudStorage.ServerConnectionStatus.WrongVersion }, changes);
		// Instance outlives this test, so the handler is removed to stop later tests adding to
		// this list.
		CloudStorage.Instance.ServerAvailabilityChanged -= changes.Add;
		newer.Stop ();
	}
}
