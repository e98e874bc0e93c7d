/*
 * Moving while holding an object. Each frame it switches to holding idle below the dead zone, or
 * to throwing on an unlocked Action; otherwise it updates the running trail. Physics steps steer
 * the clone. Exit always stops the trail. Except when going into the static state, exit also
 * clears the grab unless staying in a holding state, and releases the object unless moving on to
 * throw, drop or another holding state.
 */
using UnityEngine;

public class RaccooCloneGrabRunningState : State<RaccooCloneMaster>
{
    /// <summary>
    /// Refreshed from the owner every frame inside SmokeTrail, so entering water mid-run stops the
    /// trail.
    /// </summary>
    bool inWater;
    bool trailIsPlaying;
    public RaccooCloneGrabRunningState() { }
    public override void EnterState()
    {
        if (owner.lastState == owner.staticState)
        {
            return;
        }

        inWater = owner.inWater;
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        owner.fxRunningTrail.Stop();
        trailIsPlaying = false;

        if (nextState == owner.staticState)
        {
            return;
        }

        if (nextState != owner.grabIdleState && nextState != owner.grabFallingState)
        {
            owner.anim.SetBool("isGrabbing", false);
            owner.isGrabbing = false;
            owner.grabbingColliderObj.SetActive(false);
        }

        if (nextState != owner.throwingState && nextState != owner.droppingState && nextState != owner.grabIdleState && nextState != owner.grabFallingState)
        {
            if (owner.grabbedObj != null)
            {
                owner.grabbedObj.Drop(Vector3.up, 5);
                owner.grabbedObj.SetAvailable(true);
                owner.grabbedObj = null;
            }
        }
    }

    public override void UpdateState()
    {
        if(owner.GetInputMagnitude() < owner.deadZone)
        {
            owner.ChangeState(owner.grabIdleState);
            return;
        }
        else if (Input.GetButtonDown("Action") && !GameMaster.main.LockActionButton)
        {
            owner.ChangeState(owner.throwingState);
            return;
        }

        SmokeTrail();
    }

    public override void FixedUpdateState()
    {
        owner.Move();
    }

    void SmokeTrail()
    {
        inWater = owner.inWater;
        // The trail starts above 0.6 animation speed and stops below 0.55. At a speed of 0.58 it
        // keeps whatever state it had, which avoids toggling around a single threshold.
        if (!trailIsPlaying && !inWater && owner.animSpeed > 0.6f)
        {
            owner.fxRunningTrail.Play();
            trailIsPlaying = true;
        }

        if (trailIsPlaying)
        {
            if (inWater || owner.animSpeed < 0.55f)
            {
                owner.fxRunningTrail.Stop();
                trailIsPlaying = false;
            }
        }
    }
}
