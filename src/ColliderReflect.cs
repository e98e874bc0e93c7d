/*
 * Moves the capsule by keyboard input each frame, then pushes it back out of any walkable-layer
 * colliders it now overlaps. Update applies the move and stores how far the object travelled since
 * the last LateUpdate in deltaPos. LateUpdate, which Unity runs after every Update in the same
 * frame, reads deltaPos to size the push-out and then resets lastPos.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
public class ColliderReflect : MonoBehaviour {
    [SerializeField] LayerMask walkable = default;
    [SerializeField] private float speed = 5;

    private CapsuleCollider _collider;
    private Vector3 lastPos, deltaPos;

    private void Start () {
        _collider = GetComponent<CapsuleCollider>();
        lastPos = transform.position;
    }

    private void Update() {
        // Measures this frame's input move, so the push-out in LateUpdate is as long as it.
        transform.position += GetInput() * speed * Time.deltaTime;
        deltaPos = transform.position - lastPos;
    }

    private void LateUpdate() {
        Vector3 direction;
        float distance;

        Collider[] hitColliders = new Collider[32];
        // Both points are sphere centres along the transform's up axis; with height 2 and radius
        // 0.5 they sit 0.5 and 1.5 above the position.
        Vector3 capsuleBottom = _collider.transform.position + _collider.transform.up * _collider.radius;
        Vector3 capsuleTop = _collider.transform.position + _collider.transform.up * (_collider.height - _collider.radius);

        Vector3 pushOut = Vector3.zero;
        // The buffer holds 32 entries, so any overlaps beyond that are not returned and get no
        // push-out.
        int result = Physics.OverlapCapsuleNonAlloc(capsuleBottom, capsuleTop, _collider.radius, hitColliders, walkable);

        for (int i = 0; i < result; i++) {
            if (Physics.ComputePenetration(
                _collider, _collider.transform.position, _collider.transform.rotation,
                hitColliders[i], hitColliders[i].transform.position, hitColliders[i].transform.rotation, out direction, out distance))
            {
                // Each vector would separate the capsule from one collider on its own; adding them
                // gives one combined escape direction.
                pushOut += direction * distance;
                Debug.DrawRay(transform.position + _collider.center, direction * distance, Color.blue);
            }
        }

        // The push takes only the summed direction, scaled to this frame's move length; with no
        // overlap the normalized zero adds nothing.
        transform.position += pushOut.normalized * (deltaPos.magnitude);
        Debug.DrawLine(capsuleBottom, capsuleTop, Color.red);
        Debug.DrawRay(transform.position + _collider.center, pushOut, Color.yellow);
        // Storing the position after the push means the next frame's deltaPos covers only that
        // frame's input move.
        lastPos = transform.position;
    }

    private Vector3 GetInput() {
        return new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
    }
}
