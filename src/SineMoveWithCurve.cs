/*
 * Moves the object back and forth along a direction around its starting local position, running a
 * triangle wave through the curve every frame after Update.
 */
using UnityEngine;

public class SineMoveWithCurve : MonoBehaviour
{
    [Header("•Movement")]
    [SerializeField]
    private float distance = 0.25f;
    [SerializeField]
    private float frequency = 1;
    [SerializeField]
    private Vector3 direction = Vector2.up;
    [SerializeField]
    private AnimationCurve curve = new AnimationCurve(new Keyframe(-1, -1), new Keyframe(1, 1));

    [SerializeField]
    private float phase;
    [SerializeField]
    private bool localSpace = true;

    private Vector3 initPos;

    void Start()
    {
        initPos = transform.localPosition;
        if (localSpace)
        {
            direction = transform.localRotation * direction;
        }
    }

    private void LateUpdate()
    {
        // For non-negative input this is a triangle wave in [-1, 1] with period 4: input 0 gives
        // 1, 1 gives 0, 2 gives -1, 3 gives 0.
        float t = Mathf.Abs((Time.time * frequency + phase) % 4 - 2) - 1;
        var pos = direction * curve.Evaluate(t) * distance;
        transform.localPosition = initPos + pos;
    }

}
