/*
 * Keeps a shadow projector under this object by raycasting straight down up to 20 units against
 * the layer mask each LateUpdate, falling back to the object's own position on a miss. The
 * projector object is hidden while this component is disabled and shown again when it is enabled.
 */
using UnityEngine;

public class PlayerShadow : MonoBehaviour
{
    public LayerMask layer;
    public Transform projector;
    public float groundOffset = 0.02f;

    private void LateUpdate()
    {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, Vector3.down);
        if (Physics.Raycast(ray, out hit, 20f, layer))
        {
            projector.position = hit.point + Vector3.up * groundOffset;
        }
        else
        {
            projector.position = transform.position;
        }
    }

    private void OnDisable()
    {
        projector.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (projector != null)
        {
            projector.gameObject.SetActive(true);
        }
    }
}
