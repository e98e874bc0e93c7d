/*
 * Holds a per-object friction value that the Inspector limits to the range 0 to 1.
 */
using UnityEngine;

public class SurfaceFriction : MonoBehaviour 
{
    [Range (0, 1)]
    public float friction = 1;
}
