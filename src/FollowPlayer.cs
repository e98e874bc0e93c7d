/*
 * Each LateUpdate casts a sphere of the given radius down up to 20 units from this object's
 * position plus castOffset, against the layer mask. It sets the projector just above the hit
 * point, or at this object itself on a miss.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    //Shadow caster
    [Header("Shadow caster")]
    public LayerMask layer;
    public Transform projector;
    public Vector3 castOffset;
    public Vector3 offset = Vector3.up;
    public float groundOffset = 0.02f;
    public float radius = 0.15f;

    private void LateUpdate()
    {
        RaycastHit hit;
        if (Physics.SphereCast(transform.position + castOffset, radius, Vector3.down, out hit, 20f, layer))
        {
            projector.position = hit.point + Vector3.up * groundOffset;
        }
        else
        {
            projector.position = transform.position;
        }
    }
}
