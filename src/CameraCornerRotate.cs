/*
 * While a "Player" collider is inside the trigger, a coroutine runs every frame. It sets the main
 * camera's angles directly from the player's flat direction relative to corner, blending from the
 * start angles to the end angles through rotateCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraCornerRotate : MonoBehaviour
{
    #region Fields

    [SerializeField] private Transform corner;

    [SerializeField] private float startYAngle;
    [SerializeField] private float endYAngle = -90f;
    [SerializeField] private float startXAngle = 30;
    [SerializeField] private float endXAngle = 30;

    [SerializeField] private Vector2 valueDebug;
    [SerializeField] private AnimationCurve rotateCurve = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));

    private Coroutine co;
    #endregion

    #region Functions

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        if (co != null)
            StopCoroutine(co);
        // The coroutine is restarted on each entry so that two loops never drive the camera at
        // once.
        co = StartCoroutine(RotateCamera(other.transform));
    }
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        // Stopping the loop leaves the camera at the last angle it set.
        if (co != null)
            StopCoroutine(co);
    }

    IEnumerator RotateCamera(Transform target)
    {
        Vector3 dir = Vector3.zero;
        float t = 0f;
        float y = 0f;
        float x = 0f;

        while (true)
        {
            dir = target.position - corner.position;
            dir.y = 0f;

            // t is the cosine between corner.forward and the flat direction: 1 straight ahead and
            // 0 at a right angle, so about 0.707 at 45 degrees. On the left side of the corner, t
            // is forced to 1, which gives the end angles. Mathf.Lerp clamps its factor to 0..1.
            t = Vector3.Dot(corner.forward, dir.normalized);
            if (Vector3.Dot(corner.right, dir.normalized) < 0f)
                t = 1f;

            y = Mathf.Lerp(startYAngle, endYAngle, rotateCurve.Evaluate(t));
            x = Mathf.Lerp(startXAngle, endXAngle, rotateCurve.Evaluate(t));

            // The arguments are yaw first and pitch second, matching the parameter order of
            // SetCameraAngleDirect.
            CameraView.main.SetCameraAngleDirect(y, x);

            yield return null;
        }
    }

    #endregion
}
