/*
 * Airborne state without a fresh jump impulse: it sets the jumping animation flags and steers the
 * clone on each physics step. It goes to idle once grounded, to the ground pound on Action, or to
 * jumping on Jump. The landing effect plays only when the next state is idle.
 */
using UnityEngine;

public class RaccooCloneFallingState : State<RaccooCloneMaster>
{
    public RaccooCloneFallingState() { }
    public override void EnterState()
    {
        owner.anim.SetBool("isJumping", true);
        owner.anim.SetTrigger("jump");
        owner.isJumping = true;
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        owner.anim.SetBool("isJumping", false);
        owner.StartCoroutine("BusyInterval", 0.02f);
        owner.isJumping = false;

        if (nextState == owner.idleState)
        {
            owner.fxLand.Play();
        }
    }

    public override void UpdateState()
    {
        // The 0.1 s and 0.15 s guards after the last transition stop a landing or a ground pound
        // from firing in the first frames of the fall; the Jump branch has no such guard.
        if (owner.isGrounded && owner.lastTransition + 0.1f < Time.time)
        {
            owner.ChangeState(owner.idleState);
            return;
        } else if (Input.GetButtonDown("Action") && owner.lastTransition + 0.15f < Time.time)
        {
            owner.ChangeState(owner.grounPoundState);
            return;
        } else if (Input.GetButtonDown("Jump"))
        {
            owner.ChangeState(owner.jumpingState);
        }
    }

    public override void FixedUpdateState()
    {
        owner.Move();
    }
}
