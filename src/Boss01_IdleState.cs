/*
 * Idles the boss with speed zero. After wanderTime the boss switches to the run state. If the
 * player comes within attack01Distance before then, it switches to the claw attack instead.
 * Fruit-tagged time bombs that touch the boss are passed to owner.DeflectMushroom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01_IdleState : State<Boss_01>
{
    public Coroutine co;
    public override void EnterState()
    {
        if (co != null)
        { owner.StopCoroutine(co); }
        co = owner.StartCoroutine(Wander());
        // Zero speed stops the locomotion blend while idling.
        owner.anim.SetFloat("speed", 0);
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {
        if (co != null)
        { owner.StopCoroutine(co); }
    }

    public override void UpdateState()
    {
        // Checked every frame, so a close player cuts the wander timer short; ExitState then stops
        // the timer.
        if (owner.ReachPlayer(owner.attack01Distance))
        {
            owner.ChangeState(owner.attack01State);
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Fruits")) { return; }
        var fruit = other.GetComponent<GrabbableTimeBomb>();
        if (fruit == null) { return; }
        owner.DeflectMushroom(fruit);
    }

    private IEnumerator Wander()
    {
        yield return new WaitForSeconds(owner.wanderTime);
        owner.ChangeState(owner.runState);
    }
}
