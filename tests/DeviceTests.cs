using UnityEngine;
using Xunit;

public class DeviceTests
{
	[Fact]
	public void LeavingTheAppSavesAndReturningRefreshesTheCareer ()
	{
		GameSession.EnsureStarted ();
		Career career = GameController.Career;
		int credits = career.Tickets;
		Program.Run ("pause");
		Assert.Equal (Career.CareerConnectionState.Refreshing, career.CareerState);
		career.AddCredits (7);
		Program.Run ("resume");
		Assert.True (TestLoop.Pump (() => career.CareerState == Career.CareerConnectionState.Ready));
		// The credits queued meanwhile are on the server right after the refresh.
		CareerData stored = null;
		CloudStorage.LoadCareerData (PlayerPrefs.GetString ("clientId")).OnRequestComplete += data => stored = data;
		Assert.True (TestLoop.Pump (() => stored != null));
		Assert.Equal (credits + 7, stored.Tickets);
	}

	// The nickname input saves through its change event; an emptied field leaves the name as it was.
	[Fact]
	public void TypingReplacesTheNicknameAndAnEmptyOneIsNotSaved ()
	{
		GameSession.EnsureStarted ();
		GameSession.Do ("click ProfileButton");
		GameSession.Do ("type NickInput Zed");
		Assert.Equal ("Zed", GameController.Career.PlayerName);
		GameSession.Do ("type NickInput");
		GameSession.Do ("click SaveButton");
		GameSession.WaitFor (UIController.State.Home);
		Assert.Equal ("Zed", GameController.Career.PlayerName);
	}

	[Fact]
	public void PerfTestLoadsItsLevelsInTurnAndGoesHome ()
	{
		GameSession.EnsureStarted ();
		GameSession.Do ("click CreditsButton");
		GameSession.Do ("click DevButton");
		GameSession.Do ("slide DetailSlider 0.4");
		Assert.Equal (1, GameController.Instance.ObjectDetailLevel);
		GameSession.Do ("click PerfButton");
		Assert.True (TestLoop.Pump (() => GameController.RaceController.CurrentTrackId == "PlanetHomeTrack1", 15));
		Assert.Equal ("PlanetPopcornVC", GameController.RaceController.CurrentPlanetId);
		Assert.Equal (new[] { true, true, false, false }, GameObject.Find ("Planet").GetComponent<Planet> ().ObjectLayers.ConvertAll (l => l.activeSelf));
		GameSession.Do ("click NextButton");
		Assert.True (TestLoop.Pump (() => GameController.RaceController.CurrentPlanetId == "SmallPopcorn" && Program.State == UIController.State.PerfTest, 15));
		Assert.Equal ("SmallPopcorn", GameSession.Label ("UIStatePerfTest/Title"));
		Assert.StartsWith ("Loading: ", GameSession.Label ("UIStatePerfTest/Loading"));
		Program.Run ("back");
		GameSession.WaitFor (UIController.State.Home);
		GameController.Instance.ObjectDetailLevel = 3;
	}
}
