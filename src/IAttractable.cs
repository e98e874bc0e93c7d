/*
 * Contract for being attracted toward a transform, ending the attraction, and reporting a
 * position.
 */
using UnityEngine;

public interface IAttractable
{
    void OnAttract(Transform obj);
    void EndAttraction();
    Vector3 GetPosition();
}
