/*
 * Opens a stun window. On entry the boss falls, its damage collider goes off and
 * onEnterVulnerableEvent fires. The coroutine waits up to vulnerableRecoveryTime for the public
 * hit flag, which nothing in this class sets. A hit costs one health point and can lead to the
 * death state. Otherwise, after a short pause, the boss resumes with the bomb attack, or with the
 * stomp attack when useExtra is set. Exit restores the collider and fires onExitVulnerableEvent.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_VulnerableState : State<Boss_01>
{
    private Coroutine co;
    public bool hit;
    public override void EnterState()
    {
        hit = false;
        if (co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(Recovery());
        owner.anim.SetTrigger("fall");
        owner.SetDamageCollider(false);
        owner.onEnterVulnerableEvent.Invoke();
        RuntimeManager.PlayOneShot(owner.sfx_Ouch, owner.transform.position);
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        owner.SetDamageCollider(true);
        owner.onExitVulnerableEvent.Invoke();
    }


    private IEnumerator Recovery()
    {
        var t = 0f;
        // t is normalized time. With a recovery time of 2 seconds, it reaches 1 after 2 seconds
        // unless hit turns true first.
        while(!hit && t < 1)
        {
            t += Time.deltaTime / owner.vulnerableRecoveryTime;
            yield return null;
        }
        if (hit)
        {
            // Extra damage logic
            owner.dynHealth--;
            owner.anim.SetTrigger("fall_hit");
            RuntimeManager.PlayOneShot(owner.sfx_Ouch, owner.transform.position);
            yield return new WaitForSeconds(.5f);
            // The death check waits half a second, so the fall_hit animation and sound play before
            // the state change.
            if(owner.dynHealth <= 0)
            {
                owner.ChangeState(owner.deathState);
                yield break;
            }
        }
        yield return new WaitForSeconds(.5f);
        if (!owner.useExtra)
        {
            owner.ChangeState(owner.attack02State);
            yield break;
        }
        owner.ChangeState(owner.attack03State);
    }
}
