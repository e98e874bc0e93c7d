/*
 * Keeps the object's collider and optional renderer off until PowerUpManager raises OnVisionStart,
 * turns both on then, and turns them off again on OnVisionEnd.
 */
using UnityEngine;

public class InvisibleSurfaceCollider : MonoBehaviour
{
    Collider col;
    Renderer rend;

    private void Start()
    {
        col = GetComponent<Collider>();
        rend = GetComponent<Renderer>();

        col.enabled = false;
        if (rend != null)
            rend.enabled = false;

        PowerUpManager.OnVisionStart += EnableCollider;
        PowerUpManager.OnVisionEnd += DisableCollider;
    }

    /// <summary>
    /// The events are static, so without unsubscribing they would keep calling into this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        PowerUpManager.OnVisionStart -= EnableCollider;
        PowerUpManager.OnVisionEnd -= DisableCollider;
    }

    void EnableCollider()
    {
        col.enabled = true;
        if (rend != null)
            rend.enabled = true;
    }

    void DisableCollider()
    {
        col.enabled = false;
        if (rend != null)
            rend.enabled = false;
    }
}
