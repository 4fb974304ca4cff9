using Xunit;

public class CupTests
{
	// Next on a cup track the player doesn't own skips it: it is stored as missing and the cup moves on.
	[Fact]
	public void SkippingAnUnownedCupRaceMovesToTheNextRace ()
	{
		Tournament cup = GameSession.EnterFirstCup ();
		RaceController rc = GameController.RaceController;
		cup.AddRaceDataId ("missing");
		rc.EnterTournamentRace ();
		Assert.True (TestLoop.Pump (() => Program.State == UIController.State.RaceIntro && Program.Shown ("PurchaseTitle") != null));
		GameSession.Do ("click NextButton");
		GameSession.WaitFor (UIController.State.TournamentResults);
		Assert.Equal (2, cup.RacesCompleted);
		GameSession.Do ("click NextButton");
		Assert.True (TestLoop.Pump (() => Program.State == UIController.State.RaceIntro && Program.Shown ("TournamentRaceButton") != null));
		Assert.Equal ("Race 3/3", GameSession.Label ("UIStateRaceIntro/CupRaceCountIndicator/CupRaceCount"));

		GameSession.BackHome ();
	}
}
