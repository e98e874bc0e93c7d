/*
 * Moves a platform around a closed loop of child transform positions. It steers with a smoothed
 * heading, so it rounds the corners instead of turning sharply. Update switches to the next point
 * once within minDistance and wraps back to the first; closeLastFirst only changes the gizmo.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformPathLinear : MonoBehaviour
{
    [SerializeField] Transform platform;
    public Transform pathGroup;
    int actualPoint = 0;
    
    public Color pathColor = Color.white;
    public bool closeLastFirst = true;
    public float moveSpeed = 1;
    public float minDistance = 1;
    [Range(0,1)]
    public float curveFactor = .2f;

    List<Vector3> path = new List<Vector3>();
    Vector3 virtualDir = Vector3.forward;

    private void Start() {
        foreach (Transform t in pathGroup)
        {
            path.Add(t.position);
        }

        // Needs at least two children; the starting heading points from the first child to the
        // second.
        virtualDir = (path[1] - path[0]).normalized;

    }

    private void Update() {

        Vector3 dir = path[actualPoint] - platform.position;

        // The target switches once within minDistance, but this frame still steers toward the old
        // target.
        if (dir.sqrMagnitude < minDistance * minDistance) {
            actualPoint++;
            if (actualPoint >= pathGroup.childCount)
                actualPoint = 0;
        }

        dir.Normalize();

        // Example: with curveFactor 0.2, the heading closes 20% of the gap to the target direction
        // each frame, and renormalising keeps the speed at moveSpeed.
        virtualDir = Vector3.Lerp(virtualDir, dir, curveFactor);
        virtualDir.Normalize();

        platform.Translate(virtualDir * moveSpeed * Time.deltaTime);

        // Debug
        Debug.DrawRay(platform.position, dir, Color.magenta);
        Debug.DrawRay(platform.position, virtualDir, Color.green);
    }

    private void OnDrawGizmos() {
        if (pathGroup == null)
            return;

        Gizmos.color = pathColor;

        for (int i = 0; i < pathGroup.childCount; i++)
        {
            Vector3 finalPoint;

            if(i >= pathGroup.childCount - 1)
            {
                if (closeLastFirst)
                    finalPoint = pathGroup.GetChild(0).position;
                else
                    break;
            }
            else
            {
                finalPoint = pathGroup.GetChild(i + 1).position;
            }


            Gizmos.DrawLine(pathGroup.GetChild(i).position, finalPoint);
        }
    }
}
