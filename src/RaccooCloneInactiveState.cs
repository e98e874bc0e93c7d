/*
 * Parks the clone: physics goes kinematic, the controller, colliders and mesh are turned off, and
 * the camera stops tracking it. Exit restores the default colliders, the mesh and non-kinematic
 * physics, but leaves the controller and the camera target as they are.
 */
using UnityEngine;

public class RaccooCloneInactiveState : State<RaccooCloneMaster>
{
    public RaccooCloneInactiveState() { }
    public override void EnterState()
    {
        owner.sc.isKinematic = true;
        owner.anim.SetFloat("speed", 0);

        owner.cc.enabled = false;
        owner.standingColliderObj.SetActive(false);
        owner.grabbingColliderObj.SetActive(false);
        owner.divingColliderObj.SetActive(false);
        owner.baseMesh.SetActive(false);
        CameraView.main.RemoveCameraTarget(owner.transform);
    }

    public override void ExitState(State<RaccooCloneMaster> nextState = null)
    {
        owner.SetDefaultColliders();
        owner.baseMesh.SetActive(true);
        owner.sc.isKinematic = false;
    }
}
