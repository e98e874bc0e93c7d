/*
 * Enemy01 with an attack particle effect, played by the private AttackFx method.
 */
using UnityEngine;

public class EnemyGuard : Enemy01
{
    [Header("•Attack FX")]
    [SerializeField] private ParticleSystem fx_Attack = default;

    public EnemyGuard()
    {

    }

    private void AttackFx()
    {
        fx_Attack.Play();
    }
}
