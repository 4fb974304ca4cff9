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
		// No frames run while the app is away: the race clock stands still, and back in the app
		// the race waits paused at that time until Resume.
		RaceController rc = GameSession.FreeRace ();
		Assert.True (TestLoop.Pump (() => rc.RaceClock.CurrentTime > 0.5f));
		Program.Run ("pause");
		float away = rc.RaceClock.CurrentTime;
		Program.Run ("wait 2");
		Assert.Equal (away, rc.RaceClock.CurrentTime);
		Program.Run ("resume");
		GameSession.WaitFor (UIController.State.RacePaused);
		Assert.InRange (rc.RaceClock.CurrentTime, away, away + 0.1f);
		GameSession.Do ("click ResumeButton");
		Assert.True (TestLoop.Pump (() => rc.RaceClock.CurrentTime > away + 0.5f));
		// The return slid the pause button's retry out, as the back key does; the back key's
		// pause slides it in again, so the race is left with it in.
		Program.Run ("back");
		GameSession.Do ("click ExitButton");
		GameSession.WaitFor (UIController.State.RaceOutro);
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
		// The slider's right end is the highest of its four levels.
		GameSession.Do ("slide DetailSlider 1");
		Assert.Equal (3, GameController.Instance.ObjectDetailLevel);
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
