/*
 * A keyboard test harness for Steam stats and achievements. Start logs the player's persona name,
 * or that Steam is not initialized. Update maps number keys to incrementing stats, toggling
 * achievements and resetting everything, and P shuts the Steam API down. Every helper returns
 * early unless SteamManager reports it is initialized, and it calls StoreStats after writing so
 * that the change is sent.
 */
using Steamworks;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SteamScript : MonoBehaviour
{
    [SerializeField]
    private Image ImgToShow;

    [SerializeField]
    private Texture2D texture;

    // Start is called before the first frame update
    void Start()
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log("MY STEAMWORKS: Steam name: " + name);
        }
        else
            Debug.Log("MY STEAMWORKS: Steam not initialized");
    }

    /// <summary>
    /// Toggles an achievement: it reads the current state, clears the achievement if it is set and
    /// sets it otherwise. The log prints the new state, which is the inverse of the state read.
    /// </summary>
    private void SetAchievementTest (string sku)
    {
        if (!SteamManager.Initialized)
            return;

        bool achievementState;
        SteamUserStats.GetAchievement(sku, out achievementState);

        if (achievementState)
            SteamUserStats.ClearAchievement(sku);
        else
            SteamUserStats.SetAchievement(sku);

        SteamUserStats.StoreStats();
        Debug.Log("MY STEAMWORKS: '" + sku + "' set: " + !achievementState);
    }

    /// <summary>
    /// Reads the stat, adds value, writes and stores the result, then reads it again for the log.
    /// For example, a stat at 3 with value 1 becomes 4 and logs 4. An empty sku skips the progress
    /// popup.
    /// </summary>
    private void IncrementStat(string stat, int value, string sku, uint maxProgress)
    {
        if (!SteamManager.Initialized)
            return;

        int result = 0;
        SteamUserStats.GetStat(stat, out result);
        SteamUserStats.SetStat(stat, result + value);
        SteamUserStats.StoreStats();
        SteamUserStats.GetStat(stat, out result);
        Debug.Log("MY STEAMWORKS: Stat '" + stat + "': " + result);

        // Every key binding in Update passes an empty sku, so these keys never show achievement
        // progress.
        if (sku.Equals(string.Empty))
            return;

        SteamUserStats.IndicateAchievementProgress(sku, (uint)result, maxProgress);
        Debug.Log("MY STEAMWORKS: " + sku + " progress is " + result + " of " + maxProgress);
    }

    /// <summary>
    /// Zeroes three stats and clears a fixed list of achievements by their Steam names, then sends
    /// all of it with a single StoreStats.
    /// </summary>
    private void ResetStats()
    {
        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("stat_tilesFound", 0);

        SteamUserStats.SetStat("stat_killedTatus", 0);

        SteamUserStats.SetStat("stat_maxCoins", 0);

        SteamUserStats.ClearAchievement("sku_00_tiles");

        SteamUserStats.ClearAchievement("sku_05_aurora");

        SteamUserStats.ClearAchievement("sku_10_crossings");

        SteamUserStats.ClearAchievement("sku_20_terminator");

        SteamUserStats.ClearAchievement("sku_30_1kCoins");

        SteamUserStats.ClearAchievement("sku_31_5kCoins");

        SteamUserStats.ClearAchievement("sku_32_10kCoins");
        SteamUserStats.StoreStats();
        Debug.Log("MY STEAMWORKS: Stats cleared.");
    }

    // Update is called once per frame
    void Update()
    {
        // P ends the Steam API session, but only when SteamManager reports it is initialized.
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (!SteamManager.Initialized)
            {
                Debug.Log("SteamManager is not initialized");
                return;
            }

            Debug.Log("ShutDown");
            SteamAPI.Shutdown();
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            IncrementStat("stat_tilesFound", 1, string.Empty, 0);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SetAchievementTest("sku_05_aurora");
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SetAchievementTest("sku_10_crossings");
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            IncrementStat("stat_killedTatus", 100, string.Empty, 0);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            IncrementStat("stat_maxCoins", 500, string.Empty, 0);
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            ResetStats();
        }
    }

    private void GetAchievementIcon(string sku)
    {
        // The icon is returned as an integer image handle, which is turned into a texture below.
        int iconID = SteamUserStats.GetAchievementIcon(sku);

        texture = Utils.GetSteamImageAsTexture2D(iconID);

        // The sprite covers the whole texture, with a centered pivot and 100 pixels per unit.
        ImgToShow.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
    }
}
