/*
 * On Start, registers its own transform with the radar as the center or as a tracked dot, and
 * unregisters it on disable; it does nothing when no radar exists.
 */
using UnityEngine;

public class RadarRegister : MonoBehaviour
{
    [SerializeField] private bool isCenter = false;
    [SerializeField] private bool isBase = false;

    void Start()
    {
        if (RadarUI.main == null)
        {
            return;
        }
        // isCenter takes priority, so isBase matters only for trackers.
        if (isCenter)
        {
            RadarUI.main.RegisterCenter(transform);
        }
        else
        {
            // isBase selects the base dot prefab instead of the item one.
            RadarUI.main.RegisterTracker(transform, isBase);
        }
    }

    void OnDisable()
    {
        if (RadarUI.main == null)
        {
            return;
        }
        if (isCenter)
        {
            RadarUI.main.UnregisterCenter();
        }
        else
        {
            RadarUI.main.UnregisterTracker(transform);
        }
    }
}
