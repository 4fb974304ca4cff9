/*
 * Drives the home screen with GameSession's scripted clicks and checks the career after each flow.
 * Every test starts the session if needed and returns home at the end, so the next test begins
 * from the same screen.
 */
using Xunit;

public class HomeTests
{
	// The billing stand-in answers unpaid: the purchase fails and no credits are added.
	[Fact]
	public void AStorePurchaseIsAnsweredUnpaid ()
	{
		GameSession.EnsureStarted ();
		int credits = GameController.Career.Tickets;
		GameSession.Do ("click StoreButton");
		GameSession.Do ("click OkButton");
		GameSession.Do ("click PurchaseButton#6");
		// A condition that never holds makes Pump simply run the game for its limit, which gives
		// the purchase time to be answered before the tickets are compared.
		TestLoop.Pump (() => false, 1);
		Assert.Equal (credits, GameController.Career.Tickets);
		GameSession.BackHome ();
	}

	[Fact]
	public void AChosenFlagIsTheCareersFlag ()
	{
		GameSession.EnsureStarted ();
		GameSession.Do ("click ProfileButton");
		GameSession.Do ("click FlagSelectButton");
		GameSession.Do ("click Flag_fi");
		Assert.True (TestLoop.Pump (() => GameController.Career.Flag == "fi"));
		GameSession.BackHome ();
	}

	[Fact]
	public void TheTutorialRaceEndsOnItsScore ()
	{
		GameSession.EnsureStarted ();
		GameSession.Do ("click TutorialButton");
		GameSession.Do ("click TutorialRaceButton");
		GameSession.Do ("click ToolTips");
		GameSession.WaitFor (UIController.State.TutorialScore, 90);
		Assert.True (GameController.Career.GetBestFinishTime (GameController.Races.GetTutorialRace ().Id) > 0);
		GameSession.BackHome ();
	}
}
