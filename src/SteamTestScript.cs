/*
 * Test keys that forward Inspector-chosen values to the SteamAchievementsManager singleton, which
 * must exist in the scene. Key 1 sets the achievement, 2 sets the stat to statValue, 3 adds
 * statValue to it, and 0 clears all achievements and stats.
 */
using Steamworks;
using UnityEngine;

public class SteamTestScript : MonoBehaviour
{
    public Achivevement_SKU achivevement;
    public SteamStats_APIname stat;
    public int statValue;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Singleton<SteamAchievementsManager>.main.SetAchievement(achivevement);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Singleton<SteamAchievementsManager>.main.SetStatValue(stat, statValue);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Singleton<SteamAchievementsManager>.main.IncrementStatValue(stat, statValue);
        }

        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Singleton<SteamAchievementsManager>.main.ClearAchievementsAndStats();
        }
    }
}
