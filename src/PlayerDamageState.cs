/*
 * Runs the player's hit reaction. On entry it sets the next-damage time, takes one health point,
 * freezes movement with gravity off and starts the ReturnState coroutine, which later picks the
 * follow-up state. FixedUpdateState keeps velocities at zero until moveDelay passes, then hands
 * movement back to owner.Move. ReturnState waits out any transition. If the game is over it goes
 * to deadState, first undoing the dive setup when the player was diving. Otherwise, after
 * damageRecoveryTime, it resumes swim, dive or static, or picks idle or jumping by ground contact.
 * Leaving water during the hit switches state at once through OnTriggerExit.
 */
using UnityEngine;
using System.Collections;

public class PlayerDamageState : State<PlayerMaster>
{
    float moveDelay;
    float damageRecoveryTime = 0.4f;

    public override void EnterState()
    {
        // Example: hit at 10 s with damageInvicibleTime 1.5 gives nextDamage 11.5.
        owner.nextDamage = Time.time + owner.damageInvicibleTime;

        Singleton<GameMaster>.main.AddHealth(-1);
        // Started on owner; ReturnState chooses the exit state once the transition and the
        // recovery delay end.
        owner.StartCoroutine(ReturnState());
        owner.ResetControllerVelocities();
        owner.sc.UseGravity(false);
        // Uses the same 0.4 s that ReturnState waits, so movement stays frozen for the whole hit
        // reaction.
        moveDelay = Time.time + damageRecoveryTime;
        // The null check keeps the static callback optional.
        if (PlayerMaster.OnDamageCallback != null)
            PlayerMaster.OnDamageCallback();
        owner.anim.SetBool("onDamage", true);
        Singleton<CameraShake>.main.MediumShake(owner.transform );
        owner.flick.StartFlick();
        owner.PlayOuch();
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        owner.anim.SetBool("onDamage", false);
        owner.sc.UseGravity(true);
    }

    public override void FixedUpdateState()
    {
        // Entered at 5.0 s, moveDelay is 5.4, so physics ticks before 5.4 zero the velocities and
        // skip Move.
        if (moveDelay > Time.time)
        {
            owner.ResetControllerVelocities();
            return;
        }
        owner.Move();
    }

    public IEnumerator ReturnState()
    {
        // Polls once per frame so the game-over check runs only after the owner's transition has
        // finished.
        while (owner.inTransition)
        {
            yield return null;
        }
        if (Singleton<GameMaster>.main.state == _GameState.gameover)
        {
            // Are now dead AND was diving before being damage
            if (owner.lastState == owner.diveState)
            {
                // The dive state's exit skips its cleanup when the next state is damage, so the
                // diving setup is reverted here before dying.
                owner.sc.UseGravity(true);
                owner.sc.UseExternalForces(false);
                owner.sc.friction = owner.sc.defaultFriction;
                owner.playerObject.transform.localRotation = Quaternion.identity;
                Singleton<GameMaster>.main.breathBar.StopBreath();
                Singleton<ContextControl>.main.Remove(ActionTag.toSink, inButton.XButton);
                Singleton<ContextControl>.main.Remove(ActionTag.toRise, inButton.AButton);
                owner.fxUnderwaterBubbles.Stop();
                owner.divingColliderObj.SetActive(false);
                owner.standingColliderObj.SetActive(true);
                owner.sc.ResetCharController();
                owner.anim.SetBool("isDiving", false);
                Singleton<AudioManager>.main.SetUnderwaterSnapshot(false);
            }
            owner.ChangeState(owner.deadState);
            yield break;
        }

        // Resume after damage before death
        yield return new WaitForSeconds(damageRecoveryTime);
        // Water and static states are resumed directly; any other previous state falls back to
        // idle or jumping depending on ground contact.
        if (owner.lastState == owner.swimState || owner.lastState == owner.diveState ||
           (owner.lastState == owner.staticState))
            owner.ChangeState(owner.lastState);
        else if (owner.isGrounded)
            owner.ChangeState(owner.idleState);
        else
            owner.ChangeState(owner.jumpingState);
    }

    public override void OnTriggerExit(Collider other)
    {
        //when damage in water and no reaches a reentry point
        if (other.CompareTag("Water"))
        {
            Debug.Log("OnTriggerExit - DamageState");
            // If the hit came while diving, the dive exit skipped stopping the breath bar, so it
            // is stopped here.
            if(owner.lastState == owner.diveState)
                Singleton<GameMaster>.main.breathBar.StopBreath();
            if (owner.isGrounded)
                owner .ChangeState(owner.idleState);
            else
                owner.ChangeState(owner.jumpingState);
        }
    }
}
