/*
 * Samples a chain of cubic Bezier segments, stored as local-space control points, into point lists
 * for building geometry and placing objects. Segment i uses points[3i] to points[3i+3], so
 * neighbouring segments share an endpoint and the count is (points.Length - 1) / 3 rounded down: 7
 * points make 2 segments and 8 points still make 2. Every sampling method walks the segments
 * through Evaluate and decides which samples to keep, by distance along z, by straight-line
 * distance, or by how much the curve turns. GetPoint and SetPoint convert between world space and
 * the stored local points. OnDrawGizmos draws the curve in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bezier : MonoBehaviour {
    public delegate void SegmentHandler(Vector3[] points);

    public Vector3[] points;
    
    /// <summary>
    /// Cubic Bernstein form of segment `segment` at parameter t in [0,1]; t = 0 returns
    /// points[3*segment] and t = 1 returns points[3*segment + 3], both in local space.
    /// </summary>
    public Vector3 Evaluate(int segment, float t) {
        int im = segment * 3;
        float its = 1 - t;
        
        return its * its * its * points[im + 0 ] 
            +  3 * t * its * its * points[im + 1] 
            +  3 * t * t   * its * points[im + 2] 
            +      t * t   * t   * points[im + 3];
    }

    public Vector3 GetPoint(int index) {
        return transform.TransformPoint(points[index]);
    }

    /// <summary>
    /// Stores a world position in local space and then zeroes x, so every edited point stays on the
    /// local YZ plane.
    /// </summary>
    public void SetPoint(int index, Vector3 val) {
        points[index] = transform.InverseTransformPoint(val);
        points[index].x = 0;
    }

    public Vector3[] GetPoints(float minSegment) {
        List<Vector3> allPoints = new List<Vector3>();
        
        // The loop runs once per full segment; for 7 points, t = 0 and t = 1 pass (0 < 4 and 3 <
        // 4) and t = 2 stops it.
        for(int t = 0; t * 3 < points.Length - 3; t++) {
            allPoints.Add(Evaluate(t, 0));
            float step = 0.01f;
            float sum = 0;
            
            // Keeps a sample once the z gained since the last kept sample exceeds minSegment;
            // parts of the curve that go backwards in z subtract from the sum.
            for(float u = step; u < 1 - step; u += step) {
                Vector3 pos = Evaluate(t, u);
                Vector3 pos2 = Evaluate(t, u + step);
                sum += pos2.z - pos.z;
                if(sum > minSegment) {
                    allPoints.Add(pos2);
                    sum = 0;
                }
            }
            allPoints.Add(Evaluate(t, 1));
        }

        return allPoints.ToArray();
    }

    public Vector3[] GetPylonsPoints(float minSegment) {
        List<Vector3> allPoints = new List<Vector3>();
        // Starting at 10000 makes the first sample always exceed minSegment, so the first point
        // after u = 0.05 is always kept; the sum then carries over from one segment into the next.
        float s = 10000;
        for(int t = 0; t * 3 < points.Length - 3; t++)
            for(float u = 0.05f; u < 0.95f; u += 0.05f) {
                Vector3 pos = Evaluate(t, u);
                Vector3 pos2 = Evaluate(t, u + 0.05f);
                s += pos2.z - pos.z;
                if(s > minSegment) {
                    allPoints.Add(pos2);
                    s = 0;
                }
            }
        
        return allPoints.ToArray();
    }

    /// <summary>
    /// For each segment, builds the kept points from start to end and passes them to the handler as
    /// their own array; the list is cleared after every call, so the handler never sees points from
    /// an earlier segment.
    /// </summary>
    public void EachSegment(float minSegment, SegmentHandler handler) {
        List<Vector3> result = new List<Vector3>();
        for(int t = 0; t * 3 < points.Length - 3; t++) {
            float sum = 0;
            float sum2 = 0;
		    result.Add(Evaluate(t, 0));
		    for(float u = 0.05f; u < 0.95f; u += 0.05f) {
		        Vector3 posM = Evaluate(t, u - 0.05f);
		        Vector3 pos = Evaluate(t, u);
		        Vector3 posP = Evaluate(t, u + 0.05f);
		        sum2 += (posP - pos).magnitude;
		        // The angle between the backward and forward chords is 180 for a straight run, so
		        // 180 minus it is the turn in degrees at this sample; sum collects the turn and
		        // sum2 the chord length since the last kept point.
		        sum += 180f - Vector3.Angle(posM - pos, posP - pos);
		        // && binds tighter than ||, so a point is kept after more than 5 degrees of turn
		        // once over minSegment of length, or after more than 10 degrees at any length.
		        if(sum > 5 && sum2 > minSegment || sum > 10) {
		            result.Add(posP);
		            sum = 0;
		            sum2 = 0;
                }
		    }
		    result.Add(Evaluate(t, 1));
		    handler(result.ToArray());
		    result.Clear();
		}
    }

    /// <summary>
    /// Returns one list for all segments, keeping a sample only when it lies farther than
    /// minSegment in a straight line from the last kept point; the endpoint of the last segment is
    /// added at the end.
    /// </summary>
    public Vector3[] GetSpline3(float minSegment) {
        List<Vector3> result = new List<Vector3>();
        result.Add(Evaluate(0, 0));
        int tt = 0;
        for(int t = 0; t * 3 < points.Length - 3; t++) {
		    float step = 0.01f;
		    for(float u = 0; u < 1 - step; u += step) {
		        Vector3 pos = Evaluate(t, u);
                Vector3 lastpos = result[result.Count - 1];
                if((lastpos - pos).magnitude > minSegment) result.Add(pos);
		    }
		    // tt ends as the index of the last segment, so the final Evaluate(tt, 1) is the end of
		    // the whole chain.
		    tt = t;
		}
		result.Add(Evaluate(tt, 1));
        return result.ToArray();
    }
    
    /// <summary>
    /// Returns a flat array of pairs: each even index holds a position and the next index holds the
    /// unit direction of the curve there. Readers must step through it two entries at a time.
    /// </summary>
    public Vector3[] GetSpline2(float minSegment) {
        List<Vector3> result = new List<Vector3>();
        for(int t = 0; t * 3 < points.Length - 3; t++) {
            float sum = 0;
            float sum2 = 0;
		    result.Add(Evaluate(t, 0));
		    result.Add((Evaluate(t, 0.05f) - Evaluate(t, 0)).normalized);
		    for(float u = 0.05f; u < 0.95f; u += 0.05f) {
		        Vector3 posM = Evaluate(t, u - 0.05f);
		        Vector3 pos = Evaluate(t, u);
		        Vector3 posP = Evaluate(t, u + 0.05f);
		        sum2 += (posP - pos).magnitude;
		        sum += 180f - Vector3.Angle(posM - pos, posP - pos);
		        if(sum > 5 && sum2 > minSegment || sum > 10) {
		            result.Add(posP);
		            result.Add((posP - pos).normalized);
		            sum = 0;
		            sum2 = 0;
                }
		    }
		    result.Add(Evaluate(t, 1));
		    result.Add((Evaluate(t, 1) - Evaluate(t, 0.95f)).normalized);
		}
		return result.ToArray();
    }
    
    /// <summary>
    /// Keeps the same points as EachSegment but joins every segment into one array, so the shared
    /// endpoint between two segments appears twice in a row.
    /// </summary>
    public Vector3[] GetSpline(float minSegment) {
        List<Vector3> result = new List<Vector3>();
        for(int t = 0; t * 3 < points.Length - 3; t++) {
            float sum = 0;
            float sum2 = 0;
		    result.Add(Evaluate(t, 0));
		    for(float u = 0.05f; u < 0.95f; u += 0.05f) {
		        Vector3 posM = Evaluate(t, u - 0.05f);
		        Vector3 pos = Evaluate(t, u);
		        Vector3 posP = Evaluate(t, u + 0.05f);
		        sum2 += (posP - pos).magnitude;
		        sum += 180f - Vector3.Angle(posM - pos, posP - pos);
		        if(sum > 5 && sum2 > minSegment || sum > 10) {
		            result.Add(posP);
		            sum = 0;
		            sum2 = 0;
                }
		    }
		    result.Add(Evaluate(t, 1));
		}
		return result.ToArray();
    }

    public void OnDrawGizmos() {
        Gizmos.color = Color.red;
        if(points != null && points.Length > 3) {
		    // The red line runs along local z at x = y = 0, from 10 units before the first point
		    // to 10 units after the last.
		    Gizmos.DrawLine(transform.TransformPoint(new Vector3(0, 0, points[0].z - 10)), transform.TransformPoint(new Vector3(0, 0, points[points.Length - 1].z + 10)));
		    Gizmos.color = Color.yellow;
		    for(int t = 0; t * 3 < points.Length - 3; t++) {
		        float s = 0;
		        // s trails u by one step, so every call draws the chord between two consecutive
		        // samples 0.05 apart.
		        for(float u = 0.05f; u < 1; u += 0.05f) {
		            Gizmos.DrawLine(transform.TransformPoint(Evaluate(t, s)), transform.TransformPoint(Evaluate(t, u)));
		            s += 0.05f;
		        }
		    }
		}
    }
    
    //iterate over all points and set it to flat
    public void Clean() {
        // Spreads points evenly along z from the first to the last point, taking the first point's y and x.
        float distance = (points[points.Length - 1].z - points[0].z) / (float) (points.Length - 1);
        // With 4 points at z 0 and z 30, distance is 10, giving z 0, 10, 20 and 30; each point is
        // built from the one before it, so rounding can add up along long arrays.
        for(int i = 1; i < points.Length; i++) points[i] = points[i-1] + new Vector3(0, 0, distance);
    }
}
