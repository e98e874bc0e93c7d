/*
 * Runs the boss's roll attack, alternating between chasing and rolling. While isChasing is set,
 * the physics step chases the player and UpdateState stops the chase once the player is within
 * rollMinDistance. The coroutine waits for that, then dashes a fixed distance eased by rollCurve.
 * The dash ends early if a groundLayer surface is one unit ahead. After the counted rolls,
 * RollAttack02 starts one homing roll that FixedUpdateState steers until its timer runs out or it
 * meets such a surface, and then the state switches to attack02State. Fruit triggers press time
 * bombs only when the boss is not chasing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_Attack04 : State<Boss_01>
{
    private Coroutine co;
    private bool isChasing;
    /// <summary>
    /// Lifts the forward obstacle ray half a unit above the boss's position.
    /// </summary>
    private Vector3 m_raycastOffset = Vector3.up * 0.5f;    
    private float perc;
    private bool rollingAttack;
    private int rolls = 3;
    /// <summary>
    /// Progress of the homing roll, from 0 to 1 over rollChaseTime seconds; it also samples the
    /// rollSpeed curve.
    /// </summary>
    private float m_t;    
    private float m_degrees;
    private float m_distanceFactor;
    private float m_speed;
    private float m_sight;

    public override void EnterState()
    {
        owner.lastAttack = Boss_01.M_AttackState.roll;
        // Fraction of pre-health lost, 0 at full, so the roll count and move time move toward y as
        // the boss weakens.
        perc = 1f - ((float)owner.dynPreHealth / (float)owner.startPreHealth);
        rolls = Mathf.RoundToInt(Mathf.Lerp(owner.rollAttacks.x, owner.rollAttacks.y, perc));
        isChasing = true;
        rollingAttack = false;
        if (co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(RollAttack());
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        owner.anim.SetFloat("speed", 0);
        owner.fxRoll.Stop();
        owner.SetRollingMesh(false);
        owner.SetDamageCollider(true);
        owner.defaultCollider.enabled = true;
    }

    public override void UpdateState()
    {
        if (isChasing)
        {
            if (owner.ReachPlayer(owner.rollMinDistance))
            {
                // Wait until is ready for roll
                owner.anim.SetFloat("speed", 0);
                // Clearing the flag both ends chasing in the physics step and releases the
                // coroutine waiting for it.
                isChasing = false;
            }
        }
    }

    public override void FixedUpdateState()
    {
        if (isChasing)
        {
            owner.ChasePlayer();
        }
        if (!rollingAttack) { return; }

        // Lerp clamps the factor, so the turn rate reaches rollTurnMax at rollTurnDistance and
        // beyond. With rollTurnDistance 10 and the player 5 away, the factor is 0.25, a quarter of
        // the way from min to max.
        m_distanceFactor = owner.GetPlayerSqrDistance() / (owner.rollTurnDistance * owner.rollTurnDistance);
        m_degrees = Mathf.Lerp(owner.rollTurnMin, owner.rollTurnMax, m_distanceFactor);
        // The dot product is 1 when facing the player, 0 sideways and negative behind. Lerp clamps
        // negatives to 0, so a player behind the boss gives rollSpeedMin.
        m_sight = Vector3.Dot(owner.transform.forward, owner.GetPlayerFlatDirection());
        m_speed = Mathf.Lerp(owner.rollSpeedMin, owner.rollSpeedMax, m_sight) * owner.rollSpeed.Evaluate(m_t);

        // RotateTowards caps the turn at m_degrees per second for this fixed step.
        owner.rb.MoveRotation(Quaternion.RotateTowards(owner.rb.rotation, Quaternion.LookRotation(owner.GetPlayerFlatDirection()), m_degrees * Time.fixedDeltaTime));
        owner.rb.MovePosition(owner.transform.position + owner.transform.forward * (m_speed * Time.fixedDeltaTime));
        m_t += Time.fixedDeltaTime / owner.rollChaseTime;
        // Clearing rollingAttack stops this steering and lets RollAttack02 finish the roll.
        if (m_t >= 1 || Physics.Raycast(owner.transform.position + m_raycastOffset, owner.transform.forward, 1, owner.groundLayer))
        {
            rollingAttack = false;
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        // Time bombs are pressed only during rolls and the waits between them, not while chasing.
        if (isChasing) { return; }
        if (!other.CompareTag("Fruits")) { return; }
        var fruit = other.GetComponent<GrabbableTimeBomb>();
        if (fruit == null) { return; }
        fruit.Press(owner);
    }

    private IEnumerator RollAttack()
    {
        for (; rolls > 0; rolls--)
        {
            // Parks until UpdateState reports the player within rollMinDistance.
            while (isChasing) { yield return null; }
            owner.SetDamageCollider(false);
            owner.defaultCollider.enabled = false;
            var p0 = owner.rb.position;
            var dir = owner.player.transform.position - p0;
            dir.y = 0;
            // The dash covers rollMoveSize along the flat direction to the player at its start,
            // and does not home.
            var p1 = p0 + dir.normalized * owner.rollMoveSize;
            p1.y = owner.transform.position.y;

            var q0 = owner.rb.rotation;
            var q1 = Quaternion.LookRotation(dir);

            var t = 0f;

            var moveTime = Mathf.Lerp(owner.rollMoveTime.x, owner.rollMoveTime.y, perc);
            owner.SetRollingMesh(true);
            owner.anim.SetTrigger("roll_in");            
            var s = 0f;
            owner.fxRoll.Play();

            // The ray check can end the dash before t reaches 1; the boss then stays where it
            // stopped.
            while (t < 1f && !Physics.Raycast(owner.transform.position + m_raycastOffset, owner.transform.forward, 1, owner.groundLayer))
            {                
                s = owner.rollCurve.Evaluate(t);
                owner.rb.MovePosition(Vector3.Lerp(p0, p1, s));
                owner.rb.MoveRotation(Quaternion.Lerp(q0, q1, s));
                t += Time.deltaTime / moveTime;
                yield return null;
            }
            owner.fxRoll.Stop();
            owner.SetRollingMesh(false);
            owner.anim.SetTrigger("roll_out");
            owner.SetDamageCollider(true);
            owner.defaultCollider.enabled = true;
            yield return new WaitForSeconds(owner.rollRecoveryTime);
            // Chasing resumes only after the recovery wait, and the next roll waits on it again.
            isChasing = true;
        }
        // Storing the new coroutine lets ExitState stop the final roll instead of the finished
        // first loop.
        co = owner.StartCoroutine(RollAttack02());

    }

    private IEnumerator RollAttack02()
    {
        while (isChasing) { yield return null; }
        owner.SetDamageCollider(false);
        owner.defaultCollider.enabled = false;
        owner.fxRoll.Play();
        owner.SetRollingMesh(true);
        owner.anim.SetTrigger("roll_in");
        // m_t is reset before rollingAttack is set, so the physics step starts from the beginning
        // of the speed curve.
        m_t = 0;
        rollingAttack = true;
        while (rollingAttack) { yield return null; }
        owner.fxRoll.Stop();
        owner.SetRollingMesh(false);
        owner.anim.SetTrigger("roll_out");
        owner.SetDamageCollider(true);
        owner.defaultCollider.enabled = true;
        yield return new WaitForSeconds(owner.rollRecoveryTime);
        isChasing = true;
        owner.ChangeState(owner.attack02State);
    }
}
