using System.Collections.Generic;
using Xunit;

// The rules the races, cups and the store rest on, through the game's own classes in the running game.
public class GameRulesTests
{
	static RaceData Ghost (float rating)
	{
		return new RaceData ("flatPlanet_Track1_1", "flatPlanet_Track1", 1) { PlayerRating = rating };
	}

	[Fact]
	public void RatingRisesByBeatingRivalsAndFallsByLosing ()
	{
		RaceMonitor monitor = new RaceMonitor ();
		List<RaceData> even = new List<RaceData> { Ghost (1000f), Ghost (1000f) };
		Assert.Equal (1024f, monitor.CalculateRating (1000f, 1, even), 3);
		Assert.Equal (976f, monitor.CalculateRating (1000f, 3, even), 3);
		// Beating a stronger rival is worth more than beating an even one, and nothing drops below zero.
		Assert.True (monitor.CalculateRating (1000f, 1, new List<RaceData> { Ghost (1500f) }) > monitor.CalculateRating (1000f, 1, new List<RaceData> { Ghost (1000f) }));
		Assert.Equal (0f, monitor.CalculateRating (5f, 2, new List<RaceData> { Ghost (0f) }));
	}

	[Fact]
	public void RewardsShrinkDownTheField ()
	{
		GameSession.EnsureStarted ();
		RaceParameters race = GameController.Races.GetFeaturedRace ();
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
		Assert.False (career.UseCredits (credits + 1));
		Assert.Equal (credits, career.Tickets);
		Assert.True (career.UseCredits (credits));
		Assert.Equal (0, career.Tickets);
		career.AddCredits (credits);
	}
}
