/*
 * Chases the player by steering the agent toward a predicted point ahead of the player instead of
 * its current position. OnFixedUpdate estimates the player's horizontal velocity from the position
 * change since the last step, smooths it and projects it forward. OnUpdate snaps that prediction
 * onto the NavMesh and makes it the destination. When no complete path exists, it falls back to
 * the NavMesh raycast hit. OnEnter resets the tracked positions, so the first velocity estimate is
 * zero.
 */
using UnityEngine;
using UnityEngine.AI;

public class ChasePatternSeekPlayer : ChasePattern
{
    [SerializeField] private bool debug = false;
    [SerializeField] private float predictionFactor = 25f;
    [SerializeField] private float predictionVariation = 8f;
    [SerializeField] private Vector2 smoothTimeVariation = new Vector2(0.5f, 1f);

    private Transform target;
    private Vector3 targetLastPos;
    private Vector3 targetFuturePos;
    private NavMeshPath path;
    private float smoothTime;
    private Vector3 smoothVel;
    private Vector3 refVel;


    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
        path = new NavMeshPath();

        // Each instance shifts its prediction factor by up to half the variation either way, so
        // with 25 and 8 it lands between 21 and 29.
        predictionFactor += (Random.value - 0.5f) * predictionVariation;
        smoothTime = Utils.GetRandomInXYRange(smoothTimeVariation);
    }

    public override void SetTarget(Transform _target)
    {
        target = _target;
    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        targetLastPos = target.position;
        targetFuturePos = target.position;
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        
    }

    public override void OnUpdate()
    {
        // If no NavMesh point lies within 2 units of the prediction, the destination stays
        // unchanged this frame.
        if (NavMesh.SamplePosition(targetFuturePos, out NavMeshHit samplePoint, 2f, NavMesh.AllAreas))
        {
            if (NavMesh.CalculatePath(transform.position, samplePoint.position, NavMesh.AllAreas, path))
            {
                if (path.status != NavMeshPathStatus.PathComplete)
                {
                    // NavMesh.Raycast returns true when it stops at a boundary before the sample
                    // point, so the agent heads for the farthest reachable spot on the straight
                    // line.
                    if (NavMesh.Raycast(transform.position, samplePoint.position, out NavMeshHit navHit, NavMesh.AllAreas))
                    {
                        agent.SetDestination(navHit.position);
                        Debug.DrawRay(navHit.position, Vector3.up * 2f, Color.red);
                        return;
                    }
                }
            }
            agent.SetDestination(samplePoint.position);
            Debug.DrawRay(samplePoint.position, Vector3.up * 2f, Color.red);
        }
    }

    public override void OnFixedUpdate()
    {
        // Inside FixedUpdate, Unity reports the fixed step as Time.deltaTime.
        Vector3 velocity = (target.position - targetLastPos) / Time.deltaTime;
        velocity.y = 0;

        smoothVel = Vector3.SmoothDamp(smoothVel, velocity, ref refVel, smoothTime);

        // With factor 25 and a 0.02 s step, the point lies 0.5 seconds of smoothed velocity ahead.
        // Its y is pinned to the enemy's height before sampling.
        targetFuturePos = target.position + smoothVel * (predictionFactor * Time.deltaTime);
        targetFuturePos.y = transform.position.y;

        targetLastPos = target.position;
    }

    void OnDrawGizmos()
    {
        if (!debug) return;

        Color c = Color.red;
        c.a = 0.7f;
        Gizmos.color = c;
        Gizmos.DrawSphere(targetFuturePos, 0.25f);
    }
}
