/*
 * Turns float seconds into display strings: a coarse minutes-and-seconds form, a clock form with
 * milliseconds, and signed variants for time and lap differences.
 */
using UnityEngine;
using System;

public class TimeFormatter {
	/// <summary>
	/// Truncates to whole seconds: 125.7 gives "2 min 5 s" and 45 gives "45 s".
	/// </summary>
	public static string FormatRemainingTime(float t) {
		var s = string.Empty;

		if(t >= 60) {
			s += (((int) t) / 60).ToString() + " min ";
		}

		s += (((int) t) % 60).ToString() + " s";

		return s;
	}

	public static string FormatTime(float t) {
		// All parts use the absolute value, so the sign is dropped; 75.5 gives m 1, s 15, ms 500
		// and "01:15.500", while 9.5 has no minutes and gives "9.500".
		var ms = Mathf.FloorToInt((Mathf.Abs(t) - Mathf.FloorToInt(Mathf.Abs(t))) * 1000);
		var s = Mathf.FloorToInt(Mathf.Abs(t)) % 60;
		var m = Mathf.FloorToInt(Mathf.Abs(t) / 60);

		string formattedString = String.Empty;

		bool showMinutes = false;
		if (m > 0) {
			if (m < 10) {
				formattedString = formattedString + "0";
			}
			formattedString = formattedString + m.ToString() + ":";
			showMinutes = true;
		}

		if (s < 10 && showMinutes) {
			formattedString = formattedString + "0";
		}
		formattedString = formattedString + s.ToString() + ".";

		if (ms < 100) {
			formattedString = formattedString + "0";
		}

		if (ms < 10) {
			formattedString = formattedString + "0";
		}

		formattedString = formattedString + ms.ToString();

		return (formattedString);
	}

	public static string FormatDeltaTime(float delta) {
		// Zero counts as positive and gets "+".
		var formattedString = FormatDeltaPrefix(delta);
		formattedString += FormatTime(delta);
		return formattedString;
	}

	public static string FormatDeltaLaps(float delta) {
		var formattedString = delta > 0 ? "+" : string.Empty;
		formattedString = formattedString + delta.ToString() + " laps";
		return formattedString;
	}

	private static string FormatDeltaPrefix(float delta) {
		return delta < 0 ? "-" : "+";
	}

}
