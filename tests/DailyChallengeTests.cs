using Xunit;

public class DailyChallengeTests
{
	// The challenge takes its price, shows its tip the first time, can only be given up, and then waits for the next day.
	[Fact]
	public void TheDailyChallengeIsPaidGivenUpAndThenWaitsADay ()
	{
		GameSession.FreeRaceIntro ();
		RaceController rc = GameController.RaceController;
		rc.Career.AddCredits (200);
		int credits = rc.Career.Tickets, price = Scoring.GetDailyChallengePrice (GameController.Races.GetRace (rc.CurrentRace.RaceId), rc.Career.XPLevel);
		GameSession.Do ("click DailyChallengeButton");
		GameSession.WaitFor (UIController.State.DailyChallengeTip);
		GameSession.Do ("click ContinueButton");
		GameSession.WaitFor (UIController.State.RacePlaying, 30);
		Assert.Equal (credits - price, rc.Career.Tickets);
		Assert.Null (Program.Shown ("RetryButton"));
		GameSession.Do ("click AbortRace");
		GameSession.WaitFor (UIController.State.RaceOutro);

		GameSession.BackHome ();
		GameSession.FreeRaceIntro ();
		Assert.Null (Program.Shown ("DailyChallengeButton"));
		Assert.NotNull (Program.Shown ("DailyChallengeTimer"));
		GameSession.BackHome ();
	}
}
