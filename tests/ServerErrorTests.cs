using Xunit;

public class ServerErrorTests
{
	// The cup can't go on without the server: it is saved and the error shows before the offline welcome.
	[Fact]
	public void LosingTheServerInACupIntroShowsTheErrorAndKeepsTheCup ()
	{
		GameSession.EnsureStarted ();
		RaceController rc = GameController.RaceController;
		rc.Career.AddCredits (200);
		GameSession.Do ("click CupsButton");
		// The map keeps the node chosen last time; a touch on it would put it down again.
		if (!TestLoop.Pump (() => Program.Screen ().Contains ("label Prize:"), 1))
			GameSession.Do ("click Cup1");
		GameSession.Do ("click RaceButton");
		if (TestLoop.Pump (() => Program.State == UIController.State.Top3Tip, 3))
			GameSession.Do ("click ContinueButton");
		GameSession.WaitFor (UIController.State.RaceIntro);

		GameSession.RestartServer (global::Version.PROTOCOL_A, () => {
			GameSession.WaitFor (UIController.State.ServerError);
			Assert.NotNull (Tournament.SavedTournament ());
			GameSession.Do ("click ContinueButton");
			GameSession.WaitFor (UIController.State.OfflineWelcome);
		});
		GameSession.WaitFor (UIController.State.Home, 30);
	}
}
