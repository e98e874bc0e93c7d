/*
 * Moves a platform along an open path built from PathCorner children, either forward to the last
 * point or back to the first, with eased speed. Start bakes the corners into a list of points. The
 * first and last corners are hit exactly, while each inner corner is replaced by curve samples
 * between points at its radius on the incoming and outgoing legs. MovePlatform steers toward the
 * next or previous point and stops at either end, and GoForward and GoBack set it moving again.
 * The state is saved and restored through CheckpointManager events.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformPathBackForth : MonoBehaviour
{
    [Header("Platform configuration")]
    public Transform platform;

    [Header("Path Configuration")]
    public Transform pathGroup;
    
    /// <summary>
    /// Index of the next point when moving forward; when moving back, the target is index - 1.
    /// </summary>
    public int index; // We don't set it in the inspector
    public bool isPlaying = true;
    public bool forward = true;
    /// <summary>
    /// Current speed, eased toward forwardSpeed or backwardSpeed each frame; it can be negative
    /// right after a reversal.
    /// </summary>
    public float mSpeed;

    [SerializeField] float forwardSpeed = 1.5f;
    [SerializeField] float backwardSpeed = 1.5f;
    [SerializeField] float minDist = .05f;
    [SerializeField] bool playOnStart = true;
    [SerializeField] float damp = .04f;
    [SerializeField] bool stopOnFreezePlayer = true;

    [SerializeField] int curveSegments = 8;

    List<PathCorner> path = new List<PathCorner>();
    List<Vector3> positions = new List<Vector3>();

    /// <summary>
    /// Snapshot fields written by SavePlatformStatus and put back by RestorePlatformStatus.
    /// </summary>
    Vector3 c_platPosition;
    bool c_isPlaying;
    bool c_forward;
    float c_mSpeed;
    int c_index;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform t in pathGroup) {
            path.Add(t.GetComponent<PathCorner>());
        }

        for (int i = 0; i < path.Count; i++)
        {

            PathCorner p1;
            // The last corner adds nothing in its own pass; it is added as the end point when i is
            // Count - 2.
            if (i == path.Count - 1)
            {
                continue;
            }
            else
            {
                p1 = i == path.Count - 1 ? path[0] : path[i + 1];
            }

            PathCorner p2;
            if (i == path.Count - 1)
            {
                p2 = path[1];
            }
            else if (i == path.Count - 2)
            {
                p2 = path[0];
            }
            else
            {
                p2 = path[i + 2];
            }
            

            // Add first path start position
            Vector3 currPoint;
            // The first point is the exact first corner. Later legs start at the corner's radius
            // toward the next corner, which is exactly where the previous curve would end.
            currPoint = i == 0 ? 
                path[i].Position :
                path[i].Position + (p1.Position - path[i].Position).normalized * path[i].radius;
            positions.Add(currPoint);

            // On the last leg, this adds the leg start and the exact final corner, then stops
            // without a curve. Example: three corners with 8 segments give 1 + 8 + 1 + 1 = 11
            // points. With fewer than two corners no points are added.
            if (i == path.Count - 2) {
                positions.Add(p1.Position);
                break;
            }

            Vector3 p1p, p2p; // Points

            // The curve's two ends are the points at p1's radius back along the incoming leg and
            // forward along the outgoing leg.
            p1p = p1.Position + (path[i].Position - p1.Position).normalized * p1.radius;
            p2p = p1.Position + (p2.Position - p1.Position).normalized * p1.radius;

            // Samples t = c / curveSegments for c from 0 to curveSegments - 1. t = 1 is left out
            // because the next leg's start point equals p2p.
            for (int c = 0; c < curveSegments; c++)
            {
                currPoint = Bezier.GetPoint(p1p, p1.Position, p2p,1f / curveSegments * c);
                positions.Add(currPoint);
            }

        }

        isPlaying = playOnStart;

        // Saves on CheckForActives and restores on OnReload_Durable; OnDestroy removes both
        // handlers.
        CheckpointManager.main.CheckForActives += SavePlatformStatus;
        CheckpointManager.main.OnReload_Durable += RestorePlatformStatus;
    }

    private void OnDestroy() {
        CheckpointManager.main.CheckForActives -= SavePlatformStatus;
        CheckpointManager.main.OnReload_Durable -= RestorePlatformStatus;
    }

    // Update is called once per frame
    void Update()
    {
        // With stopOnFreezePlayer set, the platform only moves in the play and secPlayer states.
        if (stopOnFreezePlayer && 
            (GameMaster.main.state != _GameState.play && GameMaster.main.state != _GameState.secPlayer))
            return;

        MovePlatform();
    }

    void MovePlatform() {

        // These defaults cover the ends: an index equal to the count falls back to the last point,
        // and index 0 falls back to the first.
        Vector3 nextPoint = positions[positions.Count - 1];
        Vector3 prevPoint = positions[0];

        if (index < positions.Count)
            nextPoint = positions[index];

        if (index > 0)
            prevPoint = positions[index - 1];


        Vector3 dir = forward ? nextPoint - platform.position : prevPoint - platform.position;

        if (isPlaying)
        {

            // Easing is per frame, with each frame closing a damp share of the gap. Example: from
            // 0 toward 1.5 with damp 0.04, the first frame gives 0.06.
            mSpeed = Mathf.Lerp(mSpeed, forward ? forwardSpeed : backwardSpeed, damp);
            platform.position += dir.normalized * Time.deltaTime * mSpeed;
        }

        // Plat reach point
        if (dir.sqrMagnitude < minDist*minDist)
        {
            // Coming within minDist of the target steps the index; this test runs whether or not
            // isPlaying is set.
            index = forward ? index + 1 : index - 1;

            // At the forward end the platform stops with index equal to the count, so a later
            // GoBack first targets the last point, which counts as reached at once.
            if (forward && index >= positions.Count) {
                // GameOver
                isPlaying = false;
                index = positions.Count;
                mSpeed = 0;
            }else if(!forward && index <= 0)
            {
                // GameOver
                isPlaying = false;
                index = 0;
                mSpeed = 0;
            }
        }

    }


    public void GoForward() {
        isPlaying = true;
        forward = true;
        // Negating mSpeed keeps the platform's motion. The new dir points the other way, so the
        // platform first carries on as before, slows, and then reverses as the easing pulls mSpeed
        // positive.
        mSpeed = -mSpeed;
    }

    public void GoBack() {
        isPlaying = true;
        forward = false;
        mSpeed = -mSpeed;
    }

    public void SavePlatformStatus() {
        c_forward = forward;
        c_index = index;
        c_isPlaying = isPlaying;
        c_mSpeed = mSpeed;
        c_platPosition = platform.position;
    }

    void RestorePlatformStatus() {
        forward = c_forward;
        index = c_index;
        isPlaying = c_isPlaying;
        mSpeed = c_mSpeed;
        platform.position = c_platPosition;
    }

    private void OnDrawGizmos() {
        List<PathCorner> path = new List<PathCorner>();
        foreach (Transform t in pathGroup)
        {
            path.Add(t.GetComponent<PathCorner>());
        }

        // Needs at least two corners. The path is rebuilt from the scene on every draw, as white
        // straight legs and cyan corner curves that match the points Start bakes.
        Vector3 last = path[0].Position + (path[1].Position - path[0].Position).normalized * path[0].radius;
        for (int i = 0; i < path.Count; i++)
        {
            if (i == path.Count - 1)
                continue;

            PathCorner p1;
            if (i == path.Count - 1)
            {
                p1 = path[0];
            }
            else
            {
                p1 = path[i + 1];
            }


            Vector3 dist = p1.Position - path[i].Position;


            Vector3 p0, p3; // Points

            // Straight legs start at the exact first corner and end at the exact final one; every
            // other end sits a radius away from its corner.
            p0 = i == 0 ? path[i].Position : path[i].Position + dist.normalized * path[i].radius;
            p3 = i == path.Count - 2 ? path[i + 1].Position : p1.Position - dist.normalized * p1.radius;

            Gizmos.color = Color.white;
            Gizmos.DrawLine(p0,p3);

            if (i == path.Count - 2)
                break;

            last = p3;

            

            PathCorner p2;
            if (i == path.Count - 1)
            {
                p2 = path[1];
            }
            else if (i == path.Count - 2)
            {
                p2 = path[0];
            }
            else
            {
                p2 = path[i + 2].GetComponent<PathCorner>();
            }

            Vector3 p1_dist = p2.Position - p1.Position;
            p0 = p3;
            p3 = p1.Position + p1_dist.normalized * p1.radius;

            Gizmos.color = Color.cyan;
            for (int c = 1; c <= curveSegments; c++)
            {
                // Sampling starts at c = 1, and each piece links on from last, which already holds
                // the leg's end.
                Vector3 b = Bezier.GetPoint(p0, p1.Position, p3, c * (1f / curveSegments));
                Gizmos.DrawLine(last, b);
                last = b;
            }


        }

        // The baked points exist only after Start has run, so the cubes appear only in play mode.
        if (positions.Count > 1) { 
            foreach(Vector3 v in positions)
                Gizmos.DrawCube(v, Vector3.one * 0.05f);
        }
    }
}
