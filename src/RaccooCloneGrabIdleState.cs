/*
 * Standing still while holding an object. Entering or leaving through the static state skips all
 * setup and cleanup, so the hold survives a freeze. Coming from anything other than holding-run or
 * holding-fall counts as a fresh pick-up and plays the lift. Once the busy window has ended, input
 * beyond the dead zone moves to holding-run, and Action moves to dropping.
 */
using UnityEngine;

public class RaccooCloneGrabIdleState : State<RaccooCloneMaster>
{
    public RaccooCloneGrabIdleState() { }
    public override void EnterState()
    {
        if(owner.lastState == owner.staticState)
        {
            return;
        }

        if(owner.lastState != owner.grabRunningState && owner.lastState != owner.grabFallingState)
        {
            owner.anim.SetTrigger("lift");
            owner.anim.SetBool("isGrabbing", true);
            owner.isGrabbing = true;
            owner.StartCoroutine("BusyInterval", owner.actionInterval);
        }
        owner.anim.SetFloat("speed", 0);
        owner.fxRunningTrail.Stop();
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        if(nextState == owner.staticState)
        {
            return;
        }

        // Grab flags stay set only when moving to another holding state. The object is also kept
        // when moving to throwing or dropping, whose own exits release it only on death.
        if (nextState != owner.grabRunningState && nextState != owner.grabFallingState)
        {
            owner.anim.SetBool("isGrabbing", false);
            owner.isGrabbing = false;
            owner.grabbingColliderObj.SetActive(false);
        }

        if(nextState != owner.throwingState && nextState != owner.droppingState && nextState != owner.grabRunningState && nextState != owner.grabFallingState)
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
        if (owner.isBusy)
        {
            return;
        }

        if(owner.GetInputMagnitude() > owner.deadZone)
        {
            owner.ChangeState(owner.grabRunningState);
            return;
        }
        else if(Input.GetButtonDown("Action") && !GameMaster.main.LockActionButton)
        {
            owner.ChangeState(owner.droppingState);
            return;
        }
    }
}
