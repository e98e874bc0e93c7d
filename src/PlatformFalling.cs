/*
 * Makes a platform give way after it is jumped on. It stays solid for walkableTime, then turns off
 * its collider and tips its art 90 degrees about local x. After recoverTime it tips back and
 * becomes solid again, and isActive blocks new triggers until that whole cycle ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformFalling : MonoBehaviour, IReceiveJumpCallback
{
    [SerializeField] private Transform artObj;
    [SerializeField] private Collider platCollider;
    Coroutine co;

    [SerializeField] float walkableTime = 2;
    [SerializeField] float recoverTime = 4;
    [SerializeField]
    AnimationCurve moveCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 0),
        new Keyframe(1, 1, 0, 0));
    [SerializeField] float moveTime = 1;

    bool isActive = true;

    public void OnReceiveJump(Transform j_transform = null, IKillable j_killable = null) {
        if (!isActive)
            return;
        
        // Cleared here and set again only at the end of PlatTimer, so further jumps during the
        // cycle do nothing.
        isActive = false;
        if (co != null)
            StopCoroutine(co);
        
        co = StartCoroutine(PlatTimer());
    }

    void SetPlatCollider(bool value) {
        platCollider.enabled = value;
    }

    IEnumerator PlatTimer() {
        
        yield return new WaitForSeconds(walkableTime);
        SetPlatCollider(false);

        // Tumble plat
        float t = 0;
        Quaternion q0 = Quaternion.identity;
        Quaternion q1 = Quaternion.AngleAxis(90, Vector3.right);
        

        while (t <= 1)
        {
            artObj.transform.localRotation = Quaternion.Lerp(q0, q1, moveCurve.Evaluate(t));

            // t grows by deltaTime / moveTime, so each tilt lasts about moveTime seconds.
            t += Time.deltaTime / moveTime;
            yield return null;
        }


        yield return new WaitForSeconds(recoverTime);

        t = 0;
        while (t <= 1) {
            artObj.transform.localRotation = Quaternion.Lerp(q1, q0, moveCurve.Evaluate(t));
            t += Time.deltaTime / moveTime;

            yield return null;
        }
        // Sets the exact rest rotation, since the loop can stop with t just past the curve's end.
        artObj.transform.localRotation = q0;
        isActive = true;
        SetPlatCollider(true);
    }
}
