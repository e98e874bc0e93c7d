using System;
using Steamworks;
using UnityEngine;

/// <summary>
/// Keeps one manager reachable through the singleton; every public call returns early when Steam is
/// not initialized.
/// </summary>
public class SteamAchievementsManager : Singleton<SteamAchievementsManager>
{
    #region Meta
    // Awake is called when the script instance is being loaded
    void Awake()
    {
        //Singleton behaviour
        if (Singleton<SteamAchievementsManager>.main != null)
        {
            // A newer instance replaces the old one, so the previous manager's object is destroyed
            // rather than this one.
            Destroy(Singleton<SteamAchievementsManager>.main.gameObject);
        }
        Singleton<SteamAchievementsManager>.main = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        //Requests current state of stats from the game server
        if (SteamManager.Initialized)
        {
            // Stats must be requested from Steam before Get/Set calls on them can succeed.
            SteamUserStats.RequestCurrentStats();
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// This method sets an achievement.
    /// </summary>
    /// <param name="sku">Name in steam.</param>
    public void SetAchievement(Achivevement_SKU sku)
    {
        if (!SteamManager.Initialized) return;

        //Use the API to set the achievement 
        bool isSuccesful = SteamUserStats.SetAchievement(sku.ToString());

        // Changes are only local until StoreStats uploads them; it is called even when setting
        // failed.
        SteamUserStats.StoreStats();

        Debug.Log("[SteamAchievementsManager] Set Achievement: " + sku + " -- Successed : " + isSuccesful);
    }

    /// <summary>
    /// This method sets a stat value.
    /// </summary>
    /// <param name="stat_name">Name in steam.</param>
    /// <param name="value">Value for the stat.</param>
    public void SetStatValue(SteamStats_APIname stat_name, int value)
    {
        if (!SteamManager.Initialized) return;

        //Use the API to set the stat
        bool isSuccesful = SteamUserStats.SetStat(stat_name.ToString(), value);

        SteamUserStats.StoreStats();

        Debug.Log("[SteamAchievementsManager] Set stat: " + stat_name + " (" + value + ") -- Successed : " + isSuccesful);
    }

    /// <summary>
    /// This method increments a stats value.
    /// </summary>
    /// <param name="stat_name">Stat name in steam.</param>
    /// <param name="value">Value to increment.</param>
    public void IncrementStatValue(SteamStats_APIname stat_name, int value = 1)
    {
        if (!SteamManager.Initialized) return;

        // Reads the current value first; if the read fails nothing is written and the failure is
        // only logged.
        if (SteamUserStats.GetStat(stat_name.ToString(), out int current_value))
        {
            // Adds to the stored value, e.g. 40 plus 5 stores 45; the int sum can overflow on very
            // large values.
            bool isSuccesful = SteamUserStats.SetStat(stat_name.ToString(), current_value + value);

            SteamUserStats.StoreStats();

            Debug.Log("[SteamAchievementsManager] Set stat: " + stat_name + " (" + (current_value + value) + ") -- Successed : " + isSuccesful);
        }
        else
        {
            Debug.Log("[SteamAchievementsManager] Set stat: " + stat_name + " -- Successed : " + false);
        }
    }

    /// <summary>
    /// This method indicates the achievement progress based on a sku and a stat.
    /// </summary>
    /// <param name="sku">Achievement SKU.</param>
    /// <param name="stat">Stat name in steam.</param>
    /// <param name="maxValue">Max value of the achievement.</param>
    public void ShowAchievementProgress(Achivevement_SKU sku, SteamStats_APIname stat, uint maxValue)
    {
        if (!SteamManager.Initialized) return;

        //Get the actual stat data; without it no progress is shown
        if (!SteamUserStats.GetStat(stat.ToString(), out int value)) return;

        //Send the progress of the acheievemnt
        SteamUserStats.IndicateAchievementProgress(sku.ToString(), (uint)value, maxValue);

        Debug.Log("[SteamAchievementsManager] Showing stat progress: " + sku + ": " + stat);
    }

    /// <summary>
    /// Clears every achievement and zeroes every stat named in the two enums, then uploads once at
    /// the end.
    /// </summary>
    public void ClearAchievementsAndStats()
    {
        if (!SteamManager.Initialized) return;

        // Only holds the result of the latest call, so it reports per item, never overall.
        bool isSuccesful = false;

        //Clears all acheievemnts
        foreach (string ach in Enum.GetNames(typeof(Achivevement_SKU)))
        {
            isSuccesful = SteamUserStats.ClearAchievement(ach);
            Debug.Log("[] Clear achievement: " + ach + " - Successed: " + isSuccesful);
        }

        //Clears all stats
        foreach (string s in Enum.GetNames(typeof(SteamStats_APIname)))
        {
            isSuccesful = SteamUserStats.SetStat(s, 0);
            Debug.Log("[] Clear stat: " + s + " - Successed: " + isSuccesful);
        }

        // One StoreStats after both loops sends all the clears together.
        SteamUserStats.StoreStats();
    }
    #endregion
}
