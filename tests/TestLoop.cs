using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs the game's frames for the tests, in real time where a server answers from another thread.
/// </summary>
public static class TestLoop
{
	static TestLoop ()
	{
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), "game_tests_" + Guid.NewGuid ().ToString ("N"));
	}

	public static void Init () {}

	/// <summary>Steps frames until the condition holds; false after ten seconds.</summary>
	public static bool Pump (Func<bool> condition, double seconds = 10)
	{
		Stopwatch watch = Stopwatch.StartNew ();
		while (!condition ()) {
			if (watch.Elapsed.TotalSeconds > seconds)
				return false;
			PlayerLoop.Step (1f / 30f);
			System.Threading.Thread.Sleep (2);
		}
		return true;
	}
}
