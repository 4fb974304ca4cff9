// Plain stand-ins for outside services that are not rebuilt: GameAnalytics (GA, GA_Queue,
// GA_Error), the UniRate rating prompt, VideoAds (no video ads), the Windows Phone bridge WPBridge
// and the game's Ads banner. They record what they are told and answer from it; the analytics and
// the banner print it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GA
{
	public static readonly GA_API API = new GA_API ();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design ();
	public readonly GA_Business Business = new GA_Business ();
	public readonly GA_Error Error = new GA_Error ();
}

public class GA_Design
{
	public void NewEvent (string eventName) { GA_Queue.Add ("design", eventName); }
	public void NewEvent (string eventName, float eventValue) { GA_Queue.Add ("design", eventName + " " + eventValue); }
	public void NewEvent (string eventName, float eventValue, Vector3 trackPosition) { GA_Queue.Add ("design", eventName + " " + eventValue + " " + trackPosition); }
	public void NewEvent (string eventName, float x, float y, float z) { GA_Queue.Add ("design", eventName + " " + new Vector3 (x, y, z)); }
}

public class GA_Business
{
	public void NewEvent (string eventName, string currency, int amount) { GA_Queue.Add ("business", eventName + " " + amount + " " + currency); }
}

public class GA_Error
{
	public enum SeverityType
	{
		error,
		warning,
	}

	public void NewEvent (SeverityType severity, string message) { GA_Queue.Add (severity.ToString (), message); }
}

/// <summary>Events wait in the queue until they are submitted; each is printed as it comes.</summary>
public static class GA_Queue
{
	public static readonly List<string> Queued = new List<string> ();
	public static readonly List<string> Submitted = new List<string> ();

	internal static void Add (string category, string text)
	{
		Queued.Add (category + ": " + text);
		Console.WriteLine ("[GA] " + category + ": " + text);
	}

	public static void ForceSubmit ()
	{
		Submitted.AddRange (Queued);
		Queued.Clear ();
	}
}

/// <summary>Counts events; at eventsUntilPrompt it would prompt for a rating unless the game says no. There is no store to rate in.</summary>
public class UniRate
{
	public delegate bool ShouldUniRatePromptForRatingDelegate ();
	public delegate void OnUserWantReminderToRateDelegate ();

	public static readonly UniRate Instance = new UniRate ();

	public event ShouldUniRatePromptForRatingDelegate ShouldUniRatePromptForRating;
	public event OnUserWantReminderToRateDelegate OnUserWantReminderToRate;

	public int eventCount;
	public int eventsUntilPrompt = 3;
	public int promptsShown;

	public void LogEvent (bool canPromptForRating)
	{
		eventCount++;
		if (!canPromptForRating || eventCount < eventsUntilPrompt)
			return;
		if (ShouldUniRatePromptForRating != null && !ShouldUniRatePromptForRating ())
			return;
		promptsShown++;
		Debug.Log ("[UniRate] rating prompt shown");
	}
}

/// <summary>There are no video ads.</summary>
public static class VideoAds
{
	public static int VideoCount () { return 0; }
}

/// <summary>The Windows Phone live tile; it keeps the last values it was given.</summary>
public class WPBridge
{
	public static readonly WPBridge Instance = new WPBridge ();

	public int DriverRanking;
	public string CareerProgress;

	public void UpdateLiveTile (int driverRanking, string careerProgress)
	{
		DriverRanking = driverRanking;
		CareerProgress = careerProgress;
	}
}

/// <summary>The ad banner; there is no ad network: it keeps whether it is shown and prints what it is told.</summary>
public class Ads : MonoBehaviour
{
	public bool IsShown;

	public void Show () { IsShown = true; Console.WriteLine ("[Ads] Show"); }
	public void Hide () { IsShown = false; Console.WriteLine ("[Ads] Hide"); }
}
