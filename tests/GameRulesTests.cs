/*
 * Several tests share the one game started by GameSession.EnsureStarted and change its career, so
 * each either restores what it spends or only asserts facts that hold whatever ran before it. The
 * rating and nickname tests call the classes directly, and the clock and track tests build their
 * objects in the running world.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the races, cups and the store rest on, through the game's own classes in the running game.
public class GameRulesTests
{
	/// <summary>
	/// Builds a rival race that differs only in its rating, so CalculateRating sees nothing else
	/// that varies.
	/// </summary>
	static RaceData Ghost (float rating)
	{
		return new RaceData ("flatPlanet_Track1_1", "flatPlanet_Track1", 1) { PlayerRating = rating };
	}

	[Fact]
	public void RatingRisesByBeatingRivalsAndFallsByLosing ()
	{
		RaceMonitor monitor = new RaceMonitor ();
		List<RaceData> even = new List<RaceData> { Ghost (1000f), Ghost (1000f) };
		// Against two rivals both at 1000, first place gains 24 and third place loses 24, so the
		// change is symmetric for an even field.
		Assert.Equal (1024f, monitor.CalculateRating (1000f, 1, even), 3);
		Assert.Equal (976f, monitor.CalculateRating (1000f, 3, even), 3);
		// Beating a stronger rival is worth more than beating an even one, and nothing drops below zero.
		Assert.True (monitor.CalculateRating (1000f, 1, new List<RaceData> { Ghost (1500f) }) > monitor.CalculateRating (1000f, 1, new List<RaceData> { Ghost (1000f) }));
		// A player at 5 finishing second behind a rival rated 0 would lose points, but the result
		// is clamped at 0.
		Assert.Equal (0f, monitor.CalculateRating (5f, 2, new List<RaceData> { Ghost (0f) }));
	}

	[Fact]
	public void RewardsShrinkDownTheField ()
	{
		GameSession.EnsureStarted ();
		RaceParameters race = GameController.Races.GetFeaturedRace ();
		// The two calls differ only in the finishing position, 1 or 4, so any gap in the reward
		// comes from the position alone.
		int first = Scoring.GetQuickRaceReward (race, 1, new RaceResultsSnapshot { LatestPosition = 1 }, 4, 1);
		int last = Scoring.GetQuickRaceReward (race, 1, new RaceResultsSnapshot { LatestPosition = 4 }, 4, 1);
		Assert.True (first > last && last >= 0, first + " for the first, " + last + " for the last");
		TournamentParameters cup = GameController.Tournaments.GetTournamentWithCareerIndex ("1");
		Assert.True (Scoring.NodePrize (cup) > 0);
	}

	[Fact]
	public void OnlyAFasterFinishIsAPersonalBest ()
	{
		GameSession.EnsureStarted ();
		Career career = GameController.Career;
		RaceData race = new RaceData ("SmallPopcornTrack1_1", "SmallPopcornTrack1", 1) { IsOfficial = true, RaceResult = RaceResult.Finished, RaceTime = 50f };
		// The first official finish at 50 sets the best; the later 55 is slower, and the 45 is
		// Crashed, so the best stays at 50 both times.
		career.SetRaceFinish (race, new RaceResultsSnapshot { LatestPosition = 2 });
		Assert.Equal (50f, career.GetBestFinishTime (race.RaceId));
		race.RaceTime = 55f;
		career.SetRaceFinish (race, new RaceResultsSnapshot { LatestPosition = 2 });
		Assert.Equal (50f, career.GetBestFinishTime (race.RaceId));
		race.RaceTime = 45f;
		race.RaceResult = RaceResult.Crashed;
		career.SetRaceFinish (race, new RaceResultsSnapshot { LatestPosition = 1 });
		Assert.Equal (50f, career.GetBestFinishTime (race.RaceId));
	}

	// A top-3 finish of a cup moves the career on to it; a worse one doesn't.
	[Fact]
	public void ATopThreeCupFinishUnlocksTheNextNodes ()
	{
		GameSession.EnsureStarted ();
		Career career = GameController.Career;
		TournamentParameters cup = GameController.Tournaments.GetTournamentWithCareerIndex ("2");
		string progress = career.CareerProgress;
		// Fourth place leaves the progress unchanged; third place then has to set it to exactly
		// "2", the index of this cup.
		career.UpdateBestResult (cup, 4);
		Assert.Equal (progress, career.CareerProgress);
		career.UpdateBestResult (cup, 3);
		Assert.Equal ("2", career.CareerProgress);
	}

	[Fact]
	public void CreditsCanBeSpentDownToZeroAndNoFurther ()
	{
		GameSession.EnsureStarted ();
		Career career = GameController.Career;
		int credits = career.Tickets;
		// Asking for one credit more than the balance fails and leaves the balance untouched;
		// spending exactly the balance reaches 0.
		Assert.False (career.UseCredits (credits + 1));
		Assert.Equal (credits, career.Tickets);
		Assert.True (career.UseCredits (credits));
		Assert.Equal (0, career.Tickets);
		// The credits are given back because the career is shared with the other tests.
		career.AddCredits (credits);
	}

	// The nickname input checks the characters either side of the caret.
	[Fact]
	public void ANicknameTakesNoHyphenBesideAnother ()
	{
		// With "ab" and the caret at 1 no hyphen is adjacent, so '-' is returned; in "a-b" the
		// hyphen sits before caret 2 and after caret 1, so both give '\0'.
		Assert.Equal ('-', NickNameTools.ValidateInput ("ab", 1, '-'));
		Assert.Equal ('\0', NickNameTools.ValidateInput ("a-b", 2, '-'));
		Assert.Equal ('\0', NickNameTools.ValidateInput ("a-b", 1, '-'));
	}

	// A clock paused and then stopped keeps the time it had at the pause.
	[Fact]
	public void ARaceClockStoppedWhilePausedKeepsThePausedTime ()
	{
		RaceClock clock = new RaceClock ();
		clock.StartClock ();
		float start = Time.fixedTime;
		// Each pump waits for more than one second of fixed time, so the clock runs about a second
		// before the pause and stays paused for about another.
		TestLoop.Pump (() => Time.fixedTime > start + 1f);
		float paused = clock.PauseClock ();
		TestLoop.Pump (() => Time.fixedTime > start + 2f);
		Assert.Equal (paused, clock.StopClock ());
		Assert.Equal (paused, clock.CurrentTime);
	}

	// On a reversed track the lap ends at the start transform, which is its finish.
	[Fact]
	public void OnAReversedTrackEachLapEndsAtTheStart ()
	{
		Track track = new GameObject ("ReversedTrack").AddComponent<Track> ();
		track.TrackStart = new GameObject ("Start").transform;
		track.FinishLine = new GameObject ("Finish").AddComponent<FinishLine> ();
		track.Checkpoints = new List<Checkpoint> ();
		for (int i = 0; i < 3; i++)
			track.Checkpoints.Add (new GameObject ("Checkpoint" + i).AddComponent<Checkpoint> ());
		track.Reverse ();
		// With three checkpoints, index 4 must give the start transform and index 5 must wrap
		// round to the first checkpoint.
		Assert.Same (track.TrackStart, track.GetCheckpointPosition (4));
		Assert.Same (track.Checkpoints [0].transform, track.GetCheckpointPosition (5));
		Object.Destroy (track.gameObject);
	}

	[Fact]
	public void ADiscardedCupSaveIsGoneForItsPlayer ()
	{
		GameSession.EnsureStarted ();
		// The file written as Save_p7_3.bytes is the one GetSaveGame finds for player "p7" and cup
		// "3".
		ObjectReadWriter.SerializeObject (new TournamentData (), StorageLocator.InternalDataPath () + "/Save_p7_3.bytes");
		Assert.NotNull (GameController.Tournaments.GetSaveGame ("p7", "3"));
		GameController.Tournaments.DiscardSaveGame ("p7", "3");
		Assert.Null (GameController.Tournaments.GetSaveGame ("p7", "3"));
	}
}
