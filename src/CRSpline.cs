/*
 * Draws a Catmull-Rom curve through the orderedPoints transforms. BuildCache pads the waypoints,
 * samples Interp at evenly spaced t into two parallel arrays, and InterpCached answers later
 * queries by blending linearly between those samples. Update rebuilds the cache every frame the
 * game is not paused, so moved waypoints show at once, then draws the curve as debug lines.
 * OnDrawGizmos does the same in the editor and adds a sphere on each waypoint.
 */
using UnityEngine;

[System.Serializable]
public class CRSpline : MonoBehaviour
{

    public Transform[] orderedPoints;
    public bool renderInGameView = true;
    public bool renderGizmos = true;
    private Transform m_transform;

    /// <summary>
    /// Number of line pieces used to draw the curve, separate from the cached samples.
    /// </summary>
    private int numSections = 60;
    public bool renderFirstLast = false;
    private Transform[] pts;
    private float[] cacheIx;
    private Vector3[] cacheVal;

    public bool goodSpline = false;
    private Color drawColor;
    private bool calculateOnce;
    private float splineLength;

    void Awake()
    {
        m_transform = transform;
        BuildCache(40);
        calculateOnce = false;
        splineLength = 0.0f;
    }

    public void Update()
    {
        if (defines.gamePause || defines.takeTheRace || defines.showSelectCheckPoint)
            return;
        BuildCache(40);
        if (!renderInGameView)
            return;
        Vector3 prev = InterpCached(0);
        for (int i = 0; i <= numSections; i++)
        {
            float t = (float)i / numSections;
            Vector3 next = InterpCached(t);
            Debug.DrawLine(prev, next, Color.white);
            prev = next;
        }
    }

    public void OnDrawGizmos()
    {
        if (!renderGizmos)
            return;
        foreach (Transform t in orderedPoints)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(t.position, 0.1f);
        }
        BuildCache(40);
        Vector3 prev = InterpCached(0);
        for (int i = 0; i <= numSections; i++)
        {
            float t = (float)i / numSections;
            Vector3 next = InterpCached(t);
            Gizmos.DrawLine(prev, next);
            prev = next;
        }
    }

    void BuildCache(int numSegments)
    {
        // The extra slot at each end holds a copy of the first or last waypoint. Every segment
        // then has the four control points Interp reads, and the curve starts and ends exactly on
        // the end waypoints.
        pts = new Transform[orderedPoints.Length + 2];
        for (int i = 0; i < orderedPoints.Length; i++)
            pts[i + 1] = orderedPoints[i];

        pts[0] = pts[1];
        pts[pts.Length - 1] = pts[pts.Length - 2];

        cacheVal = new Vector3[numSegments + 1];
        cacheIx = new float[numSegments + 1];
        for (int i = 0; i <= numSegments; i++)
        {
            // Samples run from 0 to 1, so the last one is the last waypoint.
            float t = (float)i / numSegments;
            Vector3 val = Interp(t);
            cacheIx[i] = t;
            cacheVal[i] = val;
            if (calculateOnce && transform.name.Contains("Crush") && i > 1)
                splineLength += Vector3.Distance(cacheVal[i - 1], cacheVal[i]);
        }

        if (calculateOnce)
            calculateOnce = false;
    }

    /// <summary>
    /// Searches in order for the cached pair that brackets t. With 40 segments, t = 0.5125 lies
    /// between sample 20 (0.5) and sample 21 (0.525), so it blends halfway between them. A t of 1
    /// or more, or below 0, falls through to the last sample.
    /// </summary>
    public Vector3 InterpCached(float t)
    {
        for (int i = 0; i < cacheIx.Length - 1; i++)
        {
            if (t >= cacheIx[i] && t < cacheIx[i + 1])
            {
                float interval = cacheIx[i + 1] - cacheIx[i];
                float portion = t - cacheIx[i];
                return Vector3.Lerp(cacheVal[i], cacheVal[i + 1], portion / interval);
            }
        }

        return cacheVal[cacheVal.Length - 1];
    }

    public Vector3 Interp(float t)
    {
        // There are orderedPoints.Length - 1 segments, and fewer than two waypoints gives a
        // negative point index. With 5 waypoints and t = 0.6 there are 4 segments: t * 4 = 2.4, so
        // currPt is 2, u is 0.4, and pts[2] to pts[5] are used. At t = 1 the clamp keeps currPt at
        // 3 with u = 1, which returns the last waypoint.
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt].position;
        Vector3 b = pts[currPt + 1].position;
        Vector3 c = pts[currPt + 2].position;
        Vector3 d = pts[currPt + 3].position;

        return .5f * (
            (-a + 3f * b - 3f * c + d) * (u * u * u)
            + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (-a + c) * u
            + 2f * b
        );
    }
}
