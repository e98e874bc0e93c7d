/*
 * Dive from the air into water. Entry clears velocity and adds a downward force of 7. On exit into
 * the dive state it places a splash at the water surface and stops the body. If the player lands
 * on their feet outside water, it goes to idle instead.
 */
using UnityEngine;

public class PlayerJumpDiveState : State<PlayerMaster>
{

    float fxOffset = 0.01f;

    public override void EnterState()
    {
        owner.ResetControllerVelocities();
        owner.sc.AddForce(Vector3.down * 7f);
        owner.anim.SetBool("jumpDive", true);
    }

    public override void ExitState(State<PlayerMaster> nextState = null)
    {
        owner .anim.SetBool("jumpDive", false);
        if (nextState == owner.diveState)
        {
            Vector3 splashPosition = owner.transform.position;
            // The splash sits fxOffset above the water level, not at the body's height.
            splashPosition.y = owner.waterLevel + fxOffset;
            Singleton<GameMaster>.main.WaterSplash(splashPosition);
            Singleton<GameMaster>.main.sfx.PlayWaterSplash(owner.transform.position);
            owner.ResetControllerVelocities();
        }
    }

    public override void UpdateState()
    {
        if (!owner.inWater && owner.sc.isGrounded && owner.sc.isOnFeet)
            owner.ChangeState(owner.idleState);
    }


}
