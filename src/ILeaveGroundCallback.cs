/*
 * Callback for leaving the ground; the transform argument defaults to null.
 */
using UnityEngine;

public interface ILeaveGroundCallback
{
    void OnLeaveGround(Transform j_transform = null);
}
