/*
 * Runs the boss's bomb attack. The boss jumps with damage and default colliders off, landing
 * stepBackSize from the player on the line from the arena middle. It then throws a number of bombs
 * at an interval, and both values scale with remaining pre-health. After that it goes idle. Every
 * physics step predicts the player's position into owner.targetPoint. Once the boss has landed,
 * canChange lets that step send it to the run state when the player is too close or too far.
 * Damaging the player ends the state through the PlayerMaster callback, which ExitState
 * unsubscribes.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_Attack02 : State<Boss_01>
{
    public Coroutine co;
    /// <summary>
    /// Player position from the previous physics step, used to estimate player velocity as a
    /// difference over one fixed step.
    /// </summary>
    private Vector3 lastPos;
    private bool canChange;
    public override void EnterState()
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(Attack());
        canChange = false;
        // The yell plays only when the previous attack missed; the success flag is consumed here.
        if (owner.lastAttackSuccessed) { owner.lastAttackSuccessed = false; }
        else { RuntimeManager.PlayOneShot(owner.sfx_Yelling, owner.transform.position); }
        PlayerMaster.OnDamageCallback += FinishAttack;
        owner.lastAttack = Boss_01.M_AttackState.bombs;
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        // Restores colliders even if the coroutine was stopped mid-jump.
        owner.SetDamageCollider(true);
        owner.defaultCollider.enabled = true;
        // Only idle and run get the toIdle trigger here; other next states are left to set their
        // own animation.
        if (nextState == owner.idleState || nextState == owner.runState)
        {
            owner.anim.SetTrigger("toIdle");
        }
        PlayerMaster.OnDamageCallback -= FinishAttack;
    }
    public override void FixedUpdateState()
    {
        var velocity = (owner.player.transform.position - lastPos) / Time.fixedDeltaTime;
        velocity.y = 0;
        // Lerp clamps fract to 0..1, so prediction grows with squared distance and caps at
        // attack02PositionPrediction once the player is stepBackSize away. At stepBackSize 4 and
        // distance 2, fract is 0.25. The target is then projected p fixed steps along the player's
        // velocity.
        var fract = owner.GetPlayerSqrDistance() / (owner.stepBackSize * owner.stepBackSize);
        var p = Mathf.Lerp(0, owner.attack02PositionPrediction, fract);
        owner.targetPoint = owner.player.transform.position + velocity * (p * Time.fixedDeltaTime); // Prediction of player position acording with velocity
        Debug.DrawRay(owner.targetPoint, Vector3.up, Color.magenta);
        lastPos = owner.player.transform.position;
        if (!canChange) { return; }
        if (owner.GetPlayerSqrDistance() < (owner.attack02MinDistance * owner.attack02MinDistance))
        {
            owner.ChangeState(owner.runState);
            return;
        }
        if(owner.GetPlayerSqrDistance() > (owner.attack02MaxDistance * owner.attack02MaxDistance))
        {
            owner.ChangeState(owner.runState);
            return;
        }
        if(owner.lastTransition < Time.time + 1)
        {
            owner.rb.MoveRotation(Quaternion.LookRotation(owner.GetPlayerFlatDirection()));
        }
    }
    private void FinishAttack()
    {
        RuntimeManager.PlayOneShot(owner.sfx_Laugh, owner.transform.position);
        owner.ChangeState(owner.runState);

    }
    private IEnumerator Attack()
    {
        var p0 = owner.rb.position;
        // p1 stands stepBackSize back from the player toward the arena middle. With the middle at
        // the origin, the player at (6,0,0) and stepBackSize 4, p1 is (2,y,0). If the player
        // stands exactly at the middle, the normalized direction is zero and p1 is the player's
        // own position.
        var dir = owner.player.transform.position - owner.arenaMidPoint.position;
        dir.y = 0;
        var p1 = owner.player.transform.position - dir.normalized * owner.stepBackSize;
        p1.y = owner.transform.position.y;
        
        var q0 = owner.rb.rotation;
        var q1 = Quaternion.LookRotation(owner.GetPlayerFlatDirection());
        
        var t = 0f;
        
        var moveTime = .9f;

        owner.anim.SetTrigger("jump");
        owner.SetDamageCollider(false);
        owner.defaultCollider.enabled = false;

        yield return new WaitForSeconds(.1f);
        while (t < 1f)
        {
            owner.rb.MovePosition(Vector3.Lerp(p0, p1, t));
            owner.rb.MoveRotation(Quaternion.Lerp(q0, q1, t));
            // t grows by deltaTime/0.9, so the jump takes about 0.9 seconds. The loop ends before
            // applying t=1, which is why the final pose is set explicitly afterward.
            t += Time.deltaTime / moveTime;
            yield return null;
        }
        owner.SetDamageCollider(true);
        owner.defaultCollider.enabled = true;
        owner.rb.MovePosition(p1);
        owner.rb.MoveRotation(q1);
        canChange = true;
        var perc = (float)owner.dynPreHealth / (float)owner.startPreHealth;
        // At full pre-health this gives the x count, and the cast truncates. For example,
        // Lerp(5,2,0.5)=3.5 becomes 3 bombs.
        var bombs = (int)Mathf.Lerp(owner.attack02TimesVariation.y, owner.attack02TimesVariation.x, perc);
        var interval = Mathf.Lerp(owner.attack02IntervalVariation.y, owner.attack02IntervalVariation.x, perc);
        // The same wait object is reused for every throw.
        var wait = new WaitForSeconds(interval);
        yield return new WaitForSeconds(.2f);
        while(bombs > 0)
        {
            owner.anim.SetTrigger("throw");
            bombs--;
            yield return wait;
        }        
        owner.ChangeState(owner.idleState);
    }
}
