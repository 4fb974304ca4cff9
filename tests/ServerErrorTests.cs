using Xunit;

public class ServerErrorTests
{
	// The cup can't go on without the server: it is saved and the error shows before the offline welcome.
	[Fact]
	public void LosingTheServerInACupIntroShowsTheErrorAndKeepsTheCup ()
	{
		GameSession.EnterFirstCup ();
		GameSession.RestartServer (global::Version.PROTOCOL_A, () => {
			GameSession.WaitFor (UIController.State.ServerError);
			Assert.NotNull (Tournament.SavedTournament ());
			GameSession.Do ("click ContinueButton");
			GameSession.WaitFor (UIController.State.OfflineWelcome);
		});
		GameSession.WaitFor (UIController.State.Home, 30);
	}
}
