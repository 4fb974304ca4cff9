using UnityEngine;
using Xunit;

public class CupTests
{
	// Next on a cup track the player doesn't own skips it: it is stored as missing and the cup moves on.
	[Fact]
	public void SkippingAnUnownedCupRaceMovesToTheNextRace ()
	{
		GameSession.EnsureStarted ();
		RaceController rc = GameController.RaceController;
		rc.Career.AddCredits (200);
		GameSession.Do ("click CupsButton");
		GameSession.Do ("click Cup1");
		Assert.Equal (Scoring.NodePrize (rc.CurrentTournament.Parameters).ToString (), GameSession.Label ("UIStateTournaments/TournamentInfo/Prize"));
		int fee = Scoring.NodePrice (rc.CurrentTournament.Parameters), credits = rc.Career.Tickets;
		GameSession.Do ("click RaceButton");
		Assert.True (TestLoop.Pump (() => rc.Career.Tickets == credits - fee));
		if (TestLoop.Pump (() => Program.State == UIController.State.Top3Tip, 3))
			GameSession.Do ("click ContinueButton");
		GameSession.WaitFor (UIController.State.RaceIntro);

		Tournament cup = rc.CurrentTournament;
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
