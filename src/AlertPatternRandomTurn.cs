/*
 * Turns the enemy in place toward a random horizontal direction that changes on a timer, while its
 * navigation agent is held still. OnEnter stops the agent and starts a delay, OnUpdate waits that
 * delay out and then rolls a new direction every timeBetweenRandom seconds and eases toward it,
 * and OnExit releases the agent.
 */
using UnityEngine;
using UnityEngine.AI;

public class AlertPatternRandomTurn : AlertPattern
{
    [SerializeField]  private float turningSpeed = 3f;
    [SerializeField]  private float delay = 1f;
    [SerializeField]  private float timeBetweenRandom = 3f;
    
    private float entryTime = 0f;
    private float randomTime = 0f;

    private Vector3 randomDir;

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        agent.isStopped = true;
        // entryTime is an absolute time, so for delay seconds after entry the enemy keeps its
        // current facing.
        entryTime = Time.time + delay;
        randomDir = transform.forward;
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        agent.isStopped = false;
        agent.SetDestination(transform.position);
    }

    public override void OnUpdate()
    {
        if (entryTime > Time.time) return;

        if(randomTime < Time.time)
        {
            randomDir = Random.onUnitSphere; // normalized!!!
            randomDir.y = 0;

            randomTime = Time.time + timeBetweenRandom;
        }

        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(randomDir), turningSpeed * Time.deltaTime); 
    }
}
