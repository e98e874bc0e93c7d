/*
 * Holds the player's persistent progress as one serializable object: counters, flags, 32-bit uint
 * fields, play statistics and per-level records. SaveLoad writes and reads it whole through
 * BinaryFormatter, and SaveLoadTester loads it by file name and looks up one LevelData by its
 * integer key in levels.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    [Header("Tutorials")]
    public uint tutors;

    [Header("Game Bools (Bynary IDs)")]
    public uint gamebools_01;

    [Header("Animate New Level")]
    public bool newLv;

    [Header("Last level played")]
    public int lastPlayed;

    [Header("Stored Power up(Binary IDs)")]
    public uint storedPowerUp;

    [Header("Coins")]
    public int spks;

    [Header("Tiles found (bynary IDs)")]
    public uint tiles_w;
    public uint tiles_b;

    [Header("Pieces found (bynary IDs)")]
    public uint pieces;

    [Header("Diary Pages found (bynary IDs)")]
    public uint drPag;

    [Header("Breath Obrs found (bynary IDs)")]
    public uint brOrb;

    [Header("Skins aquired (bynary IDs)")]
    public uint skins;

    [Header("Active Skin")]
    public uint activeSkin;

    [Header("Quests finished (binary IDs)")]
    public uint quests;

    [Header("Defeated Bosses (bynary IDs)")]
    public uint defeatedBosses;

    [Header("Sacis Found (Bynary IDs)")]
    public uint gnomes;

    [Header("Lottery")]
    public bool hasbet;
    public int betnum;

    [Header("Coins Piles")]
    public uint piles;

    [Header("Starting Skins")]
    public uint startSkin;

    [Header("Magic Crossings")]
    public uint crossings;

    [Header("Back from Store")]
    public bool backFromStore;

    [Header("Skins used (Achievements)")]
    public uint skinsUsed;

    [Header("Fruits Cooked (Achievements)")]
    public uint fruitsCooked;

    public float playedTime;
    public int totalDeaths;

    [Header("Unused")]
    public int flks = 2;

    [Header("Levels")]
    public System.Collections.Generic.Dictionary<int, LevelData> levels = new System.Collections.Generic.Dictionary<int, LevelData>();
    public System.Collections.Generic.List<int> betIds = new System.Collections.Generic.List<int>();

    /// <summary>
    /// BinaryFormatter builds objects without running constructors or field initializers, so after
    /// a load flks, levels and betIds hold whatever the file stored.
    /// </summary>
    public GameData()
    {
        flks = 2;
    }
}

[System.Serializable]
public class LevelData
{
    [Header("Level ID")]
    public int id;

    [Header("Was already finished")]
    public bool fnsh;

    [Header("All Tiles found in this level (bynary)")]
    public uint tiles;

    [Header("All Pieces found in this level (bynary)")]
    public uint pieces;
}
