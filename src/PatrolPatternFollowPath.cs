/*
 * Patrols the child transforms of pathGroup, starting at the point nearest the enemy's start. In
 * agent mode, the NavMeshAgent walks to each point and a new destination is chosen once the
 * remaining distance falls to minDistance. In raw mode, the enemy is pushed along its facing and
 * steered toward the point. On arrival, GetPointBehaviour lets a PatrolPathPoint set a wait and
 * possibly flip the direction, and then CheckNextIndex advances or reverses the index. lastWait is
 * the shared absolute time before which movement is held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class PatrolPatternFollowPath : PatrolPattern
{
    public enum Dir { forward, back }

    [SerializeField] private Transform pathGroup = null;
    [SerializeField] private Dir direction;
    [SerializeField] private bool useNavMeshAgent = true;
    [SerializeField] private float moveSpeed = 0.8f;
    [SerializeField] private float animSpeed = 0.3f;
    [SerializeField] private float turningSpeed = 1.6f;
    [SerializeField] private float minDistance = 1f;
    [SerializeField] private float startDelay = 0f;
    [SerializeField] private bool loopingPath = true;

    int index = 0;
    Animator anim = null;
    List<Transform> path = new List<Transform>();
    float lastWait = 0f;

    public void Start()
    {
        anim = GetComponent<Animator>();
        foreach (Transform item in pathGroup) path.Add(item);

        GetClosestPoint();
        lastWait = Time.time + startDelay;
    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        agent.isStopped = !useNavMeshAgent;
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        agent.isStopped = false;
        agent.SetDestination(transform.position);
    }

    public override void OnUpdate()
    {
        if (useNavMeshAgent) NavMeshMove();
        else RawMove();

    }

    private void NavMeshMove()
    {
        // Stopping the agent while lastWait lies ahead holds it in place without clearing its
        // path.
        agent.isStopped = lastWait > Time.time;
        // While the agent is still farther than minDistance from its current point, it keeps
        // walking and no new point is chosen.
        if (agent.hasPath && agent.remainingDistance > minDistance) return;

        GetPointBehaviour();

        CheckNextIndex();

        agent.SetDestination(path[index].position);
    }

    private void RawMove()
    {
        if (lastWait > Time.time) return;

        anim.SetFloat("speed", animSpeed);

        Vector3 dir = path[index].position - transform.position;
        dir.y = 0;

        agent.Move(transform.forward * moveSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), turningSpeed * Time.deltaTime);

        if (Vector3.Distance(transform.position, path[index].position) < minDistance)
        {
            GetPointBehaviour();

            CheckNextIndex();
        }
    }

    

    void CheckNextIndex()
    {
        switch (direction)
        {
            case Dir.forward:
                index++;
                if (index > path.Count - 1)
                {
                    if (loopingPath) index = 0;
                    else
                    {
                        direction = Dir.back;
                        // With four points moving forward on a non-looping path, index 4 is past
                        // the end, so the direction turns back and the index becomes 2, which
                        // avoids visiting the last point twice.
                        index = path.Count - 2;
                    }
                }
                break;
            case Dir.back:
                index--;
                if (index < 0)
                {
                    if (loopingPath) index = path.Count - 1;
                    else
                    {
                        direction = Dir.forward;
                        // This mirrors the forward case: reversing at the start resumes at index
                        // 1.
                        index = 1;
                    }
                }
                break;
        }
    }

    
    void GetClosestPoint()
    {
        float minDist = float.PositiveInfinity;
        int targetIndex = 0;
        float targetLenght = 0;

        for (int i = 0; i < path.Count; i++)
        {
            // Squared distance is enough for comparing. Ties keep the earlier index, and an empty
            // path leaves index 0.
            targetLenght = (path[i].position - transform.position).sqrMagnitude;
            if (targetLenght < minDist)
            {
                minDist = targetLenght;
                targetIndex = i;
            }
        }

        index = targetIndex;
    }

    void GetPointBehaviour()
    {
        PatrolPathPoint patrolPoint = path[index].GetComponent<PatrolPathPoint>();
        // Points with no PatrolPathPoint, or with an inactive one, are passed without a wait or a
        // direction change.
        if (patrolPoint == null || !patrolPoint.isActive) return;

        patrolPoint.ApplyPointBehaviour(ref lastWait, ref direction);
    }
    
}
