/*
 * Switches a CapsuleCollider between two serialized shapes. Each shape is applied after its own
 * delay through Invoke, so callers can resize the collider a little after the call.
 */
using UnityEngine;

public class CapsuleColliderMover : MonoBehaviour
{
    [Header("Original Collider Configuration")]
    [SerializeField] private float originalDelay = 0.1f;
    [SerializeField] private Vector3 originalCenter = new Vector3(0, 0.5f, 0);
    [SerializeField] private float originalRadius = 0.3f;
    [SerializeField] private float originalHeight = 1.0f;
    /// <summary>
    /// CapsuleCollider.direction is an axis index: 0 is X, 1 is Y, 2 is Z.
    /// </summary>
    [SerializeField] private int originalDirection = 1;
    [Header("Optional Collider Configuration")]
    [SerializeField] private float optionalDelay = 0.1f;
    [SerializeField] private Vector3 optionalCenter = new Vector3(0, 0.5f, 0);
    [SerializeField] private float optionalRadius = 0.3f;
    [SerializeField] private float optionalHeight = 1.0f;
    [SerializeField] private int optionalDirection = 1;

    public void SetOriginalCollider()
    {
        // Invoke looks up the method by its name string, so renaming SetOriginal or SetOptional
        // stops it from running; when both calls are pending, the later one to run wins.
        Invoke("SetOriginal", originalDelay);
    }

    public void SetOptionalCollider()
    {
        Invoke("SetOptional", optionalDelay);
    }

    private void SetOriginal()
    {
        CapsuleCollider col = GetComponent<CapsuleCollider>();
        col.center = originalCenter;
        col.height = originalHeight;
        col.radius = originalRadius;
        col.direction = originalDirection;
    }

    private void SetOptional()
    {
        CapsuleCollider col = GetComponent<CapsuleCollider>();
        col.center = optionalCenter;
        col.height = optionalHeight;
        col.radius = optionalRadius;
        col.direction = optionalDirection;
    }
}
