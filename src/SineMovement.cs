/*
 * Moves the object along a direction around its starting local position using a sine or cosine of
 * time.
 */
using UnityEngine;

public class SineMovement : MonoBehaviour
{
    [SerializeField]
    private fac basedOn;

    [Header("•Movement")]
    [SerializeField]
    private float distance = 0.25f;
    [SerializeField]
    private float frequency = 1;
    [SerializeField]
    private Vector3 direction = Vector2.up;

    private Vector3 initPos;

    private enum fac { sin, cos }

    void Start()
    {
        initPos = transform.localPosition;
    }

    private void LateUpdate()
    {
        // One full cycle takes 2 / frequency seconds, e.g. 2 seconds at frequency 1; distance sets
        // the peak offset.
        var pos = basedOn == fac.sin ?
            direction * Mathf.Sin(Time.time * frequency * Mathf.PI) * distance :
            direction * Mathf.Cos(Time.time * frequency * Mathf.PI) * distance;
        transform.localPosition = initPos + pos;


    }
}
