/*
 * Runs the boss's stomp attack, repeated a number of times that grows as pre-health is lost. Each
 * stomp turns the damage and default colliders off, then leaps toward the player while re-reading
 * the player's position every frame, and shows the shadow. The boss hangs for an escape window
 * that also scales with lost health, then comes down. On landing it damages a player within
 * stompRadius, pushes nearby grabbables, shakes the camera and plays crack effects. The colliders
 * then return before a recovery wait. After the last stomp it moves to attack04State. ExitState
 * restores the colliders and hides the shadow when interrupted.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_Attack03 : State<Boss_01>
{    
    private Coroutine co;
    private float perc;
    /// <summary>
    /// Kept as a field because the coroutine's loop counts it down in place.
    /// </summary>
    private int stomps = 3;
    public override void EnterState()
    {
        owner.lastAttack = Boss_01.M_AttackState.stomp;
        // Here perc is the fraction of pre-health lost: 0 at full and 1 when depleted. With
        // stompAttacks (2,5) and perc 0.5, Lerp gives 3.5, and RoundToInt returns 4.
        perc = 1f - ((float)owner.dynPreHealth / (float)owner.startPreHealth);
        stomps = Mathf.RoundToInt( Mathf.Lerp(owner.stompAttacks.x, owner.stompAttacks.y, perc));
        if (co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(StompAttack());
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        owner.SetDamageCollider(true);
        owner.defaultCollider.enabled = true;
        owner.shadow.SetActive(false);
    }

    private IEnumerator StompAttack()
    {
        for (; stomps > 0; stomps--)
        {
            owner.SetDamageCollider(false);
            owner.defaultCollider.enabled = false;
            var p0 = owner.rb.position;
            var dir = owner.player.transform.position - p0;
            dir.y = 0;
            var p1 = owner.player.transform.position;
            p1.y = owner.transform.position.y;

            var q0 = owner.rb.rotation;
            var q1 = Quaternion.LookRotation(owner.GetPlayerFlatDirection());

            var t = 0f;

            // Move time moves from x toward y as more pre-health is lost.
            var moveTime = Mathf.Lerp(owner.stompMoveTime.x, owner.stompMoveTime.y, perc);
            owner.anim.SetTrigger("stomp_up");
            RuntimeManager.PlayOneShot(owner.sfx_Yelling, owner.transform.position);
            yield return new WaitForSeconds(0.5f);
            while (t < 1f)
            {
                owner.rb.MovePosition(Vector3.Lerp(p0, p1, t));
                owner.rb.MoveRotation(Quaternion.Lerp(q0, q1, t));
                t += Time.deltaTime / moveTime;
                yield return null;
                // The target is refreshed after every frame so the leap homes on the moving
                // player. q1 is not refreshed, so the landing faces where the player was at
                // take-off.
                p1 = owner.player.transform.position;
                p1.y = owner.transform.position.y;
            }
            
            // Snaps to the last sampled player position, because the loop stops before applying
            // t=1.
            owner.rb.MovePosition(p1);
            owner.rb.MoveRotation(q1);
            // The shadow stays visible from landing position until the stomp hits, marking where
            // it will come down.
            owner.shadow.SetActive(true);
            yield return new WaitForSeconds(Mathf.Lerp(owner.stompEscapeTime.x, owner.stompEscapeTime.y, perc));
            owner.anim.SetTrigger("stomp_down");
            yield return new WaitForSeconds(0.3f); // De DOWN hasta pisar
            DeflectMushrooms();
            // Distance is measured from the boss's own position, which by now sits where the
            // player was last sampled.
            if (owner.GetPlayerSqrDistance() < (owner.stompRadius * owner.stompRadius))
            {
                owner.player.ApplyDamage(1, owner.transform.forward, ObjectKind.enemy);
            }
            owner.shadow.SetActive(false);
            CameraShake.main.LargeShake(owner.transform);
            owner.fxStomp.Play();
            StampCracks();
            RuntimeManager.PlayOneShot(owner.sfx_Attack, owner.transform.position);
            owner.SetDamageCollider(true);
            owner.defaultCollider.enabled = true;
            yield return new WaitForSeconds(owner.stompRecoveryTime);
        }
        owner.ChangeState(owner.attack04State);
    }

    private void StampCracks()
    {
        // One random angle is shared by all crack systems so they line up. It is converted to
        // radians because startRotation takes radians.
        var angle = Random.value * 360;
        var l = owner.fxStompCracks.Count;
        for(int i = 0; i < l; i++)
        {
            var main = owner.fxStompCracks[i].main;
            main.startRotation = (angle * Mathf.Deg2Rad);
            owner.fxStompCracks[i].Play();
        }
    }    
    private void DeflectMushrooms()
    {
        // Unlike the claw version, this sphere is centred on the boss itself and uses stompRadius;
        // only the first eight colliders count.
        var overlap = new Collider[8];
        var l = Physics.OverlapSphereNonAlloc(owner.transform.position, owner.stompRadius, overlap);
        Vector3 dist;
        for (int i = 0; i < l; i++)
        {
            var fruit = overlap[i].GetComponent<IGrabbable>();
            if (fruit == null) { continue; }
            dist = overlap[i].transform.position - owner.transform.position;
            var fract = dist.sqrMagnitude / (owner.stompRadius * owner.stompRadius);
            dist.y = 0;
            dist.y = (1 - fract) * owner.stompRadius;
            fruit.Drop(dist.normalized, 7f * (1 - fract));
        }
    }
}
