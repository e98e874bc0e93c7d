/*
 * Damage rules for an enemy whose ground-slam damage only counts while it is vulnerable. A
 * matching hit first makes it vulnerable, and a further hit while vulnerable costs one health and
 * chooses the dead, vulnerable or damage state. Defending blocks all of this.
 */
using UnityEngine;

public class Enemy03 : EnemyMachine
{
    public Enemy03()
    {

    }

    public override void OnReceiveDamageFromGroundSlam(IKillable attackOwner)
    {
        if (currentState != vulnerableState)
        {
            return;
        }

        ReceiveDamage();
    }

    public override void OnReceiveDamageFromIKillable(ObjectKind kind)
    {
        //DAMAGE
        if ((kind & receiveDamageFrom) != 0)
        {
            ReceiveDamage();
        }
    }

    public override void OnAttackCallback()
    {
        // Each attack callback nudges it 0.1 units forward instead of damaging targets.
        transform.position = transform.position + (transform.forward * 0.1f);
    }

    private void ReceiveDamage()
    {
        if (canDefend == true && currentState == defendState)
        {
            return;
        }

        if (currentState != vulnerableState)
        {
            ChangeState(vulnerableState);
        }
        else
        {
            Health--;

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
}
