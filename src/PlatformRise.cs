/*
 * Moves a platform between three marker transforms (top, middle, bottom) over moveTime seconds
 * along an animation curve, with a looping FMOD sound, optional dust and an endless camera shake
 * while it travels. startAt doubles as the current target: every Move or Force call updates it,
 * Start uses it for initial placement, and the checkpoint hooks save it with the platform position
 * and restore both on reload. Only one move coroutine runs at a time; a new move cancels the old
 * one and starts from wherever the platform currently is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformRise : MonoBehaviour
{
    [SerializeField]
    private Transform platform;
    public Transform pointUp;
    public Transform pointMiddle;
    public Transform pointDown;

    [SerializeField]
    private float moveTime = 1.0f;
    [SerializeField]
    private AnimationCurve moveCurve;
    [SerializeField]
    private bool useDustEffect = true;
    [SerializeField]
    private ParticleSystem fxDust;
    [SerializeField]
    private Shake shake;
    [Header("Sounds Configuration")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string platformMoveSfx;
    FMOD.Studio.EventInstance e_platformMove;
    FMOD.Studio.ParameterInstance p_platformMove_loop;
    FMOD.Studio.PLAYBACK_STATE s_platformMove;

    enum _pos
    {
        top = 0,
        middle = 1,
        bottom = 2
    }
    /// <summary>
    /// Sets the initial placement and afterwards holds the last requested target, which is what
    /// SaveStatus records.
    /// </summary>
    [Header("Start Behaviour")]
    [SerializeField]
    _pos startAt = _pos.bottom;

    Coroutine co;

    void Start()
    {
        // bottom has no case, so a platform starting at the bottom keeps its scene position rather
        // than snapping to pointDown.
        switch (startAt)
        {
            case _pos.middle:
                platform.position = pointMiddle.position;
                break;
            case _pos.top:
                platform.position = pointUp.position;
                break;
        }

        // Without a checkpoint manager these hooks are skipped and the platform is neither saved
        // nor restored.
        if (CheckpointManager.main != null)
        {
            CheckpointManager.main.CheckForActives += SaveStatus;
            CheckpointManager.main.OnReload_Durable += LoadStatus;
        }

        // Sound attach
        e_platformMove = FMODUnity.RuntimeManager.CreateInstance(platformMoveSfx);
        // The loop parameter fetched here is set to 1 while a move runs and back to 0 when it ends
        // or a reload cancels it.
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(e_platformMove, transform, GetComponent<Rigidbody>());
        e_platformMove.getParameter("platformMove_loop", out p_platformMove_loop);
    }

    void OnDestroy()
    {
        if (CheckpointManager.main != null)
        {
            CheckpointManager.main.CheckForActives -= SaveStatus;
            CheckpointManager.main.OnReload_Durable -= LoadStatus;
        }
        e_platformMove.release();
    }

    public void MoveUp()
    {
        startAt = _pos.top;
        // Cancelling the previous coroutine lets a new command interrupt a move midway; the new
        // move lerps from the platform's current position.
        if (co != null) { StopCoroutine(co); }
        co = StartCoroutine(Move(pointUp.position));
    }

    public void MoveDown()
    {
        startAt = _pos.bottom;
        if (co != null) { StopCoroutine(co); }
        co = StartCoroutine(Move(pointDown.position));
    }

    public void MoveMiddle()
    {
        startAt = _pos.middle;
        if (co != null) { StopCoroutine(co); }
        co = StartCoroutine(Move(pointMiddle.position));
    }

    /// <summary>
    /// Snapshot taken on each checkpoint save and read back by LoadStatus.
    /// </summary>
    Vector3 savedPlatformPos;
    _pos savedStatus;
    void SaveStatus()
    {
        savedPlatformPos = platform.position;
        savedStatus = startAt;
    }

    /// <summary>
    /// Any running move, its loop sound, dust and camera shake are stopped first so a half-finished
    /// move does not keep playing after the reload.
    /// </summary>
    void LoadStatus()
    {
        if (co != null) { StopCoroutine(co); }
        p_platformMove_loop.setValue(0);
        if (useDustEffect && fxDust != null) { fxDust.Stop(); }
        Singleton<CameraShake>.main.StopEndlessShake();
        startAt = savedStatus;

        // A saved position more than 0.2 units from its target means the save happened mid-move,
        // so the platform is put back there and the move restarted for a full moveTime; for
        // example, saved 1.5 units below pointUp with status top resumes MoveUp from that point.
        // Closer than 0.2 it simply snaps to the marker.
        switch (savedStatus)
        {
            case _pos.bottom:
                if (Vector3.Distance(savedPlatformPos, pointDown.position) > 0.2f)
                {
                    platform.position = savedPlatformPos;
                    MoveDown();
                }
                else
                {
                    platform.position = pointDown.position;
                }
                break;
            case _pos.middle:
                if (Vector3.Distance(savedPlatformPos, pointMiddle.position) > 0.2f)
                {
                    platform.position = savedPlatformPos;
                    MoveMiddle();
                }
                else
                {
                    platform.position = pointMiddle.position;
                }
                break;
            case _pos.top:
                if (Vector3.Distance(savedPlatformPos, pointUp.position) > 0.2f)
                {
                    platform.position = savedPlatformPos;
                    MoveUp();
                }
                else
                {
                    platform.position = pointUp.position;
                }
                break;
        }
    }

    IEnumerator Move(Vector3 toPos)
    {
        float t = 0;
        // The start point is captured once, so the lerp runs from wherever the platform was when
        // this move began.
        Vector3 fromPos = platform.position;

        p_platformMove_loop.setValue(1);
        e_platformMove.getPlaybackState(out s_platformMove);
        // The event is started only when stopped, so back-to-back moves reuse the playing instance
        // and only toggle the loop parameter.
        if (s_platformMove == FMOD.Studio.PLAYBACK_STATE.STOPPED)
        {
            e_platformMove.start();
        }

        if (useDustEffect && fxDust != null) { fxDust.Play(); }
        // Shake starts only when its duration is positive, while the stop at the end is called
        // either way.
        if (shake.duration > 0) { Singleton<CameraShake>.main.StartEndlessShake(shake); }

        // t goes from 0 to 1 over moveTime seconds; with moveTime 2 at 60 fps it grows about
        // 0.0083 per frame, roughly 120 frames. The last evaluated t is below 1, hence the snap to
        // toPos after the loop. A moveTime of 0 makes t infinite after one frame.
        while (t < 1)
        {
            platform.position = Vector3.Lerp(fromPos, toPos, moveCurve.Evaluate(t));

            t += Time.deltaTime / moveTime;
            yield return null;
        }
        platform.position = toPos;
        if (useDustEffect && fxDust != null) { fxDust.Stop(); }
        Singleton<CameraShake>.main.StopEndlessShake();
        p_platformMove_loop.setValue(0);
    }

    /// <summary>
    /// Force methods teleport instantly with no sound, dust or shake and record the new target in
    /// startAt for the next checkpoint save.
    /// </summary>
    public void ForceTop()
    {
        startAt = _pos.top;
        platform.position = pointUp.position;
    }

    public void ForceMiddle()
    {
        startAt = _pos.middle;
        platform.position = pointMiddle.position;
    }

    public void ForceBottom()
    {
        startAt = _pos.bottom;
        platform.position = pointDown.position;
    }

    /// <summary>
    /// Editor markers: flat 2 x 0.1 x 2 slabs drawn just under the top and middle points; the
    /// bottom point gets none.
    /// </summary>
    void OnDrawGizmos()
    {
        if (pointUp != null)
        {
            Gizmos.color = new Color(1, 1, 0.2f, 0.9f);
            Gizmos.DrawCube(pointUp.position - Vector3.up * 0.05f, new Vector3(2, 0.1f, 2f));
        }
        if (pointMiddle != null)
        {
            Gizmos.color = new Color(1, 1, 0.7f, 0.8f);
            Gizmos.DrawCube(pointMiddle.position - Vector3.up * 0.05f, new Vector3(2, 0.1f, 2f));
        }
    }
}
