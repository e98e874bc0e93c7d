/*
 * Handles underwater movement. Entry switches to buoyant, low-friction movement with the diving
 * collider, starts the breath bar with OnDrownAction as its callback, and shrinks the character
 * controller after saving its size in the three original fields. UpdateState calls owner.Dive each
 * frame until the player nears the surface, then returns to swimming; leaving the water trigger
 * goes to jumping. ExitState undoes the setup except when heading to damage, static or dead, so
 * the dive setup survives a hit or a pause and can be resumed. OnDrownAction restores the
 * controller size and ends in deadState.
 */
using UnityEngine;

public class PlayerDiveState : State<PlayerMaster>
{
    /// <summary>
    /// Defaults used when the controller is restored before EnterState has captured its size.
    /// </summary>
    float originalRadius = 0.25f;
    float originalHeight = 0.85f;
    Vector3 originalCenter = new Vector3(0f, 0.4f, 0f);

    public override void EnterState()
    {
        owner.sc.UseGravity(false);
        owner.sc.UseExternalForces(true);
        owner .sc.friction = 0.02f;
        owner.standingColliderObj.SetActive(false);
        owner.divingColliderObj.SetActive(true);
        owner.anim.SetBool("isDiving", true);
        owner.anim.SetTrigger("diveRoll");
        owner.fxUnderwaterBubbles.Play();
        owner.fxWaterPuddle.Stop();
        owner.stepSounds.SetSwimKind(StepSounds.swimKind.diving);
        Singleton<AudioManager>.main.SetUnderwaterSnapshot(true);
        // The flag passed is false when resuming from damage or static; OnDrownAction is handed
        // over as the callback.
        Singleton<GameMaster>.main.breathBar.StartBreath((owner.lastState != owner.damageState && owner.lastState != owner.staticState), OnDrownAction);

        // Should nor have actions on damaged & static state
        if (owner.lastState != owner.damageState && owner.lastState != owner.staticState)
        {
            Singleton<ContextControl>.main.Add(ActionTag.toSink, 2, inButton.XButton);
            Singleton<ContextControl>.main.Add(ActionTag.toRise, 2, inButton.AButton);
        }

        // Coming back from static unpauses the bar that ExitState paused. Coming back from damage
        // keeps the controller already resized, so only a fresh dive saves and shrinks it.
        if (owner.lastState == owner.staticState)//should start with breath corroutine paused
            Singleton<GameMaster>.main.breathBar.SetBreathPause(false);
        else if(owner.lastState != owner.damageState)//on state with no player controller, skip this action
        {
            // Saves the current size so ExitState and OnDrownAction can put it back, e.g. height
            // 0.85 becomes 0.5 with the same radius, centred at zero.
            owner.sc.GetCharController(out originalHeight, out originalRadius, out originalCenter);
            owner.sc.SetCharController(0.5f, 0.25f, Vector3.zero);
        }
        if (owner.lastState == owner.jumpDiveState)
        {
            if (owner.debug)
                Debug.Log("Last state: Jump Dive");
            owner.ForceWaterSurfaceDown();
            // Arrivals from a jump dive sink harder: the vertical external force is multiplied by
            // 1.2, e.g. 5 becomes 6.
            owner.sc.externalForces.y *= 1.2f;
        }
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        if (nextState == owner.jumpingState)
        {
            // The whole acceleration vector is overwritten before the horizontal damping below
            // runs.
            owner.sc.accel_gravity = Vector3.up;
        }
        // Damage, static and dead keep the diving setup: damage and static may return here, and
        // the death paths do their own cleanup.
        if (nextState != owner.damageState && nextState != owner.staticState && nextState != owner.deadState)
        {
            owner.sc.UseGravity(true);
            owner.sc.UseExternalForces(false);
            owner.sc.friction = owner.sc.defaultFriction;
            // Keeps 30% of horizontal acceleration, e.g. an x of 2 becomes 0.6.
            owner.sc.accel_gravity.x *= 0.3f;
            owner.sc.accel_gravity.z *= 0.3f;
            owner.playerObject.transform.localRotation = Quaternion.identity;
            Singleton<GameMaster>.main.breathBar.StopBreath();
            Singleton<ContextControl>.main.Remove(ActionTag.toSink, inButton.XButton);
            Singleton<ContextControl>.main.Remove(ActionTag.toRise, inButton.AButton);
            owner.fxUnderwaterBubbles.Stop();
            owner.divingColliderObj.SetActive(false);
            owner.standingColliderObj.SetActive(true);
            owner.sc.SetCharController(originalHeight, originalRadius, originalCenter);
            owner.anim.SetBool("isDiving", false);
            Singleton<AudioManager>.main.SetUnderwaterSnapshot(false);
            Singleton<GameMaster>.main.sfx.PlayBreathBarRecover();
        }

        //if next state is static, keep showing the oxygen bar
        if (nextState == owner.staticState)
        {
            // EnterState unpauses the bar when the player returns from static.
            Singleton<GameMaster>.main.breathBar.SetBreathPause(true);
        }

        owner.stepSounds.SetSwimKind(StepSounds.swimKind.none);
    }
    
    public override void UpdateState()
    {
        //if the player should be back on the water surface
        if(owner.waterLevel - owner.transform.position.y < owner.floatOffset && owner.lastTransition+0.8f < Time.time)
        {
            owner.ChangeState(owner.swimState);
            return;
        }
        if (owner.currentState == this)//don't call it after leaving the state
            owner.Dive();
    }

    public override void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Water"))
            return;
        owner.ChangeState(owner.jumpingState);
    }

    void OnDrownAction()
    {
        Debug.Log("Player has drown");
        // ExitState skips cleanup for deadState, so drowning repeats those restoring steps here
        // before changing state.
        owner.sc.SetCharController(originalHeight, originalRadius, originalCenter);

        Singleton<GameMaster>.main.breathBar.StopBreath();
        Singleton<ContextControl>.main.Remove(ActionTag.toSink, inButton.XButton);
        Singleton<ContextControl>.main.Remove(ActionTag.toRise, inButton.AButton);
        owner.fxUnderwaterBubbles.Stop();
        owner.divingColliderObj.SetActive(false);
        owner.standingColliderObj.SetActive(true);
        owner.anim.SetTrigger("drown");
        owner.anim.SetBool("isDiving", false);
        Singleton<AudioManager>.main.SetUnderwaterSnapshot(false);
        owner.ChangeState(owner.deadState);

    }
}
