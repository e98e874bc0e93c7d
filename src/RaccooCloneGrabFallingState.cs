/*
 * Airborne state while holding an object. It returns to holding idle once grounded, but not within
 * 0.2 s of entering. On exit the landing effect plays only when moving to a holding ground state.
 * Any exit to a state other than throw, drop or a holding ground state releases the object and
 * clears the grabbing flags and collider.
 */
using UnityEngine;

public class RaccooCloneGrabFallingState : State<RaccooCloneMaster>
{
    public RaccooCloneGrabFallingState() { }
    public override void EnterState()
    {
        owner.anim.SetBool("isJumping", true);
        owner.isJumping = true;
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        owner.anim.SetBool("isJumping", false);
        // Every exit from this fall starts a 0.15 s busy window.
        owner.StartCoroutine("BusyInterval", 0.15f);

        if (nextState == owner.grabIdleState || nextState == owner.grabRunningState)
        {
            owner.fxLand.Play();
        }

        if (nextState != owner.throwingState && nextState != owner.droppingState && nextState != owner.grabIdleState && nextState != owner.grabRunningState)
        {
            if (owner.grabbedObj != null)
            {
                owner.grabbedObj.Drop(Vector3.up, 5);
                owner.grabbedObj.SetAvailable(true);
                owner.grabbedObj = null;
            }
            owner.anim.SetBool("isGrabbing", false);
            owner.isGrabbing = false;
            owner.grabbingColliderObj.SetActive(false);
        }
    }

    public override void UpdateState()
    {
        if (owner.lastTransition + 0.2f > Time.time)
        {
            return;
        }

        if (owner.isGrounded)
        {
            owner.ChangeState(owner.grabIdleState);
           return;
        }
    }

    public override void FixedUpdateState()
    {
        owner.Move();
    }
}
