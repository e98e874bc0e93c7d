/*
 * Contract for taking damage, given an amount, a direction and the ObjectKind that caused it.
 */
using UnityEngine;

public interface IKillable
{
    void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind);
}
