/*
 * Shows this region's localized name while the player is inside any of its triggers.
 */
using UnityEngine;

public class RegionTrigger : MonoBehaviour
{
    [SerializeField] private string regionName;
    /// <summary>
    /// Counts player overlaps, so several colliders show the panel once and hide it after the last
    /// exit.
    /// </summary>
    int cols;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (cols <= 0)
                LevelSelectManager.main.SetRegion(true, Lang.GetString(regionName));
            cols++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            cols--;
            if (cols <= 0)
                LevelSelectManager.main.SetRegion(false, string.Empty);
        }
    }
}
