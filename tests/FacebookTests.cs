using Xunit;

public class FacebookTests
{
	// The SDK answers a frame after the call, so the screen hears of a failed sign-in and goes back.
	[Fact]
	public void AFailedSignInReturnsAndASignInLinksTheCareer ()
	{
		GameSession.EnsureStarted ();
		string user = FB.LocalUserId;
		FB.LocalUserId = null;
		GameSession.Do ("click FacebookButton");
		GameSession.WaitFor (UIController.State.Home);
		Assert.True (string.IsNullOrEmpty (GameController.Career.FacebookId));

		FB.LocalUserId = user;
		GameSession.Do ("click FacebookButton");
		Assert.True (TestLoop.Pump (() => GameController.Career.FacebookId == user));
		GameSession.WaitFor (UIController.State.Home);
	}
}
