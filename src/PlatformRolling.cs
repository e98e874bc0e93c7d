/*
 * Tilts a platform about one local axis toward whoever stands on it and optionally slides its
 * parent along with the tilt. Riders are tracked by the jump and leave-ground callbacks, and
 * LateUpdate turns the horizontal offset from their centre into a local-space rotation direction.
 * FixedUpdate keeps only the chosen axis of velocity, damps it, blocks it at the left and right
 * limits, rotates by it, moves the parent, and then accelerates it while someone is on top.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformRolling : MonoBehaviour, IReceiveJumpCallback, ILeaveGroundCallback
{
    /// <summary>
    /// none leaves the parent still, velocity scales the slide by moveValue per fixed step, and
    /// radius treats moveValue as a rolling radius.
    /// </summary>
    public enum MoveType
    {
        none,
        velocity,
        radius,
    }

    [Header("•Move")]
    [SerializeField]
    private MoveType move;
    [SerializeField]
    private Transform limitLeft;
    [SerializeField]
    private Transform limitRight;
    private Transform parent;

    [Header("•Axis")]
    [SerializeField]
    private Axis onAxis = Axis.z;

    [Header("•Rotation")]
    [SerializeField]
    private float damp = 0.2f;
    [SerializeField]
    private float accel = 1f;
    [SerializeField]
    private float moveValue = 1f;

    [Header("•Limits")]
    [SerializeField]
    private bool useLimits = true;

    /// <summary>
    /// Rotation speed in degrees per second about the platform's local axes, since transform.Rotate
    /// defaults to self space.
    /// </summary>
    public Vector3 velocity = Vector3.zero;
    private Vector3 direction = Vector3.zero;
    private Vector3 rotation = Vector3.zero;

    private List<Transform> objectsOver = new List<Transform>();
    void Start()
    {
        parent = transform.parent;

        // If either marker is missing, limits are switched off, so FixedUpdate never reads a null
        // marker.
        if (useLimits)
        {
            if (limitLeft == null || limitRight == null)
            {
                useLimits = false;
            }
        }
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
        direction = new Vector3(-direction.z, 0, direction.x);

        // Converted to local axes because the velocity built from it is applied with a self-space
        // Rotate.
        rotation = transform.InverseTransformDirection(direction);
    }

    void FixedUpdate()
    {
        // Axis.z maps to forward, Axis.x to right and any other value to up; Scale then zeroes the
        // other components of velocity.
        Vector3 axis = (onAxis == Axis.z) ? Vector3.forward : (onAxis == Axis.x) ? Vector3.right : Vector3.up;
        velocity = Vector3.Scale(axis, velocity);
        velocity -= velocity * (damp * Time.deltaTime);

        if (useLimits)
        {
            // The parent's local x is compared with the markers, but velocity.z is clamped,
            // because Move slides the parent along x by velocity.z. Only movement further past a
            // limit is blocked, so the platform can still roll back.
            if (parent.localPosition.x < limitLeft.localPosition.x)
            {
                if (velocity.z < 0)
                {
                    velocity.z = 0;
                }
            }

            if (parent.localPosition.x > limitRight.localPosition.x)
            {
                if (velocity.z > 0)
                {
                    velocity.z = 0;
                }
            }
        }

        transform.Rotate(velocity * Time.fixedDeltaTime);

        if (move != MoveType.none) { Move(); }

        if (objectsOver.Count == 0) { return; }

        velocity += rotation * (accel * Time.fixedDeltaTime);
    }

    void Move()
    {
        float factor = moveValue * Time.fixedDeltaTime;
        // In radius mode a spin of 90 degrees per second with moveValue 2 moves 90 x 0.0349 = 3.14
        // units per second, a quarter of a circle of radius 2. In velocity mode the step is
        // applied twice, giving a much smaller slide.
        if (move == MoveType.radius) { factor = moveValue * Mathf.Deg2Rad; }

        parent.Translate(new Vector3(velocity.z, 0, -velocity.x) * (factor * Time.fixedDeltaTime), Space.Self);
    }
}
