/*
 * Ground pound. Entry turns off gravity, zeroes velocity, raises friction and starts the trail,
 * then 0.15 s must pass. After that, each physics step sphere-casts just below the clone. On a hit
 * it snaps to the ground, presses anything there, plays the impact effect, camera shake and sound,
 * and switches to the dead state 0.2 s later. Without a hit it moves down at groundPoundSpeed per
 * second.
 */
using UnityEngine;

public class RaccooCloneGroundSlamState : State<RaccooCloneMaster>
{
    /// <summary>
    /// The cast starts 0.5 above the pivot and travels 0.5 down, so it sweeps from half a unit up
    /// down to pivot height, widened by the sphere radius.
    /// </summary>
    Vector3 m_castOffset = Vector3.up * 0.5f;
    float m_castDistance = 0.5f;
    RaycastHit m_hit;
    bool finalMove;
    public float entryTime;
    public RaccooCloneGroundSlamState() { }

    public override void EnterState()
    {
        owner.sc.UseGravity(false);
        owner.ResetControllerVelocities();
        owner.sc.friction = 1;

        owner.anim.SetBool("onPound", true);
        entryTime = Time.time;
        finalMove = false;
        owner.fxPoundTrail.Play();
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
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
        if(Time.time < entryTime + 0.15f)
        {
            return;
        }

        if (finalMove)
        {
            if(Time.time < entryTime + 0.2f)
            {
                return;
            }

            owner.ChangeState(owner.deadState);
            return;
        }

        if (Physics.SphereCast(owner.transform.position + m_castOffset, owner.groundPoundRadius, Vector3.down, out m_hit, m_castDistance, owner.groundPoundLayer, QueryTriggerInteraction.Ignore))
        {
            owner.transform.position = m_hit.point + Vector3.up * 0.03f;
            owner.CastForPressables(m_hit.point);
            owner.fxGroundPound.transform.position = m_hit.point + Vector3.up * 0.135f;
            owner.fxGroundPound.Play();
            CameraShake.main.SmallShake(owner.transform);

            owner.PlayGroundPoundSfx();
            finalMove = true;
            // entryTime is reset so that the 0.2 s wait counts from the impact, not from entry.
            entryTime = Time.time;
        } else
        {
            owner.sc.RawMove(Vector3.down * owner.groundPoundSpeed * Time.fixedDeltaTime);
        }
    }
}
