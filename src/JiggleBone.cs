/*
 * Simulates a springy bone. Each LateUpdate, a dynamic point is pulled toward a goal that lies
 * targetDistance along the parent-rotated boneDirection. Stiffness, gravity, mass and bounciness
 * shape its velocity, and the bone is then aimed at the point using masterParent's up vector. The
 * update is skipped while the game is paused, and gizmos draw the direction and the dynamic point
 * when debug is on.
 */
using UnityEngine;

public class JiggleBone : MonoBehaviour {
    [Header("Bone Setup")]
    public Transform masterParent;
    public Vector3 boneDirection = Vector3.forward;
    public Vector3 boneEulerOffset;
    public float targetDistance = 1f;
    [HideInInspector] public Vector3 dynamicPos;
    Vector3 force;
    Vector3 accel;

    [Header("Jiggle Setup")]
    [SerializeField, Range(0, 5)] float bounciness = 0.4f;
    [SerializeField, Range(0, 1)] float stiffness = 0.2f;
    [SerializeField, Range(0, 10)] float mass = 1f;
    [SerializeField] float gravity = 0.2f;

    public bool debug = true;
    Vector3 vel = Vector3.zero;

    void Awake() {
        // Starting the point on the goal means the first frame applies no spring force.
        dynamicPos = transform.position + transform.parent.rotation * boneDirection * targetDistance;
    }

    private void LateUpdate( ) {
        if ( GameMaster.main != null && GameMaster.main.isPaused ) {
            return;
        }
        Vector3 goalPos = transform.position + transform.parent.rotation * boneDirection * targetDistance;

        force = (goalPos - dynamicPos) * stiffness;
        // Gravity uses the fixed timestep rather than the frame time, so its pull is the same
        // amount every frame.
        force.y -= gravity * Time.fixedDeltaTime;
        accel = force / mass;
        vel += accel * bounciness;
        // Velocity builds up with no damping term. Example: stiffness 0.2 with a 1-unit offset
        // gives a force of 0.2; with mass 1 and bounciness 0.4, vel gains 0.08, so the point moves
        // 0.28.
        dynamicPos += vel + force;

        Vector3 direction = dynamicPos - transform.position;
        // This guards LookRotation against a zero-length direction.
        if (direction.sqrMagnitude > 0) {
            transform.rotation = Quaternion.LookRotation(direction, masterParent.up) * Quaternion.Euler(boneEulerOffset);
        }
    }

    private void OnDrawGizmos( ) {
        if ( !debug ) {
            return;
        }

        Color temp = Color.yellow;
        Debug.DrawRay(
            transform.position,
            transform.rotation * boneDirection * 0.2f, new Color(0.0f, 0.0f, 1.0f, 1.0f)
        );
        Gizmos.color = temp;
        Gizmos.DrawSphere(dynamicPos, 0.02f);
        temp = Color.black;
        temp.a = 0.2f;
        Gizmos.color = temp;
        Gizmos.DrawLine(dynamicPos, transform.position);
    }
}
