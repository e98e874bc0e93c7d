/*
 * Runs the boss's claw attack. On entry a coroutine waits out any deflect delay, starts the
 * wind-up animation and keeps turning the boss toward the player until the public attacked flag
 * turns true, which nothing in this class sets. It then strikes a sphere in front of the boss. A
 * player inside that sphere takes damage, and the boss laughs and moves on after one second. On a
 * miss the attack colliders are swapped in for a recovery window that scales with remaining
 * pre-health. Collider swaps run as short coroutines on the owner, so the enabling and disabling
 * steps fall on different frames.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_Attack01 : State<Boss_01>
{
    public Coroutine co;
    /// <summary>
    /// Cleared on entry; the attack coroutine keeps aiming at the player until this becomes true.
    /// </summary>
    public bool attacked;

    public override void EnterState()
    {
        attacked = false;
        // Stopping an earlier run keeps two attack coroutines from driving the boss at once when
        // the state is re-entered.
        if (co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(Attack());
        owner.lastAttack = Boss_01.M_AttackState.claws;
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        // Runs on every exit, including after a hit where the colliders were never swapped, so the
        // default collider setup always comes back.
        SetAttackColliders(false);
    }

    public override void FixedUpdateState()
    {
    }

    private void SetAttackColliders(bool value) => owner.StartCoroutine(SwapAttackColliders(value));
    /// <summary>
    /// When turning on, the attack colliders activate one frame before the damage and default
    /// colliders turn off. When turning off, the default and damage colliders return one frame
    /// before the attack colliders go away. Either way, no frame is left with neither set active.
    /// </summary>
    private IEnumerator SwapAttackColliders(bool value)
    {
        if (value)
        {
            owner.attackColliders.SetActive(value);
            yield return null;
            owner.SetDamageCollider(!value);
            owner.defaultCollider.enabled = !value;
        }
        else
        {
            owner.defaultCollider.enabled = !value;
            owner.SetDamageCollider(!value);
            yield return null;
            owner.attackColliders.SetActive(value);
        }
    }


    private IEnumerator Attack()
    {
        // lastDeflect holds a future time while the boss is still reacting to a deflection, and
        // the attack does not begin until that time has passed.
        while(owner.lastDeflect > Time.time) { yield return null; }
        owner.anim.SetTrigger("attack_in");
        while(!attacked)
        {
            // A factor of 0.1 closes a tenth of the remaining angle each frame, so turning eases
            // in and its speed depends on frame rate.
            owner.rb.MoveRotation(Quaternion.Lerp(owner.rb.rotation, Quaternion.LookRotation(owner.GetPlayerFlatDirection()), .1f));
            yield return null;
        }
        var wait = new WaitForSeconds(1f);
        owner.fxAttack.Play();
        CameraShake.main.LargeShake(owner.transform);
        RuntimeManager.PlayOneShot(owner.sfx_Attack, owner.transform.position);
        DeflectMushrooms();

        // The hit test compares squared lengths, which avoids a square root. For example, with
        // range 2 and radius 1.5, the player is hit when within 1.5 units of a point 2 units ahead
        // of the boss.
        var attackPoint = owner.transform.position + owner.transform.forward * owner.attack01Range;
        var dist = owner.player.transform.position - attackPoint;
        if (dist.sqrMagnitude < (owner.attack01Radius * owner.attack01Radius))
        {
            owner.player.ApplyDamage(owner.attack01Damage, owner.transform.forward, ObjectKind.enemy);
            owner.anim.SetTrigger("attack_out");
            yield return wait;
            RuntimeManager.PlayOneShot(owner.sfx_Laugh, owner.transform.position);
            owner.lastAttackSuccessed = true;
            owner.NextAttack();
            yield break;
        }
        SetAttackColliders(true);
        // perc is 1 at full pre-health and 0 when it is depleted, so the delay goes from y down to
        // x as health remains. With x=1, y=3 and perc 0.5, the delay is 2 seconds.
        var perc = (float)owner.dynPreHealth / (float)owner.startPreHealth;
        var delay = Mathf.Lerp(owner.attack01RecoveryTimeVariation.y, owner.attack01RecoveryTimeVariation.x, perc);
        yield return new WaitForSeconds(delay);
        owner.anim.SetTrigger("attack_out");
        SetAttackColliders(false);
        yield return wait;
        owner.NextAttack();
    }
    private void DeflectMushrooms()
    {
        // Only the first eight overlapping colliders are gathered; any beyond that are ignored.
        var overlap = new Collider[8];
        var pos = owner.transform.position + owner.transform.forward * owner.attack01Range;
        var length = Physics.OverlapSphereNonAlloc(pos, owner.attack01Radius, overlap);
        Vector3 dist;
        for(int i = 0; i < length; i++)
        {
            var fruit = overlap[i].GetComponent<IGrabbable>();
            if (fruit == null) { continue; }
            dist = overlap[i].transform.position - pos;
            // fract is 0 at the sphere centre and 1 at its edge, so nearer grabbables are lifted
            // more steeply and pushed harder. At fract 0.5 the force is 3.5.
            var fract = dist.sqrMagnitude / (owner.attack01Radius * owner.attack01Radius);
            dist.y = 0;
            dist.y = (1 - fract) * owner.attack01Radius;
            fruit.Drop(dist.normalized, 7f * (1 - fract));
        }
    }
}
