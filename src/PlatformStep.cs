/*
 * Slides a child platform between an extended position, stepSize along the chosen local axis, and
 * its local origin. Start places it extended. SetPlatform(true) eases it to the origin with
 * moveCurve and SetPlatform(false) back out with moveBackCurve, each over moveTime while a looping
 * FMOD sound plays. ResetPlatform cancels any move and snaps it back out silently;
 * PlatformStepsMaster drives these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformStep : MonoBehaviour
{
    [SerializeField]
    private Transform platformObj;
    [SerializeField]
    private float stepSize = 3f;
    [SerializeField]
    private Axis direction = Axis.z;
    [SerializeField]
    private float moveTime = 1f;
    [SerializeField]
    private AnimationCurve moveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    [SerializeField]
    private AnimationCurve moveBackCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    [Header("•Sounds")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string platformMoveSfx = string.Empty;
    FMOD.Studio.EventInstance e_platformMove;
    FMOD.Studio.ParameterInstance p_platformMove_loop;
    FMOD.Studio.PLAYBACK_STATE s_platformMove;

    /// <summary>
    /// The default forward covers Axis.z; Start overrides it for x and y.
    /// </summary>
    Vector3 offset = Vector3.forward;

    Coroutine co;

    void Start()
    {
        switch (direction)
        {
            case Axis.x:
                offset = Vector3.right;
                break;
            case Axis.y:
                offset = Vector3.up;
                break;
        }

        // For example, stepSize 3 on Axis.x starts the platform at local (3, 0, 0).
        platformObj.localPosition = offset * stepSize;

        // Sound attach
        e_platformMove = FMODUnity.RuntimeManager.CreateInstance(platformMoveSfx);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(e_platformMove, transform, GetComponent<Rigidbody>());
        e_platformMove.getParameter("platformMove_loop", out p_platformMove_loop);
    }

    void OnDestroy()
    {
        e_platformMove.release();
    }

    public void SetPlatform(bool value)
    {
        // A new command cancels any move in progress and eases from the current position.
        if (co != null) { StopCoroutine(co); }
        co = StartCoroutine(Move(value));
    }

    IEnumerator Move(bool value)
    {
        float t = 0;
        Vector3 fromPos = platformObj.localPosition;
        // true retracts to the local origin; false extends back to offset times stepSize.
        Vector3 toPos = value ? Vector3.zero : offset * stepSize;
        AnimationCurve curve = value ? moveCurve : moveBackCurve;

        p_platformMove_loop.setValue(1);
        e_platformMove.getPlaybackState(out s_platformMove);
        // The sound is started only if stopped; otherwise the loop parameter alone keeps it going.
        if (s_platformMove == FMOD.Studio.PLAYBACK_STATE.STOPPED)
        {
            e_platformMove.start();
        }

        while (t < 1)
        {
            platformObj.localPosition = Vector3.Lerp(fromPos, toPos, curve.Evaluate(t));

            // t reaches 1 after moveTime seconds; the snap below covers the last fraction the loop
            // skips.
            t += Time.deltaTime / moveTime;
            yield return null;
        }
        platformObj.localPosition = toPos;
        p_platformMove_loop.setValue(0);
    }

    public void ResetPlatform()
    {
        if (co != null) { StopCoroutine(co); }

        platformObj.localPosition = offset * stepSize;
        // The cancelled coroutine never reaches its own reset of the loop parameter, so it is
        // cleared here.
        p_platformMove_loop.setValue(0);
    }
}
