using Xunit;

public class OfflineTests
{
	// Without the server a practice race is unofficial: its result stays on the device, and Home comes back with the server.
	[Fact]
	public void AnOfflinePracticeRaceIsKeptOnTheDevice ()
	{
		GameSession.EnsureStarted ();
		RaceController rc = GameController.RaceController;
		GameSession.RestartServer (global::Version.PROTOCOL_A, () => {
			GameSession.WaitFor (UIController.State.OfflineWelcome, 30);
			GameSession.Do ("click PracticeButton");
			Assert.True (TestLoop.Pump (() => Program.State == UIController.State.RaceIntro && Program.Shown ("PracticeButton") != null, 30));
			GameSession.Do ("click PracticeButton");
			GameSession.WaitFor (UIController.State.RacePlaying, 30);
			Assert.False (rc.CurrentRace.IsOfficial);
			GameSession.WaitFor (UIController.State.RaceOutro, 120);
			Assert.Single (GameController.ReplayDatabase.GetOfflinePersonalBest (rc.CurrentRace.RaceId));
		});
		GameSession.WaitFor (UIController.State.Home, 30);
	}
}
