/*
 * Moves a platform at constant speed around a closed loop of active PathCorner children, with
 * every corner rounded. Start bakes the loop into points: for each corner, a point at its radius
 * toward the next corner, then curve samples around that next corner, wrapping at the end of the
 * list. Update moves toward the point at index and wraps to 0 after the last one. Play and Stop
 * turn motion on and off, and index, position and play state are saved and restored through
 * CheckpointManager events.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformPathRoundCorners : MonoBehaviour
{
    [Header("Platform configuration")]
    public Transform platform;

    [Header("Path Configuration")]
    public Transform pathGroup;

    int index = 0;

    [SerializeField] float moveSpeed = 1;
    [SerializeField] float minDist = .2f;
    [SerializeField] bool playOnStart = true;
    [SerializeField] int curveSegments = 8;

    List<PathCorner> path = new List<PathCorner>();
    List<Vector3> positions = new List<Vector3>();
    bool isPlaying = true;

    bool c_isPlaying;
    int c_index;
    Vector3 c_platPosition;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform t in pathGroup)
        {
            // Inactive children are skipped both here and in the gizmo, so disabling a corner
            // removes it from the loop.
            if (!t.gameObject.activeInHierarchy)
                continue;

            path.Add(t.GetComponent<PathCorner>());
        }

        for (int i = 0; i < path.Count; i++)
        {

            PathCorner p1;
            // Neighbours wrap around: the last corner's next is the first, and p2 for the last two
            // corners comes from the start of the list.
            p1 = i == path.Count - 1 ? path[0] : path[i + 1];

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
            currPoint = path[i].Position + (p1.Position - path[i].Position).normalized * path[i].radius;;
            // Each leg starts at its corner's radius toward the next corner. Example: four corners
            // with 8 segments give 4 × (1 + 8) = 36 points.
            positions.Add(currPoint);

            Vector3 p1p, p2p; // Points

            p1p = p1.Position + (path[i].Position - p1.Position).normalized * p1.radius;
            p2p = p1.Position + (p2.Position - p1.Position).normalized * p1.radius;

            // t runs from 0 to (curveSegments - 1) / curveSegments; the curve's end is the same
            // point as the next leg's start.
            for (int c = 0; c < curveSegments; c++)
            {
                currPoint = Bezier.GetPoint(p1p, p1.Position, p2p, 1f / curveSegments * c);
                positions.Add(currPoint);
            }

        }

        isPlaying = playOnStart;

        CheckpointManager.main.CheckForActives += SaveSnapshot;
        CheckpointManager.main.OnReload_Durable += LoadSnapshot;
    }

    private void OnDestroy() {
        CheckpointManager.main.CheckForActives -= SaveSnapshot;
        CheckpointManager.main.OnReload_Durable -= LoadSnapshot;
    }

    // Update is called once per frame
    void Update()
    {
        // Without a GameMaster, the pause, wait and isPlaying checks are all skipped, so the
        // platform always moves.
        if (GameMaster.main != null)
        {
            if (GameMaster.main.isPaused || GameMaster.main.wait || !isPlaying)
                return;
        }
        
        Vector3 dir = positions[index] - platform.position;

        platform.Translate(dir.normalized * Time.deltaTime * moveSpeed);

        // Plat reach point
        if (dir.sqrMagnitude < minDist * minDist)
        {
            // The index wraps, so the loop has no end.
            index++;

            if (index >= positions.Count)
            {
                index = 0;
            }
        }
    }

    public void Play() {
        isPlaying = true;
    }    
    public void Stop() {
        isPlaying = false;
    }


    /// <summary>
    /// Called on CheckForActives; LoadSnapshot puts the values back on OnReload_Durable.
    /// </summary>
    private void SaveSnapshot()
    {
        c_isPlaying = isPlaying;
        c_index = index;
        c_platPosition = platform.position;
    }
    void LoadSnapshot()
    {
        isPlaying = c_isPlaying;
        index = c_index;
        platform.position = c_platPosition;
    }

    private void OnDrawGizmos() {
        List<PathCorner> path = new List<PathCorner>();
        foreach (Transform t in pathGroup)
        {
            if (!t.gameObject.activeInHierarchy)
                continue;

            path.Add(t.GetComponent<PathCorner>());
        }

        // The gizmo needs at least two active corners and mirrors the baked layout: white straight
        // legs between radius points and cyan curves around each next corner.
        Vector3 last = path[0].Position + (path[1].Position - path[0].Position).normalized * path[0].radius;
        for (int i = 0; i < path.Count; i++)
        {

            PathCorner p1;
            p1 = i == path.Count - 1 ? path[0] : path[i + 1];


            Vector3 dist = p1.Position - path[i].Position;

            Vector3 p0, p3; // Points

            p0 = path[i].Position + dist.normalized * path[i].radius;
            p3 = p1.Position - dist.normalized * p1.radius;

            Gizmos.color = Color.white;
            Gizmos.DrawLine(p0, p3);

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
                Vector3 b = Bezier.GetPoint(p0, p1.Position, p3, c * (1f / curveSegments));
                Gizmos.DrawLine(last, b);
                last = b;
            }


        }

        // The baked points exist only after Start has run, so the cubes appear only in play mode.
        if (positions.Count > 1)
        {
            foreach (Vector3 v in positions)
                Gizmos.DrawCube(v, Vector3.one * 0.05f);
        }
    }
}
