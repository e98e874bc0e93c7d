/*
 * Poses the clone to receive a prize: physics goes kinematic, the clone moves to the prize spot
 * and turns to face the camera.
 */
using UnityEngine;

public class RaccooClonePrizeState : State<RaccooCloneMaster>
{
    public RaccooClonePrizeState() { }
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);

        owner.anim.SetBool("prizing", true);
        owner.sc.isKinematic = true;
        owner.transform.position = owner.receivePrizePosition;

        // Flattening the camera's forward onto the ground plane and looking along its negative
        // keeps the clone upright while it faces the viewer.
        Vector3 dir = CameraView.main.transform.forward;
        dir.y = 0;
        dir.Normalize();

        owner.transform.rotation = Quaternion.LookRotation(-dir);
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        owner.anim.SetBool("prizing", false);
        owner.sc.isKinematic = false;
    }
}
