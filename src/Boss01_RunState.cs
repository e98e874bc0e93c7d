/*
 * Chases the player for a random time taken from chasingTimeVariation. The physics step moves the
 * boss, and each frame counts the timer down. When the timer runs out the boss calls ChooseAttack,
 * and reaching attack01Distance switches it to the claw attack. A player hit while this state is
 * active sends the boss to the bomb attack. The callback is removed on exit. Touching time bombs
 * are deflected.
 */
using UnityEngine;

public class Boss01_RunState : State<Boss_01>
{
    private float m_chasingTime;    
    public override void EnterState()
    {
        m_chasingTime = Utils.GetRandomInXYRange(owner.chasingTimeVariation);
        PlayerMaster.OnDamageCallback += StopState;
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        owner.anim.SetFloat("speed", 0);
        PlayerMaster.OnDamageCallback -= StopState;
    }

    public override void UpdateState()
    {
        m_chasingTime -= Time.deltaTime;
        // The timer is checked first, so when both conditions hold in one frame, ChooseAttack
        // wins.
        if (m_chasingTime < 0)
        {
            owner.ChooseAttack();
            return;
        }
        if (owner.ReachPlayer(owner.attack01Distance))
        {
            owner.ChangeState(owner.attack01State);
        }
    }
    public override void FixedUpdateState()
    {
        owner.ChasePlayer();
    }

    public override void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Fruits")) { return; }
        var fruit = other.GetComponent<GrabbableTimeBomb>();
        if (fruit == null) { return; }
        owner.DeflectMushroom(fruit);
    }

    private void StopState() => owner.ChangeState(owner.attack02State);
}
