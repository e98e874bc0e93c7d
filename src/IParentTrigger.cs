/*
 * Receives trigger enter and exit events that are forwarded along with the other collider.
 */
using UnityEngine;

public interface IParentTrigger
{
    void OnChildTriggerEnter(Collider other);
    void OnChildTriggerExit(Collider other);
}
