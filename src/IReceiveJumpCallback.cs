/*
 * Callback for receiving a jump; both arguments default to null, so a caller may pass neither.
 */
using UnityEngine;

public interface IReceiveJumpCallback
{
    void OnReceiveJump(Transform j_transform = null, IKillable j_killable = null);
}
