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
		handle.OnRequestComplete += data => {
			Assert.True (Time.frameCount > frame, "completed in the frame of the call");
			result = data;
			done = true;
		};
		Assert.True (TestLoop.Pump (() => done), "the request never completed");
		return result;
	}

	[Fact]
	public void ClientGoesOnlineStoresAndLoadsThenOfflineThenWrongVersion ()
	{
		TestLoop.Init ();
		if (Object.FindObjectOfType<MainLoopHelper> () == null)
			new GameObject ("MainLoopHelper").AddComponent<MainLoopHelper> ();
		GameServer server = new GameServer (0, global::Version.PROTOCOL_A, "none");
		server.Start ();
		CloudStorage.ServerPort = server.Port;
		CloudStorage.ReconnectIntervalMs = 100;
		List<CloudStorage.ServerConnectionStatus> changes = new List<CloudStorage.ServerConnectionStatus> ();
		CloudStorage.Instance.ServerAvailabilityChanged += changes.Add;

		CloudStorage.Connect ();
		Assert.True (TestLoop.Pump (() => CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.Online));

		CareerData fresh = Await (CloudStorage.LoadCareerData (null));
		Assert.Equal (1000f, fresh.PlayerRating);
		fresh.PlayerName = "Ann";
		fresh.PersonalBests ["SwampTrack2_1"] = 61.5f;
		CloudStorage.StoreCareerData (fresh);
		CareerData back = Await (CloudStorage.LoadCareerData (fresh.PlayerId));
		Assert.Equal ("Ann", back.PlayerName);
		Assert.Equal (61.5f, back.PersonalBests ["SwampTrack2_1"]);

		foreach (var r in new[] { ("b", 70f), ("a", 65f), ("c", 80f), ("a", 90f) })
			CloudStorage.StoreRaceRecord (new BestRaceTimesItem { RaceId = "SwampTrack2_1", PlayerId = r.Item1, PlayerName = r.Item1, Time = r.Item2 });
		BestRaceTimes times = Await (CloudStorage.LoadBestRaceTimes ("SwampTrack2_1", 75f, VMessage.FILTER_GLOBAL_ALLTIME));
		Assert.Equal (new[] { "a", "b", "c" }, times.TheRest.Select (i => i.PlayerId));
		Assert.Equal (new[] { 65f, 70f, 80f }, times.TheRest.Select (i => i.Time));
		Assert.Equal (1, times.TheRestRangeStart);
		Assert.Equal (3, Await (CloudStorage.LoadBestTimeRanking ("SwampTrack2_1", 75f)).Ranking);

		RaceData ghost = new RaceData ("SwampTrack2_1", "SwampTrack2", 1) { PlayerId = "b", PlayerRating = 1010f, RaceTime = 70f, CaptureData = new GhostCaptureData (1, 4, 100) };
		List<string> ids = Await (CloudStorage.StoreRaceData (ghost));
		Assert.Single (ids);
		Assert.Equal ("b", Await (CloudStorage.LoadRaceData ("SwampTrack2_1", 1000f, 0)).Single ().PlayerId);
		Assert.Equal (70f, Await (CloudStorage.LoadRaceDataWithIds (ids, null)).Single ().RaceTime);
		Assert.Empty (Await (CloudStorage.LoadRaceData ("SmallPopcornTrack1_1", 1000f, 0)));

		server.Stop ();
		Assert.True (TestLoop.Pump (() => CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.Offline));
		Assert.Null (Await (CloudStorage.LoadCareerData (fresh.PlayerId)));

		GameServer newer = new GameServer (0, new[] { 2, 230 }, "none");
		newer.Start ();
		CloudStorage.ServerPort = newer.Port;
		Assert.True (TestLoop.Pump (() => CloudStorage.ServerAvailability == CloudStorage.ServerConnectionStatus.WrongVersion));
		Assert.Equal (new[] { CloudStorage.ServerConnectionStatus.Online, CloudStorage.ServerConnectionStatus.Offline, CloudStorage.ServerConnectionStatus.WrongVersion }, changes);
		CloudStorage.Instance.ServerAvailabilityChanged -= changes.Add;
		newer.Stop ();
	}
}
