/*
 * Contract with two parameterless calls, one to start an interaction and one to perform it.
 */
using UnityEngine;

public interface IInteractable
{
    void StartInteraction();
    void Interact();
}
