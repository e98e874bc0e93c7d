/*
 * Eases this object toward the target's position after each frame's updates, damped over about 0.3
 * seconds.
 */
using UnityEngine;

public class SimpleFollower : MonoBehaviour {
    [SerializeField]private Transform target;
    Vector3 velRef;
    void LateUpdate () {
        transform.position = Vector3.SmoothDamp (transform.position, target.position, ref velRef, 0.3f);
    }
}
