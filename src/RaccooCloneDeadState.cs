/*
 * Turns the clone into its dead form and back. Entering stops any earlier dissolve coroutine and
 * starts a new one, hides the lifetime timer and removes the clone from the shared player list.
 * The coroutine then removes camera tracking and turns off collisions, colliders and the mesh.
 * Leaving restores gravity, friction, rotation, camera tracking, colliders, the controller and the
 * mesh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaccooCloneDeadState : State<RaccooCloneMaster>
{
    /// <summary>
    /// Handle to the running dissolve coroutine, kept so that re-entering or exiting can stop it
    /// before it finishes.
    /// </summary>
    Coroutine co;
    public RaccooCloneDeadState() { }
    public override void EnterState()
    {
        if(co != null) { owner.StopCoroutine(co);  }
        co = owner.StartCoroutine(IEDissolveAction());

        owner.ui_LifeTime.SetFlick(false);
        owner.ui_LifeTime.HideImmediately();

        SharedManager.players.Remove(owner.transform);
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        if (co != null) { owner.StopCoroutine(co); }
        owner.sc.UseGravity(true);
        owner.sc.UseExternalForces(false);
        owner.sc.friction = owner.sc.defaultFriction;
        owner.playerObject.transform.localRotation = Quaternion.identity;

        CameraView.main.AddCameraTarget(owner.transform);

        owner.SetDefaultColliders();
        owner.cc.enabled = true;
        owner.cc.detectCollisions = true;
        owner.baseMesh.SetActive(true);
    }

    public override void UpdateState()
    {
        
    }

    IEnumerator IEDissolveAction()
    {
        CameraView.main.RemoveCameraTarget(owner.transform);
        owner.anim.SetFloat("speed", 0);
        owner.cc.detectCollisions = false;
        owner.standingColliderObj.SetActive(false);
        owner.grabbingColliderObj.SetActive(false);
        owner.divingColliderObj.SetActive(false);

        owner.baseMesh.SetActive(false);

        owner.fxDissolve.Play();
        owner.fxWaterPuddle.Stop();
        owner.PlayBreak();

        // The controller is disabled one frame after the effects start, not in the same frame.
        yield return null;
        owner.cc.enabled = false;

        if (owner.debug)
        {
            Debug.Log("[RaccooClone] Is Dead");
        }
    }
}
