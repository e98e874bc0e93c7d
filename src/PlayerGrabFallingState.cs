/*
 * Airborne state while carrying an object: movement continues each physics tick, and after a 0.2 s
 * guard a landing goes to grab idle. On exit the carried object is dropped and the grab state
 * cleared unless the next state is throwing, dropping, grab idle or grab falling.
 */
using UnityEngine;

public class PlayerGrabFallingState : State<PlayerMaster>
{

    public override void EnterState()
    {
       

        owner.anim.SetBool("isJumping", true);
        owner.isJumping = true;
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        owner.anim.SetBool("isJumping", false);
        owner.StartCoroutine("BusyInterval", 0.15f);

        // The landing effect plays only for grab idle or grab running.
        if (nextState == owner.grabIdleState || nextState == owner.grabRunningState)
        {
            owner.fxLand.Play();
        }

        // If not grabbing next, drop item
        if (!(nextState == owner.throwingState || nextState == owner.droppingState || nextState == owner.grabIdleState || nextState == owner.grabFallingState))
        {
            // The null check covers grabbing with no object held; the grab flags below are cleared
            // either way.
            if (owner.grabbedObj != null)
            {
                owner.grabbedObj.Drop(Vector3.up, 5f);
                owner.grabbedObj.SetAvailable(true);
                owner.grabbedObj = null;
            }
            owner.anim.SetBool("isGrabbing", false);
            owner.isGrabbing = false;
            owner.grabbingColliderObj.SetActive(false);
            Singleton<ContextControl>.main.Remove(ActionTag.toDrop, inButton.XButton);
        }
    }

    public override void UpdateState()
    {
        // Ground contact is ignored for 0.2 s after entering.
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
