/*
 * Rotates a platform about one local axis between a closed angle and an open angle, easing the
 * motion with an animation curve. SetOpen starts the move coroutine and plays a sound. When the
 * move finishes, it runs an optional one-shot callback and then the open or close UnityEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlatformGateFold : MonoBehaviour
{
    [SerializeField] Transform platform;
    [SerializeField] float closedAngle;
    [SerializeField] float openedAngle = 90;
    [SerializeField] A axis = A.y;
    /// <summary>
    /// Unit axis for the Euler rotation, chosen from axis in Start, with x as the fallback.
    /// </summary>
    Vector3 dir = Vector3.right;
    [SerializeField] float moveTime = 2;
    [SerializeField] AnimationCurve moveCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 0),
        new Keyframe(1, 1, 0, 0));

    [SerializeField] UnityEvent onOpenCallback;
    [SerializeField] UnityEvent onCloseCallback;

    [Header("Sound FX")]
    [FMODUnity.EventRef]
    [SerializeField] string sfx_open = string.Empty;

    System.Action m_callback;


    Coroutine co;
    public enum A { x, y, z}

    // Start is called before the first frame update
    void Start()
    {
        dir = Vector3.right;
        switch (axis)
        {
            case A.y:
                dir = Vector3.up;
                break;
            case A.z:
                dir = Vector3.forward;
                break;
            default:
                break;
        }
    }

    public void SetOpen(bool value) {

        if (co != null)
            StopCoroutine(co);
        // The move always restarts from the full start angle of the new direction, not from the
        // current rotation.
        co = StartCoroutine(PlatformMove(value));
        FMODUnity.RuntimeManager.PlayOneShot(sfx_open, transform.position);
    }

    public void SetOpen(bool value, System.Action callback = null) {

        m_callback = callback;

        // This resolves to the one-argument overload rather than to itself, because C# prefers the
        // candidate with no omitted optional arguments.
        SetOpen(value);
    }

    IEnumerator PlatformMove(bool open) {
        float t = 0;

        float r0, r1;


        if (open)
        {
            r0 = closedAngle;
            r1 = openedAngle;
        }
        else {
            r0 = openedAngle;
            r1 = closedAngle;
        }

        while (t < 1) {

            // Example: with axis y, closed 0 and opened 90, a curve value of 0.5 gives Euler(0,
            // 45, 0).
            platform.localRotation = Quaternion.Euler(dir * Mathf.Lerp(r0, r1, moveCurve.Evaluate(t)));

            t += Time.deltaTime / moveTime;
            yield return null;
        }

        // The stored callback fires once and is then cleared; if a move is interrupted, the
        // callback stays and fires after the next move that finishes.
        if (m_callback != null){
            m_callback();
            m_callback = null;
        }

        if (open)
            onOpenCallback.Invoke();
        else
            onCloseCallback.Invoke();
    }
}
