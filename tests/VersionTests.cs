using UnityEngine;
using Xunit;

// Last of all: a server of another version leaves the game asking for the update, and it quits.
public class VersionTests
{
	[Fact]
	public void AServerOfAnotherVersionShowsTheNewVersionScreen ()
	{
		GameSession.EnsureStarted ();
		GameSession.RestartServer (new[] { 9, 9 });
		GameSession.WaitFor (UIController.State.NewVersionAvailable, 30);
		Program.Run ("back");
		GameSession.WaitFor (UIController.State.QuitGame);
		GameSession.Do ("click OkButton");
		Assert.True (TestLoop.Pump (() => PlayerLoop.quitRequested));
	}
}
