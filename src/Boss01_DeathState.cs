/*
 * Runs the boss's defeat. On entry it turns the damage collider off, invokes onEnterDeathEvent and
 * clears isFighting. The coroutine then jumps to the same kind of point as the bomb attack,
 * stepBackSize from the player on the line from the arena middle. It plays the talking sound on
 * landing. Without useExtra it ends with the finish animation and OnDefeat. With useExtra it ends
 * with the die animation and OnDie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_DeathState : State<Boss_01>
{
    private Coroutine co;
    public override void EnterState()
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(DeathMove());
        owner.SetDamageCollider(false);
        owner.onEnterDeathEvent.Invoke();
        owner.isFighting = false;
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        // Turns the damage collider back on if the state is left.
        owner.SetDamageCollider(true);
    }

    private IEnumerator DeathMove()
    {
        var p0 = owner.rb.position;
        var dir = owner.player.transform.position - owner.arenaMidPoint.position;
        dir.y = 0;
        var p1 = owner.player.transform.position - dir.normalized * owner.stepBackSize;
        p1.y = owner.transform.position.y;

        var q0 = owner.rb.rotation;
        // With useExtra the boss turns to a fixed world yaw of 180 degrees instead of facing the
        // player.
        var q1 = owner.useExtra? Quaternion.Euler(0, 180, 0) : Quaternion.LookRotation(owner.GetPlayerFlatDirection());

        var t = 0f;

        // The jump takes 0.7 seconds, which is shorter than the bomb jump.
        var moveTime = .7f;
        owner.anim.SetTrigger("jump");
        yield return new WaitForSeconds(.1f);
        while (t < 1f)
        {
            owner.rb.MovePosition(Vector3.Lerp(p0, p1, t));
            owner.rb.MoveRotation(Quaternion.Lerp(q0, q1, t));
            t += Time.deltaTime / moveTime;
            yield return null;
        }
        // The loop stops before applying t=1, so the end pose is set exactly here.
        owner.rb.MovePosition(p1);
        owner.rb.MoveRotation(q1);
        FMODUnity.RuntimeManager.PlayOneShot(owner.sfx_Talking, owner.transform.position);
        if (!owner.useExtra)
        {
            owner.anim.SetTrigger("finish");
            owner.OnDefeat();            
            yield break;
        }
        owner.anim.SetTrigger("die");
        owner.OnDie();
    }
}
