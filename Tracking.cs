/*
 * Sends analytics events through GA.API, naming each one from its enum value plus optional
 * colon-separated subcategories, and calls ForceSubmit after every single event. Design events
 * cover gameplay, business events carry a currency and an amount, and error and warning events go
 * through one call that differs only in severity. The nested enums list every event name that can
 * be sent.
 */
using UnityEngine;
using System;

public class Tracking {
	public static void GameEvent(GameEvents evnt, float value, Vector3? position = null) {
		if (!position.HasValue) {
			GA.API.Design.NewEvent(Enum.GetName(typeof(GameEvents), evnt), value);
		}
		else {
			GA.API.Design.NewEvent(Enum.GetName(typeof(GameEvents), evnt), value, position.Value);
		}

		ForceSubmit();
	}

	public static void GameEvent(GameEvents evnt, string subCategory) {
		GA.API.Design.NewEvent(Tracking.EventName(evnt, subCategory));
		ForceSubmit();
	}

	public static void GameEvent(GameEvents evnt, string subCategory, float x, float y, float z) {
		GA.API.Design.NewEvent(Tracking.EventName(evnt, subCategory), x, y, z);
		ForceSubmit();
	}

	public static void GameEvent(GameEvents evnt, string subCategory, float value) {
		GA.API.Design.NewEvent(Tracking.EventName(evnt, subCategory), value);
		ForceSubmit();
	}

	public static void GameEvent(GameEvents evnt, params string[] categories) {
		GA.API.Design.NewEvent(Tracking.EventName(evnt, categories));
		ForceSubmit();
	}

	public static void BusinessEvent(BusinessEvents evnt, string subCategory, int amount) {
		// This overload always uses the currency "coins".
		GA.API.Business.NewEvent(Tracking.EventName(evnt, subCategory), "coins", amount);
		ForceSubmit();
	}

	public static void BusinessEvent(BusinessEvents evnt, string subCategory, string currencyCode, int amount) {
		GA.API.Business.NewEvent(Tracking.EventName(evnt, subCategory), currencyCode, amount);
		ForceSubmit();
	}

	public static void ErrorEvent(ErrorEvents evnt, string message) {
		// The message becomes part of the event name, so IAPFailed with "timeout" gives
		// "IAPFailed:timeout".
		GA.API.Error.NewEvent(GA_Error.SeverityType.error, Tracking.EventName(evnt, message));
		ForceSubmit();
	}

	public static void WarningEvent(WarningEvents evnt, string message) {
		GA.API.Error.NewEvent(GA_Error.SeverityType.warning, Tracking.EventName(evnt, message));
		ForceSubmit();
	}

	public static void ForceSubmit() {
		GA_Queue.ForceSubmit();
	}

	private static string EventName(Enum eventEnum, string subCategory = null) {
		// A null or empty subCategory leaves the bare enum name, such as RaceWon, while "Cup1"
		// makes it "RaceWon:Cup1".
		var eventName = Enum.GetName(eventEnum.GetType(), eventEnum);
		if (!string.IsNullOrEmpty(subCategory)) {
			eventName = eventName + ":" + subCategory;
		}

		return eventName;
	}

	private static string EventName(Enum eventEnum, string[] categories) {
		// The colon is added even with no categories, so GameEvent(RaceWon) with no strings yields
		// "RaceWon:"; a single string binds to the subCategory overload instead.
		var eventName = Enum.GetName(eventEnum.GetType(), eventEnum) + ":" + string.Join(":", categories);
		return eventName;
	}

	public enum BusinessEvents {
		IAPPuchased, VideoAdsOk, ShareClicked
	}

	public enum ErrorEvents {
		IAPFailed, VideoAdsFailed, IAPItemNotFound, IAPDownloadFailed
	}

	public enum GameEvents {
		RaceWon, RaceDNF, 
		CupNodeCompleted, CupNodeFailed, 
		CupRaceEnter, QuickRaceEnter, ChallengeEnter, 
		TutorialEnter, TutorialFailed, TutorialSkipped, TutorialCompleted,
		IAPCancelled, 
		PlanetPurchased, RacePurchased,
		FBConnected,
	}

	public enum WarningEvents {
		ServerRoundtrip
	}

}
