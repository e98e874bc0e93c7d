/*
 * Damage rules for an enemy that must be made vulnerable before it loses health. ReceiveDamage
 * first moves it to vulnerableState, and only hits that land while it is in that state remove
 * health. Ground slams are ignored while it defends, and non-damaging hits send it to alert. A
 * jump on it plays an animation and may counter, but never changes its state.
 */
using UnityEngine;

public class Enemy02 : EnemyMachine
{
    public Enemy02()
    {

    }

    public override void OnReceiveDamageFromGroundSlam(IKillable attackOwner)
    {
        if (canDefend == true && currentState == defendState)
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
        //PUSH
        else
        {

            if (currentState == defendState)
            {
                return;
            }

            ChangeState(alertState);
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
            // The counter on a jump is tagged ObjectKind.enemy, unlike Enemy01, which uses
            // counterAttack.
            j_killable.ApplyDamage(1, Vector3.up, ObjectKind.enemy);
        }

        if (canDefend == true && currentState == defendState)
        {
            return;
        }
    }

    public void ReceiveDamage()
    {
        // The first hit only switches to vulnerableState; health drops only for hits that land
        // while it is still in that state.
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
