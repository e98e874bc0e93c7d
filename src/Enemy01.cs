/*
 * Damage rules for a basic enemy state machine. A ground slam is countered, defended or taken,
 * depending on flags and the current state. Other hits either cost health or make the enemy dizzy,
 * and any jump on it sends it to alert unless it is defending. ReceiveDamage removes one health
 * and then chooses the dead, vulnerable or damage state.
 */
using UnityEngine;

public class Enemy01 : EnemyMachine
{
    public Enemy01()
    {

    }

    public override void OnReceiveDamageFromGroundSlam(IKillable attackOwner)
    {
        // A hurtOnTouch enemy counters every ground slam and takes no damage from it.
        if (hurtOnTouch)
        {
            Debug.LogWarning("TODO: Get the owner of groundpound to apply damage");
            attackOwner.ApplyDamage(1, Vector3.zero, ObjectKind.counterAttack);
        }
        else if (canDefend)
        {
            if (debug)
            {
                Debug.Log("Defended attack from Player");
            }

            if (currentState != defendState)
            {
                ChangeState(defendState);
            }
            Debug.Log("Defended attack from Player");
        }
        else if (currentState == patrolState)
        {
            if (canReceiveDamageWhenPatrol)
            {
                ReceiveDamage();
            }
            else
            {
                ChangeState(chaseState);
            }
        }
        else
        {
            ReceiveDamage();
        }
    }

    public override void OnReceiveDamageFromIKillable(ObjectKind kind)
    {
        //DAMAGE
        if ((kind & receiveDamageFrom) != 0)
        {
            ReceiveDamage();
        }
        //PUSH
        else
        {
            if (currentState != defendState)
            {
                ChangeState(dizzyState);
            }
        }
    }

    public override void OnAttackCallback()
    {
        Vector3 direction = activeTarget.position - transform.position;
        for (int i = 0; i < ikillables.Count; i++)
        {
            ikillables[i].ApplyDamage(1, direction.normalized, ObjectKind.enemy);
        }
    }

    public override void OnReceiveJump(Transform j_transform = null, IKillable j_killable = null)
    {
        anim.SetTrigger("receiveJump");

        if (hurtOnTouch)
        {
            j_killable.ApplyDamage(1, Vector3.up, ObjectKind.counterAttack);
        }

        // The counter above still happens for a defending enemy; the defend check only stops the
        // switch to alert.
        if (canDefend == true && currentState == defendState)
        {
            return;
        }

        ChangeState(alertState);
    }


    private void ReceiveDamage()
    {
        Health--;

        // With Health 1 it drops to 0 and goes to deadState; with Health 3 it drops to 2 and goes
        // to the vulnerable or damage state.
        if (Health <= 0)
        {
            ChangeState(deadState);
        }

        else if (canBecomeInvincible)
        {
            ChangeState(vulnerableState);
        }
        else
        {
            ChangeState(damageState);
        }
    }
}
