/*
 * Contract to grab onto an anchor, drop with a direction and a power, vanish, and report kind and
 * availability.
 */
using UnityEngine;

public interface IGrabbable
{
    void Grab(Transform anchor);
    void Drop(Vector3 dir, float dropPower);
    void Vanish();
    ObjectKind GetKind();
    bool IsAvailable();
    void SetAvailable(bool value);
}
