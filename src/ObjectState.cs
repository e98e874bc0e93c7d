/*
 * A snapshot of a transform's pose and parent, its GameObject's active flag, and its rigidbody
 * settings; each field's prefix names the component it comes from.
 */
using UnityEngine;

[System.Serializable]
public struct ObjectState
{
    public Vector3 t_position;
    public Quaternion t_rotation;
    public Transform t_parent;
    public bool go_isActive;
    public bool rb_isKinematic;
    public bool rb_detectCollisions;
    public Vector3 rb_velocity;
}
