/*
 * Rolls a rigidbody by torque toward whatever stands on it. Riders are tracked through the
 * jump-landing and leave-ground callbacks. Each LateUpdate flattens the offset from the riders'
 * centre to this object and turns it 90 degrees about the vertical into rotation. Each FixedUpdate
 * damps a velocity vector, applies it as torque, then accelerates it along rotation while anyone
 * is on top.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlatformRollSphereRigidbody : MonoBehaviour, IReceiveJumpCallback, ILeaveGroundCallback
{
    [SerializeField]
    private Rigidbody rb;
    [Header("•Rotation")]
    [SerializeField]
    private float damp = 0.2f;
    [SerializeField]
    private float accel = 1f;

    [Header("•Move Force")]
    [SerializeField]
    private float moveForce = 1f;



    private Vector3 velocity = Vector3.zero;
    private Vector3 direction = Vector3.zero;
    private Vector3 rotation = Vector3.zero;

    private List<Transform> objectsOver = new List<Transform>();
    void Start()
    {
        if (rb == null)
        {
            rb = transform.GetComponent<Rigidbody>();
        }
    }

    void OnEnable()
    {
        // Re-running Start on enable resolves rb again if it is still unset; the null check makes
        // the repeat harmless.
        Start();
    }

    public void OnReceiveJump(Transform j_transform = null, IKillable j_killable = null)
    {
        if (!objectsOver.Contains(j_transform))
            objectsOver.Add(j_transform);
    }

    public void OnLeaveGround(Transform j_transform = null)
    {
        if (objectsOver.Contains(j_transform))
            objectsOver.Remove(j_transform);
    }

    Vector3 GetMiddlePoint()
    {
        if (objectsOver.Count == 0)
            return transform.position;

        if (objectsOver.Count == 1)
            return objectsOver[0].position;

        // The result is the centre of the box enclosing all riders, not their average: riders at x
        // = 0, 1 and 4 give 2, not 1.67.
        Bounds bounds = new Bounds(objectsOver[0].position, Vector3.zero);
        for (int i = 0; i < objectsOver.Count; i++)
        {
            bounds.Encapsulate(objectsOver[i].position);
        }

        return bounds.center;
    }

    void LateUpdate()
    {
        direction = transform.position - GetMiddlePoint();
        direction.y = 0;
        // (x, z) becomes (-z, x), a 90 degree turn in the horizontal plane, so the offset becomes
        // a torque axis perpendicular to it; an offset of (1,0,0) yields (0,0,1).
        direction = new Vector3(-direction.z, 0, direction.x);

        rotation = direction;

        // Pressing U also triggers StartTorque.
        if (Input.GetKeyDown(KeyCode.U))
        {
            StartTorque();
        }
    }

    public void StartTorque()
    {
        rb.AddTorque(Vector3.up * 3, ForceMode.VelocityChange);
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so with damp 0.2 and a 0.02
        // step each step removes 0.4% of velocity. The vertical part is always cleared.
        velocity -= velocity * (damp * Time.deltaTime);
        velocity.y = 0;
        Move();

        if (objectsOver.Count == 0) { return; }

        velocity += rotation * (accel * Time.fixedDeltaTime);
    }

    void Move()
    {
        float value = moveForce * Time.fixedDeltaTime;
        // The applied change is velocity times moveForce times the step squared; with moveForce 1
        // and a 0.02 step, that is velocity x 0.0004 per physics step.
        rb.AddTorque(velocity * (value * Time.fixedDeltaTime), ForceMode.VelocityChange);
    }
}
