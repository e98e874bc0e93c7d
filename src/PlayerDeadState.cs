/*
 * Final state after health runs out or the player drowns: it zeroes the speed parameter, hides the
 * health bar and fires the dead trigger except when the previous state was diving.
 */
using UnityEngine;

public class PlayerDeadState : State<PlayerMaster>
{
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0f);

        if (owner.lastState != owner.diveState)
            owner.anim.SetTrigger("dead");

        Singleton<GameMaster>.main.healthBar.HideImmediately();
        if (owner.debug)
            Debug.Log("Player Dead");
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        // Exit puts back normal gravity, friction and upright rotation.
        owner.sc.UseGravity(true);
        owner.sc.UseExternalForces(false);
        owner.sc.friction = owner.sc.defaultFriction;
        owner.playerObject.transform.localRotation = Quaternion.identity;
    }

    public override void UpdateState()
    {
    }
}
