/*
 * Builds the road as an ordered list of points for the map that MapManager reports as selected.
 * Each map's layout is a fixed chain of segment calls that take the current end point, append
 * points to tracks and return the new end. Straight lines move 0.004 per point along x or z, and
 * each turn is a 180-point quadratic Bézier spanning 0.45 on both axes. SetRoad clears and
 * rebuilds the list, with additionalZ shifting the whole layout along z, and FirstTracking runs a
 * particle backward over the points from last to first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Road : MonoBehaviour
{
    /// <summary>
    /// Mirrors tracks.Count as of the end of the latest SetRoad call.
    /// </summary>
    public int trackCount;
    public GameObject trackParticlePref;
    public GameObject test;
    public GameObject trackHolePref;

    private MapManager mapManager;
    /// <summary>
    /// Distance between neighbouring points on straight segments and on the initial rise; 250 steps
    /// make 1.0 unit.
    /// </summary>
    private const float step = 0.004f;
    /// <summary>
    /// How far each turn moves along both x and z.
    /// </summary>
    private const float curveSize = 0.45f;
    private const int Left = 0;
    private const int Right = 1;
    private const int Down = 2;
    private const int Up = 3;
    private const int Forward = 4;
    private const int Backward = 5;

    /// <summary>
    /// Ordered from the road's start to its end; the SetRoad layouts begin with the rise from y
    /// -0.5 and continue at y 0.
    /// </summary>
    public List<Vector3> tracks = new List<Vector3>();

    private void Awake()
    {
        mapManager = GameObject.Find("MapManager").GetComponent<MapManager>();
    }

    private void Start()
    {
        // Runs after Awake has looked up MapManager, so the selected map can be read here.
        SetRoad(0);
    }

    public void SetRoad(float additionalZ)
    {
        // Cleared first so a rebuild for a new level replaces the old points instead of extending
        // them.
        tracks.Clear();

        // Map numbers 0 to 3 choose Road1 to Road4; any other number leaves tracks empty and
        // trackCount at 0.
        switch (mapManager.GetSelectedMapIndex())
        {
            case 0:
                Road1(additionalZ);
                break;
            case 1:
                Road2(additionalZ);
                break;
            case 2:
                Road3(additionalZ);
                break;
            case 3:
                Road4(additionalZ);
                break;
        }

        trackCount = tracks.Count;
    }

    private void Road1(float additionalZ)
    {
        // Starts 0.5 below the surface at x 10 and zigzags. The first row of 510 steps runs 2.04
        // to x 7.96, and later rows of 1020 steps span 4.08 between x 7.96 and 12.04. Each turn,
        // 25-step rise and turn adds 0.45 + 0.1 + 0.45 = 1.0 in z, so the seven such links carry z
        // from 8.5 to 15.5, plus additionalZ.
        var currentPosition = new Vector3(10.0f, -0.5f, 8.5f + additionalZ);
        currentPosition = FirstUp(currentPosition);
        currentPosition = LineRightToLeft(currentPosition, 510);
        currentPosition = CurveLeftToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 25);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 1020);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 25);
        currentPosition = CurveUpToLeft(currentPosition);
        currentPosition = LineRightToLeft(currentPosition, 1020);
        currentPosition = CurveLeftToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 25);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 1020);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 25);
        currentPosition = CurveUpToLeft(currentPosition);
        currentPosition = LineRightToLeft(currentPosition, 1020);
        currentPosition = CurveLeftToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 25);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 1020);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 25);
        currentPosition = CurveUpToLeft(currentPosition);
        currentPosition = LineRightToLeft(currentPosition, 1020);
        currentPosition = CurveLeftToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 25);
        currentPosition = CurveUpToRight(currentPosition);
    }

    private void Road2(float additionalZ)
    {
        // Runs lanes along z, joined at the bottom by two curves that shift x by 0.9, and at the
        // top by a curve, a 40-step line and a curve that shift x by 1.06. The first descent of
        // 1417 steps covers 5.668, from z 14.05 to 8.382.
        var currentPosition = new Vector3(7.6f, -0.5f, 14.05f + additionalZ);

        currentPosition = FirstUp(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 1417);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 1300);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 40);
        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 500);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 500);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 40);
        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 1300);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 1300);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 200);
    }

    private void Road3(float additionalZ)
    {
        // Horizontal lines grow 226, 452, 678, 904 steps and vertical ones 800, 1026, 1252, 1478,
        // each 226 steps (0.904) longer than the one before on its axis, so the path winds outward
        // like a rectangular spiral.
        var currentPosition = new Vector3(10.45f, -0.5f, 11.60f + additionalZ);

        currentPosition = FirstUp(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 155);
        currentPosition = CurveDownToLeft(currentPosition);
        currentPosition = CurveLeftToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 263);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 226);
        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 800);

        currentPosition = CurveDownToLeft(currentPosition);
        currentPosition = LineRightToLeft(currentPosition, 452);
        currentPosition = CurveLeftToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 1026);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 678);
        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 1252);
        currentPosition = CurveDownToLeft(currentPosition);
        currentPosition = LineRightToLeft(currentPosition, 904);
        currentPosition = CurveLeftToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 1478);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 1300);
    }


    private void Road4(float additionalZ)
    {
        // Same lane pattern as Road2, but both ends of every lane turn with two curves and no
        // straight, so neighbouring lanes sit 0.9 apart in x.
        var currentPosition = new Vector3(7.8f, -0.5f, 14.55f + additionalZ);
        currentPosition = FirstUp(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 812);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 700);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 1100);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 1100);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 1600);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 1600);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 200);
    }

    private void Road6(float additionalZ)
    {
        // Two curves first move the start 0.9 along x and 0.9 along z. Later top links include a
        // 250-step line, 1.0 long, so they shift x by 1.9, while bottom links shift it by 0.9.
        var currentPosition = new Vector3(6.8f, -0.5f, 7.5f + additionalZ);

        currentPosition = FirstUp(currentPosition);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 1400);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 250);

        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 500);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
        currentPosition = LineDownToUp(currentPosition, 500);
        currentPosition = CurveUpToRight(currentPosition);
        currentPosition = LineLeftToRight(currentPosition, 250);

        currentPosition = CurveRightToDown(currentPosition);
        currentPosition = LineUpToDown(currentPosition, 1400);
        currentPosition = CurveDownToRight(currentPosition);
        currentPosition = CurveRightToUp(currentPosition);
    }

    

    /// <summary>
    /// Rises in 0.004 steps until y is no longer below 0, about 125 points from -0.5. Float
    /// rounding can leave the last appended y slightly above 0, so the returned point is snapped to
    /// exactly 0; that snapped point is not itself appended.
    /// </summary>
    private Vector3 FirstUp(Vector3 currentPosition)
    {
        while (currentPosition.y < 0)
        {
            currentPosition = new Vector3(currentPosition.x, currentPosition.y + step, currentPosition.z);
            tracks.Add(currentPosition);
        }

        currentPosition = new Vector3(currentPosition.x, 0f, currentPosition.z);

        return currentPosition;
    }

    

    /// <summary>
    /// Every Curve method passes the current end, a corner 0.45 along the incoming direction and an
    /// end 0.45 further along the outgoing one. It returns the curve's last sample, which equals
    /// that end exactly; from (x, z) this one ends at (x + 0.45, z + 0.45). When a line or curve
    /// precedes it, the begin point is already in tracks, so DrawCurve's first sample makes it
    /// appear twice.
    /// </summary>
    private Vector3 CurveRightToUp(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x + curveSize, currentPosition.y, currentPosition.z),
            new Vector3(currentPosition.x + curveSize, currentPosition.y, currentPosition.z + curveSize));

        return tracks[tracks.Count - 1];
    }

    private Vector3 CurveRightToDown(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x + curveSize, currentPosition.y, currentPosition.z),
            new Vector3(currentPosition.x + curveSize, currentPosition.y, currentPosition.z - curveSize));

        return tracks[tracks.Count - 1];
    }

    private Vector3 CurveLeftToUp(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x - curveSize, currentPosition.y, currentPosition.z),
            new Vector3(currentPosition.x - curveSize, currentPosition.y, currentPosition.z + curveSize));

        return tracks[tracks.Count - 1];
    }

    private Vector3 CurveLeftToDown(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x - curveSize, currentPosition.y, currentPosition.z),
            new Vector3(currentPosition.x - curveSize, currentPosition.y, currentPosition.z - curveSize));
        return tracks[tracks.Count - 1];
    }

    /// <summary>
    /// The first named direction is the incoming one: here the corner lies 0.45 toward -z and the
    /// end a further 0.45 toward -x.
    /// </summary>
    private Vector3 CurveDownToLeft(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x, currentPosition.y, currentPosition.z - curveSize),
            new Vector3(currentPosition.x - curveSize, currentPosition.y, currentPosition.z - curveSize));

        return tracks[tracks.Count - 1];
    }

    private Vector3 CurveDownToRight(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x, currentPosition.y, currentPosition.z - curveSize),
            new Vector3(currentPosition.x + curveSize, currentPosition.y, currentPosition.z - curveSize));

        return tracks[tracks.Count - 1];
    }

    private Vector3 CurveUpToRight(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x, currentPosition.y, currentPosition.z + curveSize),
            new Vector3(currentPosition.x + curveSize, currentPosition.y, currentPosition.z + curveSize));

        return tracks[tracks.Count - 1];
    }

    private Vector3 CurveUpToLeft(Vector3 currentPosition)
    {
        DrawCurve(currentPosition,
            new Vector3(currentPosition.x, currentPosition.y, currentPosition.z + curveSize),
            new Vector3(currentPosition.x - curveSize, currentPosition.y, currentPosition.z + curveSize));

        return tracks[tracks.Count - 1];
    }

    /// <summary>
    /// Up means +z, Down -z, Right +x and Left -x, so this line lowers z. Each Line method appends
    /// exactly number points, one step apart, and returns the last; number 0 appends nothing and
    /// returns the start.
    /// </summary>
    private Vector3 LineUpToDown(Vector3 currentPosition, int number)
    {
        for (int i = 0; i < number; i++)
        {
            currentPosition = new Vector3(currentPosition.x, currentPosition.y, currentPosition.z - step);
            tracks.Add(currentPosition);
        }

        return currentPosition;
    }

    private Vector3 LineDownToUp(Vector3 currentPosition, int number)
    {
        for (int i = 0; i < number; i++)
        {
            currentPosition = new Vector3(currentPosition.x, currentPosition.y, currentPosition.z + step);
            tracks.Add(currentPosition);
        }

        return currentPosition;
    }

    private Vector3 LineLeftToRight(Vector3 currentPosition, int number)
    {
        for (int i = 0; i < number; i++)
        {
            currentPosition = new Vector3(currentPosition.x + step, currentPosition.y, currentPosition.z);
            tracks.Add(currentPosition);
        }

        return currentPosition;
    }

    private Vector3 LineRightToLeft(Vector3 currentPosition, int number)
    {
        for (int i = 0; i < number; i++)
        {
            currentPosition = new Vector3(currentPosition.x - step, currentPosition.y, currentPosition.z);
            tracks.Add(currentPosition);
        }

        return currentPosition;
    }

    /// <summary>
    /// Builds a zigzag by rules rather than fixed counts. After rising to y 0, it runs left until x
    /// drops below 9, or right until x passes 11, then turns up. It rises until z is 0.55 past the
    /// row's z, then turns toward the opposite side, stopping once z reaches 15.30.
    /// </summary>
    private void Road5()
    {
        var currentPosition = new Vector3(10, -0.5f, 8.5f);
        // Starting value 3 selects the rise handled by the last case.
        var direction = 3; // 0 = left, 1 = right, 2 = up
        var preUpZ = 8.5f; // First Up;

        while (currentPosition.z < 15.30f)
        {
            switch (direction)
            {
                case 0:
                    currentPosition = new Vector3(currentPosition.x - step, currentPosition.y, currentPosition.z);
                    // The point that crosses the limit is not appended here; it becomes the
                    // curve's begin point, which DrawCurve adds as its first sample.
                    if (currentPosition.x < 9)
                    {
                        DrawCurve(currentPosition,
                            new Vector3(currentPosition.x - curveSize, currentPosition.y, currentPosition.z),
                            new Vector3(currentPosition.x - curveSize, currentPosition.y,
                                currentPosition.z + curveSize));
                        currentPosition = tracks[tracks.Count - 1];
                        direction = 2;
                    }
                    else
                    {
                        tracks.Add(currentPosition);
                    }

                    break;
                case 1:
                    currentPosition = new Vector3(currentPosition.x + step, currentPosition.y, currentPosition.z);
                    if (currentPosition.x > 11)
                    {
                        DrawCurve(currentPosition,
                            new Vector3(currentPosition.x + curveSize, currentPosition.y, currentPosition.z),
                            new Vector3(currentPosition.x + curveSize, currentPosition.y,
                                currentPosition.z + curveSize));
                        currentPosition = tracks[tracks.Count - 1];
                        direction = 2;
                    }
                    else
                    {
                        tracks.Add(currentPosition);
                    }

                    break;
                case 2:
                    currentPosition = new Vector3(currentPosition.x, currentPosition.y, currentPosition.z + step);
                    // preUpZ holds the current row's z, so a turn starts 0.55 above it; with 0.45
                    // of curve on each side, the next row lands 1.0 higher, e.g. row 8.5, turn at
                    // 9.05, next row 9.5.
                    if (preUpZ + 1.0f - curveSize <= currentPosition.z)
                    {
                        preUpZ++;
                        // An x above 10 means the rise is on the right side, so the path turns
                        // left, otherwise right.
                        if (currentPosition.x > 10)
                        {
                            direction = 0;
                            DrawCurve(currentPosition,
                                new Vector3(currentPosition.x, currentPosition.y, currentPosition.z + curveSize),
                                new Vector3(currentPosition.x - curveSize, currentPosition.y,
                                    currentPosition.z + curveSize));
                            currentPosition = tracks[tracks.Count - 1];
                        }
                        else
                        {
                            direction = 1;
                            DrawCurve(currentPosition,
                                new Vector3(currentPosition.x, currentPosition.y, currentPosition.z + curveSize),
                                new Vector3(currentPosition.x + curveSize, currentPosition.y,
                                    currentPosition.z + curveSize));
                            currentPosition = tracks[tracks.Count - 1];
                        }
                    }
                    else
                    {
                        tracks.Add(currentPosition);
                    }

                    break;
                case 3:
                    currentPosition = new Vector3(currentPosition.x, currentPosition.y + step, currentPosition.z);
                    // Unlike FirstUp, this appends the point clamped to y 0 before the path turns
                    // left.
                    if (currentPosition.y >= 0)
                    {
                        currentPosition = new Vector3(currentPosition.x, 0, currentPosition.z);
                        direction = 0;
                    }

                    tracks.Add(currentPosition);
                    break;
            }
        }
    }

    private void Test()
    {
        // Places a small marker, scaled to 0.05, at every 40th point at height 0.1, parented to
        // the road.
        for (int i = 0; i < tracks.Count; i += 40)
        {
            GameObject particle = Instantiate(test, new Vector3(tracks[i].x, 0.1f, tracks[i].z),
                test.transform.rotation);
            particle.transform.SetParent(transform);
            particle.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        }
    }

    /// <summary>
    /// Needs tracks to be non-empty, since it starts at index Count - 1. The particle jumps 80
    /// points back per wait at height -0.2, at most once per frame because a coroutine resumes at
    /// most once a frame. After it reaches the first point, a hole appears there, and both are
    /// destroyed 0.5 seconds later.
    /// </summary>
    public IEnumerator FirstTracking()
    {
        int i = tracks.Count - 1;
        GameObject trackTipParticle = Instantiate(trackParticlePref,
            new Vector3(tracks[i].x, -0.2f, tracks[i].z), trackParticlePref.transform.rotation);
        trackTipParticle.transform.SetParent(transform);

        while (true)
        {
            yield return new WaitForSeconds(0.01f);
            // Jumps only while i exceeds 80 and otherwise clamps to 0, e.g. 1000 points give 999,
            // 919, ..., 119, 39, then 0; the loop breaks only after index 0 has been shown.
            if (0 < i - 80)
            {
                i -= 80;
            }
            else
            {
                i = 0;
            }

            trackTipParticle.transform.position = new Vector3(tracks[i].x, -0.2f, tracks[i].z);
            if (i == 0)
            {
                break;
            }
        }

        GameObject tmpRoadHole = Instantiate(trackHolePref, new Vector3(tracks[0].x, -0.2f, tracks[0].z), trackHolePref.transform.rotation);
        tmpRoadHole.transform.SetParent(transform);
        yield return new WaitForSeconds(0.5f);
        Destroy(trackTipParticle);
        Destroy(tmpRoadHole);
    }

    /// <summary>
    /// Appends a quadratic Bézier from beginPoint to endPoint pulled toward anglePoint, B(t) = (1 -
    /// t)² begin + 2(1 - t)t angle + t² end. With the corner placed where the two straight
    /// directions meet, the curve is tangent to both.
    /// </summary>
    private void DrawCurve(Vector3 beginPoint, Vector3 anglePoint, Vector3 endPoint)
    {
        int iterations = 180; //반복횟수
        for (int i = 0; i < iterations; i++)
        {
            // t goes from 0 at i = 0 to exactly 1 at i = 179, so the samples include both ends.
            // For a turn in (x, z) from (0, 0) with corner (0.45, 0) and end (0.45, 0.45), t = 0.5
            // gives 0.25 begin + 0.5 corner + 0.25 end = (0.3375, 0.1125).
            float t = i / (iterations - 1f);
            // Such a turn is about 0.73 long, so its 179 gaps average about 0.004, near the
            // straight step, though samples sit slightly closer together near the middle of the
            // turn.
            Vector3 pixel = ((1f - t) * (1f - t)) * beginPoint + 2f * (1f - t) * t * anglePoint +
                            t * t * endPoint; //pixel에 저장
            tracks.Add(pixel);
        }
    }
}
