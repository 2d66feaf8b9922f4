/*
 * Builds a five-waypoint CRSpline in a test scene and checks that sampling at evenly spaced
 * parameters lands on each waypoint.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SplineTests
{
	// The turn at an intersection follows the curve, so it must pass through every waypoint.
	[Fact]
	public void CurvePassesThroughItsWaypoints()
	{
		Vector3[] points = { new Vector3(0, 0, 0), new Vector3(0, 0, -4), new Vector3(2, 0, -9), new Vector3(8, 0, -12), new Vector3(16, 0, -12) };
		CRSpline spline = null;
		// spline is set only inside this callback, so the checks below rely on it having run
		// first.
		Engine.Scene("spline", () =>
		{
			spline = new GameObject("GoodTurnSpline").AddComponent<CRSpline>();
			spline.orderedPoints = new Transform[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				spline.orderedPoints[i] = new GameObject("p" + i).transform;
				spline.orderedPoints[i].position = points[i];
			}
		});
		Engine.Load("spline");
		// Four segments put waypoint i at t = i/4, e.g. points[2] at 0.5.
		for (int i = 0; i < points.Length; i++)
			Assert.True(Vector3.Distance(points[i], spline.Interp(i / 4f)) < 1e-4f, $"waypoint {i}");
		Assert.Equal(points[0], spline.InterpCached(0));
		Assert.True(Vector3.Distance(points[2], spline.InterpCached(0.5f)) < 1e-4f);
	}
}
