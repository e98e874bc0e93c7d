/*
 * Fires onTriggerEvent when the Player enters this object's collider, which Start turns into a
 * trigger.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

[ExecuteInEditMode]
[RequireComponent(typeof(AnalyticsEventTracker))]
[RequireComponent(typeof(Collider))]
public class EventTrackerTrigger : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onTriggerEvent;

    [SerializeField]
    bool uniqueEvent = true;


    void Start()
    {
        GetComponent<Collider>().isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        // Disabling the collider before invoking blocks any later enter, so with uniqueEvent the
        // event fires once.
        if (uniqueEvent)
        {
            GetComponent<Collider>().enabled = false;
        }
        onTriggerEvent.Invoke();       
    }    
}
