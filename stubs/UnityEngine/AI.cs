// Stand-in for the engine's navigation: all ground is open, so paths are straight lines and an agent
// walks straight towards its destination at its speed.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        // Nothing blocks a ray on open ground; the hit is the ray's end.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition };
            return false;
        }
    }

    // Walks on the horizontal plane (its height stays) and turns to face where it walks; on arrival
    // the path ends.
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;

        public float speed = 3.5f;
        public int avoidancePriority = 50;
        public bool isStopped;
        public bool hasPath { get; private set; }
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public Vector3 velocity { get; private set; }
        public float remainingDistance { get { return hasPath ? Flat(m_Destination - transform.position).magnitude : 0f; } }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            m_Destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }

        public void Move(Vector3 offset) { transform.position += offset; }

        void Update()
        {
            Vector3 to = Flat(m_Destination - transform.position);
            if (!hasPath || isStopped || Time.deltaTime <= 0f) { velocity = Vector3.zero; return; }
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step)
            {
                transform.position += to;
                ResetPath();
                return;
            }
            Vector3 dir = to.normalized;
            transform.position += dir * step;
            transform.rotation = Quaternion.LookRotation(dir);
            velocity = dir * speed;
        }
    }
}
