/*
 * Corner of a platform path, with a radius for rounding the path at it.
 */
using UnityEngine;

public class PathCorner : MonoBehaviour
{
    public Vector3 Position {
        get => transform.position;
        set {
            transform.position = value;
        }
    }

    public float radius = 1;
}
