/*
 * Active jump. Entry applies the jump impulse unless the previous state was the ground pound. In
 * that case it sets the vertical gravity acceleration to the rebound force instead. The jump dust
 * plays only when not coming from a fall. Releasing Jump early cuts the jump once, and air
 * friction applies after 0.1 s off the ground. The state ends on landing after 0.2 s, or goes to
 * the ground pound on Action after 0.15 s.
 */
using UnityEngine;

public class RaccooCloneJumpingState : State<RaccooCloneMaster>
{
    /// <summary>
    /// Cleared on the first Jump release, so CutJump runs at most once per jump.
    /// </summary>
    private bool keepApplyingJumpForce;
    public RaccooCloneJumpingState() { }

    public override void EnterState()
    {
        keepApplyingJumpForce = true;

        if (owner.lastState != owner.grounPoundState)
        {
            owner.sc.Jump();

            if(owner.lastState != owner.fallingState)
            {
                owner.fxJump.Play();
            }
        }
        else if(owner.lastState == owner.grounPoundState)
        {
            owner.sc.accel_gravity.y = owner.rebootForce.y;
        }

        owner.anim.SetBool("isJumping", true);
        owner.anim.SetTrigger("jump");
        owner.isJumping = true;
        owner.sc.isJumping = true;
        owner.PlayJump();
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        owner.anim.SetBool("isJumping", false);
        owner.StartCoroutine("BusyInterval",0.02f);
        owner.isJumping = false;
        owner.sc.isJumping = false;

        // The landing effect plays only when landing into idle.
        if (nextState == owner.idleState)
        {
            owner.fxLand.Play();
        }
    }

    public override void UpdateState()
    {
        if (owner.isGrounded && owner.lastTransition + 0.2f < Time.time)
        {
            owner.ChangeState(owner.idleState);
            return;
        } else if (Input.GetButtonDown("Action") && owner.lastTransition + 0.15f < Time.time)
        {
            owner.ChangeState(owner.grounPoundState);
            return;
        }

        if (Input.GetButtonUp("Jump") && keepApplyingJumpForce)
        {
            keepApplyingJumpForce = false;
            owner.sc.CutJump();
        }
    }

    public override void FixedUpdateState()
    {
        if(!owner.sc.isGrounded && owner.lastTransition + 0.1f < Time.time)
        {
            owner.sc.friction = owner.sc.airFriction;
        }

        owner.Move();
    }

    private void DoubleJump()
    {
        owner.sc.Jump();
        owner.anim.SetBool("isJumping", true);
        owner.anim.SetTrigger("jump");
    }
}
