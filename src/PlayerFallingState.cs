/*
 * Airborne state without a jump impulse. It sets the jump flags on entry, applies normal movement
 * each physics tick, and goes to idle on landing after a 0.1 s grace. The Action button raycasts
 * down to choose between a jump dive into deep water and a ground pound. The Jump button switches
 * to the jumping state for one more jump.
 */
using UnityEngine;

public class PlayerFallingState : State<PlayerMaster>
{

    public override void EnterState()
    {
        owner.anim.SetBool("isJumping", true);
        owner.anim.SetTrigger("jump");
        owner.isJumping = true;
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        owner.anim.SetBool("isJumping", false);
        // Leaves a brief 0.02 s busy window after the fall ends.
        owner.StartCoroutine("BusyInterval", 0.02f);
        owner.isJumping = false;
        if (nextState == owner.idleState)
        {
            owner.fxLand.Play();
        }
    }

    public override void UpdateState()
    {
        // The 0.1 s guard stops the state ending at once if ground contact is still reported just
        // after entering.
        if (owner.isGrounded && owner.lastTransition + 0.1f < Time.time)
        {
            owner.ChangeState(owner.idleState);
            return;
        }
        //generic action
        if (Input.GetButtonDown("Action") && owner.lastTransition + 0.15f < Time.time)
        {
            RaycastHit hit;
            Vector3 origin = owner.transform.position + Vector3.up * 0.25f;
            // Masked to waterLayer; if nothing is hit within 100 units the Action press does
            // nothing and the jump check below still runs.
            if (Physics.Raycast(origin, Vector3.down, out hit, 100f, owner.waterLayer))
            {
                if (hit.collider.CompareTag("Water"))
                {
                    float waterHeight = hit.point.y;
                    // The second ray starts at the water surface hit. Surface at 2.0 and ground at
                    // 1.2 gives depth 0.8 > 0.5, so a jump dive; depth 0.3 gives a ground pound.
                    // No ground within 10 counts as deep.
                    if (Physics.Raycast(hit.point, Vector3.down, out hit, 10, owner.groundLayer))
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
                // Skips the jump check once an action has changed state.
                return;
            }
        }

        //double jump
        if (Input.GetButtonDown("Jump"))
        {
            owner.ChangeState(owner.jumpingState);
        }
    }

    public override void FixedUpdateState()
    {
        owner.Move();
    }
}
