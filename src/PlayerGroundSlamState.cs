/*
 * Ground pound. Entry stops gravity and velocity, then FixedUpdateState holds still for 0.15 s
 * before driving the body straight down at groundPoundSpeed. When the downward sphere cast hits,
 * the player is snapped onto the hit point, pressables and effects fire, finalMove is set and
 * entryTime restarted. 0.2 s later the state bounces to jumping off an enemy or goes to idle.
 * m_hit carries the landing hit between ticks.
 */
using UnityEngine;

public class PlayerGroundSlamState : State<PlayerMaster>
{
    public float entryTime;
    /// <summary>
    /// The cast starts 0.5 above the player and sweeps 0.5 down, so it reaches the player's
    /// position plus the sphere radius.
    /// </summary>
    Vector3 m_castOffset = Vector3.up * 0.5f;
    float m_castDistance = 0.5f;
    RaycastHit m_hit;
    bool finalMove;

    public override void EnterState()
    {
        owner.sc.UseGravity(false);
        owner.ResetControllerVelocities();
        owner.sc.friction = 1f;
        owner.anim.SetBool("onPound", true);
        entryTime = Time.time;
        finalMove = false;
        owner.fxPoundTrail.Play();
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        owner.sc.UseGravity(true);
        owner.anim.SetBool("onPound", false);
        owner.StartCoroutine("BusyInterval", owner.actionInterval);
        owner.fxPoundTrail.Stop();
    }

    public override void UpdateState()
    {
        owner.sc.DampInertia(0);
    }

    public override void FixedUpdateState()
    {
        if (Time.time < entryTime + 0.15f)
        {
            return;
        }
        if (finalMove)
        {
            if(Time.time < entryTime + 0.2f)
            {
                return;// wait time small shake
            }
            // Uses the collider stored in m_hit at impact.
            if (m_hit.collider.CompareTag("Enemy"))
                owner.ChangeState(owner.jumpingState);
            else
                owner.ChangeState(owner.idleState);
            return;
        }

        if (Physics.SphereCast(owner.transform.position + m_castOffset, owner.groundPoundRadius, Vector3.down, out m_hit, m_castDistance, owner.groundPoundLayer, QueryTriggerInteraction.Ignore))
        {
            // Lifts 0.03 above the hit so the body rests just on the surface.
            owner.transform.position = m_hit.point + Vector3.up * 0.03f;
            owner.CastForPressables(m_hit.point);
            owner.fxGroundPound.transform.position = m_hit.point + Vector3.up * 0.135f;
            owner.fxGroundPound.Play();
            Singleton<CameraShake>.main.SmallShake(owner .transform);
            owner.PlayGroundPoundSfx();
            finalMove = true;
            // Restarting entryTime makes the 0.2 s wait count from the impact.
            entryTime = Time.time;
        }
        else
            owner.sc.RawMove(Vector3.down * owner.groundPoundSpeed * Time.fixedDeltaTime);
    }
}
