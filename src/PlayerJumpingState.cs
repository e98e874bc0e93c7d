/*
 * Active jump. Entry picks the impulse from the previous state. UpdateState then handles landing,
 * the Action button, cutting the jump short when Jump is released, and one extra jump.
 * keepApplyingJumpForce limits the cut to once per entry, and doubleJump marks the extra jump as
 * used.
 */
using UnityEngine;

public class PlayerJumpingState : State<PlayerMaster>
{
    private bool keepApplyingJumpForce;
    private bool doubleJump;

    public override void EnterState()
    {
        keepApplyingJumpForce = true;
        // From damage no impulse is applied here; from ground pound the vertical acceleration is
        // set to owner.rebootForce.y for a bounce.
        if (owner.lastState != owner.damageState && owner.lastState != owner.grounPoundState)//normal jump
        {
            // From swimming the jump is cut straight away, giving a lower hop out of the water.
            if(owner.lastState != owner.swimState)//regular ground jump
                owner.sc.Jump();
            else
            {
                owner.sc.Jump();
                owner.sc.CutJump();
            }
            // The jump effect plays only when the previous state was not falling, swim or dive.
            if (owner.lastState != owner.fallingState && owner.lastState != owner.swimState && owner.lastState != owner.diveState)
            {
                owner.fxJump.Play();
            }
        }
        else if (owner.lastState == owner.grounPoundState)//continious jump
        {
            owner.sc.accel_gravity.y = owner.rebootForce.y;
        }
        owner.anim.SetBool("isJumping", true);
        owner.anim.SetTrigger("jump");
        owner.isJumping = true;
        owner.sc.isJumping = true;
        owner.PlayJump();
        // Jumping from swim, dive or falling counts as the extra jump already, so DoubleJump
        // cannot run during this state.
        doubleJump = owner.lastState == owner.swimState || owner.lastState == owner.diveState || owner.lastState == owner.fallingState;
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        owner.anim.SetBool("isJumping", false);
        owner.StartCoroutine("BusyInterval", 0.05f);
        owner.isJumping = false;
        owner.sc.isJumping = false;
        if (nextState == owner.idleState)
        {
            owner.fxLand.Play();
        }
    }


    public override void UpdateState()
    {
        // The 0.2 s guard keeps ground contact at takeoff from ending the jump at once.
        if (owner.isGrounded && owner.lastTransition + 0.2f < Time.time)
        {
            owner.ChangeState(owner.idleState);
            return;
        }

        //generic action
        if (Input.GetButtonDown("Action") && owner.lastTransition + 0.15f < Time.time)
        {
            RaycastHit hit;
            Vector3 origin = owner.transform.position + Vector3.up * 0.25f;
            // If the water ray misses, the press becomes a ground pound.
            if (Physics.Raycast(origin, Vector3.down, out hit, 100f, owner.waterLayer))
            {
                if (hit.collider.CompareTag("Water"))
                {
                    float waterHeight = hit.point.y;
                    // This ray starts again from origin, so depth is water height minus the ground
                    // below the player, e.g. 2.0 − 1.2 = 0.8 > 0.5 gives a jump dive.
                    if (Physics.Raycast(origin, Vector3.down, out hit, 10, owner.groundLayer))
                    {
                        float distFromGround = waterHeight - hit.point.y;
                        if (distFromGround > 0.5f)
                            owner.ChangeState(owner.jumpDiveState);
                        else
                            owner.ChangeState(owner.grounPoundState);
                    }
                    else
                        owner.ChangeState(owner.jumpDiveState);
                }
                else
                    owner.ChangeState(owner.grounPoundState);
            }
            else
            {
                owner.ChangeState(owner.grounPoundState);
            }
            return;
        }

        //cut jum force
        if (Input.GetButtonUp("Jump") && keepApplyingJumpForce)
        {
            keepApplyingJumpForce = false;
            owner.sc.CutJump();
        }
        if (!owner.canDoubleJump)
            return;
        //double jump
        if (Input.GetButtonDown("Jump") && !doubleJump)
        {
            DoubleJump();
        }
    }

    public override void FixedUpdateState()
    {
        // Air friction applies only once the player is off the ground and 0.1 s have passed since
        // the transition.
        if (!owner.sc.isGrounded && owner.lastTransition + 0.1f < Time.time)
        {
            owner.sc.friction = owner.sc.airFriction;
        }
        owner.Move();
    }

    void DoubleJump()
    {
        owner.sc.Jump();
        owner.anim.SetBool("isJumping", true);
        doubleJump = true;
        owner.anim.SetTrigger("jump");
    }
}
