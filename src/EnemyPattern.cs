/*
 * Base for enemy behaviours: Setup hands in the shared NavMeshAgent, and the virtual OnEnter,
 * OnExit and OnUpdate hooks do nothing until overridden. ChasePattern adds target and fixed-step
 * hooks, while the other subclasses only mark the role.
 */
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class EnemyPattern : MonoBehaviour
{
    protected NavMeshAgent agent;

    public void Setup(NavMeshAgent _agent)
    {
        agent = _agent;
        // Integer Random.Range excludes the maximum, so the priority falls in 1 to 99.
        agent.avoidancePriority = Random.Range(1, 100);
    }

    public virtual void OnEnter(State<EnemyMachine> lastState = null)
    {

    }

    public virtual void OnExit(State<EnemyMachine> nextState = null)
    {

    }

    public virtual void OnUpdate()
    {

    }
}
public class PatrolPattern : EnemyPattern { }

public class ChasePattern : EnemyPattern
{
    public virtual void SetTarget(Transform target)
    {

    }

    public virtual void OnFixedUpdate()
    {

    }
} 

public class AlertPattern : EnemyPattern { }

public class AttackPattern : EnemyPattern { }
