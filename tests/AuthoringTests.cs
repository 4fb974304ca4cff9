using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AuthoringTests
{
	static int Count (string output, string pattern)
	{
		Match match = Regex.Match (output, pattern);
		Assert.True (match.Success, "no '" + pattern + "' in\n" + output);
		return int.Parse (match.Groups [1].Value);
	}

	// The editor's part through the start: each tool makes its meshes and objects in edit mode, and a
	// track whose road bends more makes more of them.
	[Fact]
	public void TheAuthoringToolsBuildEachTracksRoadFenceAndDecorationsInEditMode ()
	{
		TestLoop.Init ();
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			Assert.Equal (0, Program.Main (new[] { "--edit", "flatPlanet_Track1,flatPlanet_Track3" }));
		} finally {
			Console.SetOut (console);
			Application.isPlaying = true;
		}
		string[] tracks = output.ToString ().Split ("Track flatPlanet_Track3");
		int[][] counts = tracks.Select (track => new[] {
			Count (track, @"TrackLayerDecorator: (\d+) Tree placed under Tree1"),
			Count (track, @"FenceBottomGenerator: base (\d+) vertices"),
			Count (track, @"; (\d+) poles"),
			Count (track, @"TrackSurfaceGenerator \(Create\): Road (\d+) vertices"),
			Count (track, @"SurfaceMeshGenerator: Road (\d+) vertices, \d+ triangles, its collider on the same mesh: True, material Road"),
		}).ToArray ();
		Assert.All (counts [0].Zip (counts [1]), pair => Assert.True (pair.First > 0 && pair.First <= pair.Second, pair.ToString ()));
		Assert.True (counts [0] [3] < counts [1] [3]);

		// The painted triangles are written and read back.
		foreach (string track in tracks)
			Assert.True (Count (track, @"TrackSurfaceGenerator \(Paint\): (\d+) planet vertices painted") > 0
				&& Count (track, @"read back: (\d+) triangles") > 0);
	}
}
