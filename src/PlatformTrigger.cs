/*
 * Receives trigger enter and exit events but does nothing with them.
 */
using UnityEngine;

public class PlatformTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        
    }

    void OnTriggerExit(Collider other)
    {
        
    }
}
