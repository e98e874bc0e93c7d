/*
 * Swings the platform's local rotation about one axis between minAngle and maxAngle, shaped by
 * curve, with a full back-and-forth cycle taking twice moveTime. When timeLocked, time comes from
 * the global clock; otherwise it comes from accumulated frame time. A non-looping run stops after
 * one cycle, or half a cycle if halfCycle is set, then fires onDisableEvent and disables itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class RotateInnerAngle : MonoBehaviour {
    public bool disableWhenNotVisible = true;
    public Renderer rend;

    public float moveTime = 5;
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,1));

    public A axis = A.y;
    public float maxAngle = 180;
    public float minAngle = 0;
    float rotatedAngle;

    public Transform platform;
    public bool clockwise = true;
    public bool loop = true;
    public bool halfCycle = false;
    public bool timeLocked = true;
    public UnityEvent onDisableEvent;

    float t;
    float f;

    public enum A {
        x = 0, y = 1, z = 2
    }

    void Start() {
        t = 0;
        if(!loop) timeLocked = false;
    }

    void Update() {
        if(disableWhenNotVisible && !rend.isVisible ) return;
        t = timeLocked ? Time.time / moveTime : t + (Time.deltaTime / moveTime);
        // f runs from 0 to 2 per cycle, with values below 1 forming the forward half. It is then
        // folded into a 0→1→0 triangle wave; for example, f of 1.5 gives 0.5.
        f = t % 2f;
        if(!loop) {
            if(t >= (halfCycle ? 1f : 2f) ) {
                t = 0f;
                onDisableEvent.Invoke();
                this.enabled = false;
                return;
            }
        }

        clockwise = f < 1f;

        f = 1f - Mathf.Abs(f-1f);
        rotatedAngle = clockwise ? Mathf.Lerp(minAngle, maxAngle, curve.Evaluate(f)) :
            Mathf.Lerp(maxAngle, minAngle, curve.Evaluate(1f - f));

        Vector3 temp = Vector3.up;
        switch(axis) {
            case A.x: temp = Vector3.right; break;
            case A.z: temp = Vector3.forward; break;
            default : break;
        }
        platform.localRotation = Quaternion.Euler(temp * rotatedAngle);
    }
}
