/*
 * Wanders by choosing a new NavMesh destination every castIntervalMin to castIntervalMax seconds.
 * Candidates are taken castDistance ahead in one of six directions 60 degrees apart: forward
 * first, then the neighbours on each side, then further round until straight behind. Each
 * candidate is jittered onto a circle of castRadius and snapped to the NavMesh. OnEnter restarts
 * the coroutine and OnExit stops it. Update mirrors the agent's path status into public fields for
 * inspection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PatrolPatternWander : PatrolPattern
{
    [SerializeField] private float castIntervalMin = 5f;
    [SerializeField] private float castIntervalMax = 8f;
    [SerializeField] private float castDistance = 3f;
    [SerializeField] private float castRadius = 3f;
    [SerializeField] private LayerMask obstacleLayer;
    [Space(8)] public NavMeshPathStatus myStatus;
    public bool hasPath;

    const int castInCircleSteps = 6;
    private List<Quaternion> stepsDir = new List<Quaternion>();
    /// <summary>
    /// With 60-degree steps this order tries 0, 60, 300, 120, 240 and finally 180 degrees.
    /// </summary>
    private List<int> indexOrder = new List<int>() { 0, 1, 5, 2, 4, 3 };
    private Coroutine co = null;


    // Start is called before the first frame update
    void Start()
    {
        // Six steps give 60 degrees between directions.
        float angle = 360f / castInCircleSteps;

        for (int i = 0; i < castInCircleSteps; i++)
        {
            stepsDir.Add(Quaternion.AngleAxis(i * angle, Vector3.up));
        }
    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        if (co != null) StopCoroutine(co);
        co = StartCoroutine(SetRandomPoint());
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        if (co != null) StopCoroutine(co);
    }

    private void Update()
    {
        if (agent == null) return;

        myStatus = agent.pathStatus;
        hasPath = agent.hasPath;
    }

    IEnumerator SetRandomPoint()
    {
        Vector3 destination = Vector3.zero;

        while(agent.isActiveAndEnabled)
        {
            yield return new WaitForSeconds(Random.Range(castIntervalMin, castIntervalMax));

            int tries = 0;
            do
            {
                yield return null;

                // Each failed sample waits a frame before the next direction is tried; if all of
                // them fail, destination holds the position returned by the last failed try.
                while (tries < castInCircleSteps)
                {
                    if (GetRandomPointOnNavMesh(tries++, out destination)) break;
                    else yield return null;
                }

                agent.ResetPath();

                agent.SetDestination(destination);

                while (agent.pathPending) yield return null;


            } while (tries < castInCircleSteps && agent.pathStatus != NavMeshPathStatus.PathComplete);

            tries = 0;
        }
    }

    Vector3 GetRandomPointAround(Vector3 center, float radius)
    {
        // Normalizing puts the offset on the circle's edge, exactly castRadius from the center,
        // not inside it.
        Vector2 randomSphere = (Random.insideUnitCircle.normalized * radius);
        center.x += randomSphere.x;
        center.z += randomSphere.y;

        return center;
    }

    bool GetRandomPointOnNavMesh(int tryIndex, out Vector3 result)
    {
        NavMeshHit hit;
        // Rotating forward by the step angle and scaling by castDistance gives the circle center:
        // try 1 uses 60 degrees about the up axis, 3 units out by default.
        Vector3 randomPoint = stepsDir[indexOrder[tryIndex]] * transform.forward * castDistance + transform.position;
        randomPoint = GetRandomPointAround(randomPoint, castRadius);

        // The jittered point must lie within 1 unit of the NavMesh, or this try fails.
        if (NavMesh.SamplePosition(randomPoint, out hit, 1f, NavMesh.AllAreas))
        {
            result = hit.position;
            return true;
        }
        else
        {
            result = transform.position;
            return false;
        }
    }

    private void DrawPath(NavMeshPath path)
    {
        // Draws each corner-to-corner segment in black for 2 seconds; a path with fewer than two
        // corners has no segment.
        if (path.corners.Length < 2) return;

        for (int i = 0; i < path.corners.Length - 1; i++)
        {
            Debug.DrawLine(path.corners[i], path.corners[i + 1], Color.black, 2);
        }
    }
}
