/*
 * Contract to set a bullet on or off at a start pose, explode it, and report whether it is active.
 */
using UnityEngine;

public interface IBullet
{
    void SetBullet(bool value, Vector3 startPosition, Quaternion startRotation);
    void ExplodeBullet();
    bool IsActive();
}
