/*
 * Holds the boss in place with the idle animation, keeping the default collider off while in this
 * state and turning it back on when leaving.
 */
using UnityEngine;

public class Boss01_StaticState : State<Boss_01>
{
    public override void EnterState()
    {
        owner.anim.SetTrigger("toIdle");
        owner.defaultCollider.enabled = false;
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        owner.defaultCollider.enabled = true;
    }

    public override void FixedUpdateState()
    {
    }
}
