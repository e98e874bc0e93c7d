/*
 * Turns a platform by rotateDegrees about one axis on a repeating timer. After startDelay, Update
 * starts RollMove and parks nextTurn at infinity. RollMove first tips the art child 15 degrees in
 * the turn's direction along antecipationCurve and restores it, then rotates the platform object
 * along turningCurve over moveTime. Finally it schedules the next turn stoppedTime later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformTurning : MonoBehaviour
{
    [SerializeField]
    private Transform platformObject;
    [SerializeField]
    private Transform platformArt;
    [SerializeField]
    private Axis rotateLocalAxis;
    [SerializeField]
    private float startDelay;
    float nextTurn;
    [SerializeField]
    private float antecipationTime = 0.5f;
    [SerializeField]
    private float stoppedTime = 2f;
    [SerializeField]
    private float moveTime = .5f;
    [SerializeField]
    private float rotateDegrees = 90f;
    [SerializeField]
    private AnimationCurve antecipationCurve = new AnimationCurve (new Keyframe(0, 0), new Keyframe(1, 1));
    [SerializeField]
    private AnimationCurve turningCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    Coroutine rollCo;

    void Start()
    {
        // The first turn waits startDelay seconds from the platform's start.
        nextTurn = Time.time + startDelay;
    }

    void Update()
    {
        if (nextTurn > Time.time) { return; }
        // Parking the timer at infinity keeps Update from launching another turn while one runs;
        // only the end of RollMove re-arms it.
        nextTurn = float.PositiveInfinity;

        if (rollCo != null) { StopCoroutine(rollCo); }
        rollCo = StartCoroutine(RollMove());
    }

    Quaternion GetNextRotation(float degrees)
    {
        // Defaults to the z axis, which also covers any value other than x and y.
        Quaternion q1 = Quaternion.Euler(0, 0, degrees);

        switch (rotateLocalAxis)
        {
            case Axis.x:
                q1 = Quaternion.Euler(degrees, 0, 0);
                break;
            case Axis.y:
                q1 = Quaternion.Euler(0, degrees, 0);
                break;
        }

        return q1;
    }

    IEnumerator RollMove()
    {
        float t = 0;
        Quaternion q0 = platformArt.localRotation;
        // Only the sign of rotateDegrees matters for the 15 degree tip; left-multiplying applies
        // it about the parent's axis on top of the current rotation.
        Quaternion q1 = GetNextRotation(rotateDegrees > 0 ? 15 : -15) * q0;

        while (t < 1)
        {
            platformArt.localRotation = Quaternion.Lerp(q0, q1, antecipationCurve.Evaluate(t));
            t += Time.deltaTime / antecipationTime;
            yield return null;
        }
        // The art is reset to its starting rotation whatever the curve ended at, so the tip leaves
        // no lasting offset.
        platformArt.localRotation = q0;
        t = 0;

        q0 = platformObject.localRotation;
        q1 = GetNextRotation(rotateDegrees) * q0;

        while (t < 1)
        {
            platformObject.localRotation = Quaternion.Lerp(q0, q1, turningCurve.Evaluate(t));
            t += Time.deltaTime / moveTime;
            yield return null;
        }
        // Snapping to the exact target keeps the turns from drifting; four 90 degree turns land
        // exactly back on the start.
        platformObject.localRotation = q1;

        nextTurn = Time.time + stoppedTime;
    }
}
