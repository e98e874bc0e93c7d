/*
 * Alert behaviour that holds the NavMesh agent still for a delay. After that it moves the agent
 * forward each frame while turning it toward its own right side, so it sweeps in a circle until
 * the state exits.
 */
using UnityEngine;
using UnityEngine.AI;

public class AlertPatternCirclularSearch : AlertPattern
{
    [SerializeField] private float alertSpeed = 0.4f;
    [SerializeField] private float turningSpeed = 3;
    [SerializeField] private float delay = 1;


    private float entryTime;

    public AlertPatternCirclularSearch()
    {

    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        agent.isStopped = true;
        entryTime = Time.time + delay;
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        agent.isStopped = false;
        agent.SetDestination(transform.position);
    }

    public override void OnUpdate()
    {
        //delay
        if (entryTime > Time.time) return;

        agent.Move(transform.forward * alertSpeed * Time.deltaTime);
        // Each frame the rotation blends toward facing transform.right, so forward keeps turning
        // and the forward Move bends into a circle.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(transform.right), turningSpeed * Time.deltaTime);
    }
}
