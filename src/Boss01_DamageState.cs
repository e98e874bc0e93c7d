/*
 * Handles a hit on the boss. It removes one pre-health point, stopping at zero, plays the hit
 * animation and sound, and after damageRecoveryTime hands control to owner.NextAttack. Pre-health
 * is the value the attack states use to scale their counts and timings.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_DamageState : State<Boss_01>
{
    private Coroutine co;
    public override void EnterState()
    {
        if(co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(Recovery());
        // Keeps pre-health at zero or above, so the health ratios used in the attack states stay
        // between 0 and 1.
        if (owner.dynPreHealth > 0)
        {
            owner.dynPreHealth--;
        }
        owner.anim.SetTrigger("hit");
        RuntimeManager.PlayOneShot(owner.sfx_Ouch, owner.transform.position);
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
    }

    public override void FixedUpdateState()
    {
    }   
    private IEnumerator Recovery()
    {
        yield return new WaitForSeconds(owner.damageRecoveryTime);
        owner.NextAttack();
    }
}
