/*
 * Counts the Player-tagged colliders that overlap this trigger. The enter event fires on the first
 * entry and the exit event fires when the count returns to zero.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderTrigger : MonoBehaviour
{
    public UnityEvent onTriggerEnterEvent;
    public UnityEvent onTriggerExitEvent;

    public int triggersIn;

    private void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("Player"))
            return;

        // The increment happens after the test: a player with two colliders fires the event only
        // on the first, when the count goes from 0 to 1.
        if (triggersIn++ == 0)
            onTriggerEnterEvent.Invoke();
    }

    private void OnTriggerExit(Collider other) {
        if (!other.CompareTag("Player"))
            return;

        // The count is clamped to 0 so that an exit after ResetTrigger cannot leave it negative.
        if (--triggersIn <= 0)
        {
            onTriggerExitEvent.Invoke();
            triggersIn = 0;
        }
    }

    public void ResetTrigger()
    {
        triggersIn = 0;
    }
}
