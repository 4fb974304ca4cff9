using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameRulesTests
{
	[Fact]
	public void NotificationReachesEverySubscriberOfItsTypeOnly ()
	{
		List<string> got = new List<string> ();
		NotificationCentre.Subscribe (Notification.Types.RaceDNF, data => got.Add ("first " + data));
		NotificationCentre.Subscribe (Notification.Types.RaceDNF, data => got.Add ("second " + data));
		NotificationCentre.Subscribe (Notification.Types.RaceWon, data => got.Add ("won " + data));

		NotificationCentre.Send (Notification.Types.RaceDNF, 7);

		Assert.Equal (new[] { "first 7", "second 7" }, got);
	}

	static Spline MakeSpline (params Vector3[] points)
	{
		GameObject go = new GameObject ("Spline");
		Spline spline = go.AddComponent<Spline> ();
		foreach (Vector3 p in points) {
			GameObject node = new GameObject ("Node");
			node.transform.parent = go.transform;
			node.transform.position = p;
			node.AddComponent<SplineNode> ();
		}
		spline.UpdateSpline ();
		return spline;
	}

	[Fact]
	public void SplinePassesItsNodesAndFindsClosestPoints ()
	{
		Spline line = MakeSpline (new Vector3 (0, 0, 0), new Vector3 (0, 0, 10), new Vector3 (0, 0, 20));
		Assert.Equal (new Vector3 (0, 0, 10), line.GetPositionOnSpline (0.5f));
		Assert.Equal (new Vector3 (0, 0, 20), line.GetPositionOnSpline (1f));
		Assert.Equal (new Vector3 (0, 0, 5), line.GetPositionOnSpline (0.25f));
		Assert.Equal (Vector3.forward, line.GetTangentToSpline (0.3f));
		Assert.Equal (20f, line.Length, 2);
		Assert.Equal (10f, line.ConvertNormalizedParameterToDistance (0.5f), 2);
		Assert.Equal (0.75f, line.GetClosestPointParam (new Vector3 (3, 0, 15), 3, 0, 1, 0.1f), 3);
		Assert.Equal (0.25f, line.GetClosestPointParamToRay (new Ray (new Vector3 (0, 5, 5), Vector3.right), 3, 0, 1, 0.1f), 3);

		Spline bend = MakeSpline (new Vector3 (0, 0, 0), new Vector3 (10, 0, 10), new Vector3 (20, 0, 0));
		Assert.Equal (new Vector3 (10, 0, 10), bend.GetPositionOnSpline (0.5f));
		Assert.Equal (Vector3.right, bend.GetTangentToSpline (0.5f));
		Object.DestroyImmediate (line.gameObject);
		Object.DestroyImmediate (bend.gameObject);
	}

	[Fact]
	public void CurveInterpolatesBetweenPointsAndHoldsOutside ()
	{
		Curve curve = new Curve ();
		curve.Points.AddRange (new[] { new Vector2 (0, 1), new Vector2 (2, 3), new Vector2 (4, 3) });
		Assert.Equal (1f, curve.Value (-5));
		Assert.Equal (2f, curve.Value (1));
		Assert.Equal (3f, curve.Value (3));
		Assert.Equal (3f, curve.Value (100));
		Assert.Equal (0f, new Curve ().Value (1));
	}

	[Fact]
	public void ClosestSurfaceIsFoundBelowThePointAlongTheHint ()
	{
		GameObject ground = new GameObject ("Ground");
		ground.AddComponent<BoxCollider> ().size = new Vector3 (100, 2, 100);
		ground.transform.rotation = Quaternion.Euler (0, 0, 10);

		Vector3 position, normal;
		Assert.True (ClosestSurfaceFinder.GetSurface (out position, out normal, new Vector3 (0, 5, 0), 2, Vector3.up));
		Assert.Equal (ground.transform.up, normal);
		Assert.Equal (1f, Vector3.Dot (position - ground.transform.position, ground.transform.up), 3);

		Assert.False (ClosestSurfaceFinder.GetSurface (out position, out normal, new Vector3 (500, 5, 0), 1, Vector3.up));
		Assert.Equal (new Vector3 (500, 5, 0), position);
		Assert.Equal (Vector3.up, normal);
		Object.DestroyImmediate (ground);
	}
}
