using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The engine stand-in and the game's singletons are process-wide, so the tests run one at a time,
// test classes in name order: the client's own test goes before the game is started.
[assembly: CollectionBehavior (DisableTestParallelization = true)]
[assembly: TestCollectionOrderer ("ByNameOrderer", "Tests")]

public class ByNameOrderer : ITestCollectionOrderer
{
	public IEnumerable<ITestCollection> OrderTestCollections (IEnumerable<ITestCollection> collections)
	{
		return collections.OrderBy (c => c.DisplayName, StringComparer.Ordinal);
	}
}

/// <summary>
/// Runs the game's frames for the tests, in real time where a server answers from another thread.
/// </summary>
public static class TestLoop
{
	static TestLoop ()
	{
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), "game_tests_" + Guid.NewGuid ().ToString ("N"));
	}

	public static void Init () {}

	/// <summary>Steps frames until the condition holds; false after the seconds of real time.</summary>
	public static bool Pump (Func<bool> condition, double seconds = 10)
	{
		Stopwatch watch = Stopwatch.StartNew ();
		while (!condition ()) {
			if (watch.Elapsed.TotalSeconds > seconds)
				return false;
			PlayerLoop.Step (1f / 30f);
			System.Threading.Thread.Sleep (2);
		}
		return true;
	}
}

/// <summary>
/// The game started once through the start, with the stand-in server on loopback.
/// </summary>
public static class GameSession
{
	static GameServer s_server;

	/// <summary>The server stops; a new one of the version, empty, takes its port.</summary>
	public static GameServer RestartServer (int[] version, Action whileDown = null)
	{
		int port = s_server.Port;
		s_server.Stop ();
		try {
			if (whileDown != null)
				whileDown ();
		} finally {
			Serve (port, version);
		}
		return s_server;
	}

	// A server on the port (0: any free one) with the scoring the game ships.
	static void Serve (int port, int[] version)
	{
		s_server = new GameServer (port, version, Path.Combine (AppContext.BaseDirectory, "Resources", "PreInstalledData", "Scoring.bytes"));
		s_server.Start ();
	}

	/// <summary>Starts the game once; a later test begins at Home.</summary>
	public static void EnsureStarted ()
	{
		if (s_server != null) {
			if (Program.State != UIController.State.Home)
				BackHome ();
			return;
		}
		TestLoop.Init ();
		Serve (0, global::Version.PROTOCOL_A);
		Settings settings = Settings.Load ();
		settings.ServerPort = s_server.Port;
		Program.Start (settings);
		Assert.True (TestLoop.Pump (() => Program.State == UIController.State.Home, 30), "the game never reached Home");
	}

	/// <summary>A typed command on the object it names (click, type, slide), once that is on the screen.</summary>
	public static void Do (string command)
	{
		string[] words = command.Split (' ');
		string name = words [0] == "click" ? command.Substring (6) : words [1];
		Assert.True (TestLoop.Pump (() => Program.Shown (name) != null, 15), "no " + name + " on the screen in " + Program.State);
		// A touch comes in a frame after the object shows.
		PlayerLoop.Step (1f / 30f);
		Program.Run (command);
	}

	public static void WaitFor (UIController.State state, double seconds = 15)
	{
		Assert.True (TestLoop.Pump (() => Program.State == state, seconds), "never reached " + state + ", stayed in " + Program.Screen ());
	}

	public static string Label (string path)
	{
		return GameObject.Find ("UI Root/" + path).GetComponent<UILabel> ().text;
	}

	/// <summary>To the intro of Flat Some More: one lap on the planet every player owns.</summary>
	public static void FreeRaceIntro ()
	{
		EnsureStarted ();
		Do ("click TrackSelectionButton");
		Do ("click 100000");
		Do ("click OK#2");
		Assert.True (TestLoop.Pump (() => Program.State == UIController.State.RaceIntro && Program.Shown ("HomeButton") != null, 30));
	}

	public static RaceController FreeRace ()
	{
		FreeRaceIntro ();
		Do ("click RaceButton");
		WaitFor (UIController.State.RacePlaying, 30);
		return GameController.RaceController;
	}

	/// <summary>
	/// Into the first cup from the map, its info panel showing the prize the cup pays, its entry
	/// fee paid, to the intro of its first race.
	/// </summary>
	public static Tournament EnterFirstCup ()
	{
		EnsureStarted ();
		RaceController rc = GameController.RaceController;
		rc.Career.AddCredits (200);
		Do ("click CupsButton");
		// The map keeps the node chosen last time; a touch on it would put it down again.
		if (!TestLoop.Pump (() => Program.Screen ().Contains ("label Prize:"), 1))
			Do ("click Cup1");
		Assert.Equal (Scoring.NodePrize (rc.CurrentTournament.Parameters).ToString (), Label ("UIStateTournaments/TournamentInfo/Prize"));
		int fee = Scoring.NodePrice (rc.CurrentTournament.Parameters), credits = rc.Career.Tickets;
		Do ("click RaceButton");
		Assert.True (TestLoop.Pump (() => rc.Career.Tickets == credits - fee));
		if (TestLoop.Pump (() => Program.State == UIController.State.Top3Tip, 3))
			Do ("click ContinueButton");
		WaitFor (UIController.State.RaceIntro);
		return rc.CurrentTournament;
	}

	/// <summary>The back key, or out of a race through the pause overlay, as often as it takes to reach Home.</summary>
	public static void BackHome ()
	{
		Assert.True (TestLoop.Pump (() => {
			if (Program.State != UIController.State.Home && Time.frameCount % 15 == 0)
				Program.Run (Program.Shown ("ExitButton") != null ? "click ExitButton" : Program.Shown ("PauseRace") != null ? "click PauseRace" : "back");
			return Program.State == UIController.State.Home;
		}, 60), "stuck in " + Program.State);
	}
}
