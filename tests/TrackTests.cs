/*
 * Builds a two-segment Bezier track and checks that evaluation, sampling, pylon placement, segment
 * splitting, the three spline forms, and Clean agree with one another. Points 0–3 form a straight
 * first segment along z and points 3–6 a second segment that rises in y. The shared point 3
 * appears at segment ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests : GameTest
{
    [Fact]
    public void BezierEvaluatesSamplesAndCleansItsSegments()
    {
        var bezier = new GameObject("Track").AddComponent<Bezier>();
        bezier.points = new[] { Vector3.zero, new Vector3(0, 0, 1), new Vector3(0, 0, 2), new Vector3(0, 0, 3), new Vector3(0, 0, 4), new Vector3(0, 2, 5), new Vector3(0, 2, 6) };
        // On the second segment, with controls z 3,4,5,6 and y 0,0,2,2, the t = 0.5 weights 1/8,
        // 3/8, 3/8, 1/8 give z = 4.5 and y = 0.75 + 0.25 = 1.
        Assert.True(bezier.Evaluate(0, 0.5f) == new Vector3(0, 0, 1.5f) && bezier.Evaluate(1, 0.5f) == new Vector3(0, 1, 4.5f));

        var points = bezier.GetPoints(0.5f);
        Assert.Equal(14, points.Length);
        // Each segment gives seven samples, so the junction point 3 appears twice, at indices 6
        // and 7.
        Assert.True(points[0] == Vector3.zero && points[6] == points[7] && points[7] == bezier.points[3] && points[13] == bezier.points[6]);
        // Three units over six steps gives 0.5 per step; the range allows a little more.
        for (int i = 1; i < 6; i++) Assert.InRange(points[i].z - points[i - 1].z, 0.5f, 0.55f);
        var pylons = bezier.GetPylonsPoints(1);
        Assert.True(pylons[0] == bezier.Evaluate(0, 0.1f));
        Assert.Equal(6, pylons.Length);

        var segments = new List<Vector3[]>();
        bezier.EachSegment(0.5f, segments.Add);
        // The straight first segment comes out as just its two endpoints, while the curved one has
        // eight points.
        Assert.Equal(new[] { Vector3.zero, bezier.points[3] }, segments[0]);
        Assert.Equal(8, segments[1].Length);
        var spline = bezier.GetSpline(0.5f);
        Assert.Equal(segments.SelectMany(s => s), spline);
        var spline2 = bezier.GetSpline2(0.5f);
        // GetSpline2 interleaves each spline point with a unit-length direction.
        Assert.Equal(spline, spline2.Where((p, i) => i % 2 == 0));
        Assert.All(spline2.Where((p, i) => i % 2 == 1), d => Assert.Equal(1, d.magnitude, 4));
        var spline3 = bezier.GetSpline3(0.5f);
        Assert.True(spline3[0] == Vector3.zero && spline3.Last() == bezier.points[6]);
        // The final step is not checked, since the leftover distance can be shorter than the
        // spacing.
        for (int i = 1; i < spline3.Length - 1; i++) Assert.InRange((spline3[i] - spline3[i - 1]).magnitude, 0.5f, 0.55f);

        bezier.Clean();
        // After Clean every point lies on the z axis, so the rise of the second segment has been
        // removed.
        for (int i = 0; i < 7; i++) Assert.True(bezier.points[i] == new Vector3(0, 0, i));
    }
}
