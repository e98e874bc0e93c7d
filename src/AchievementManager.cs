/*
 * Defines achievement data. It has a serializable record that links an achievement SKU to an
 * optional stat and a maximum value, the SKU codes with their explicit numbers, and the stat
 * names.
 */
using UnityEngine;

[System.Serializable]
public struct AchievementOnbject
{
    public Achivevement_SKU sku;
    public bool isProgressive;
    public SteamStats_APIname stat;
    public int maxValue;
};

/// <summary>
/// Every value is set explicitly, out of order and with gaps, so a code's number never depends on
/// where it sits in the list.
/// </summary>
public enum Achivevement_SKU
{
    sku_00_tiles        = 0,
    sku_05_aurora       = 5,
    sku_06_luma         = 6,
    sku_07_central      = 7,
    sku_08_lurra        = 8,
    sku_09_kolora       = 9,
    sku_10_crossings    = 10,
    sku_01_destiny      = 1,
    sku_17_saciDiscover = 17,
    sku_30_1kCoins      = 30,
    sku_31_5kCoins      = 31,
    sku_32_10kCoins     = 32,

    sku_40_luck         = 40,
    sku_41_jackpot      = 41,

    sku_35_cook         = 35,
    sku_36_cook100      = 36,
    sku_37_cook200      = 37,
    sku_38_cook500      = 38,

    sku_18_allSacis     = 18,
    sku_19_pestControl  = 19,
    sku_20_terminator   = 20,
    sku_21_stunned      = 21,

    sku_42_5bets        = 42,
    sku_43_10bets       = 43,
    sku_44_15bets       = 44,

    sku_50_boss02   = 50,
    sku_51_boss03   = 51,
    sku_52_boss04   = 52,
    sku_53_boss05   = 53,

    sku_60_temple       = 60,
    sku_65_pages        = 65,

    sku_70_perfume      = 70,
    sku_75_mushrooms    = 75,
    sku_80_skins        = 80,
    sku_85_treasure     = 84,

    sku_62_fountain = 62,
    sku_63_bracelet = 63,
};

/// <summary>
/// These values are implicit, 0 through 8, in declaration order, so inserting a name renumbers
/// every name below it.
/// </summary>
public enum SteamStats_APIname
{
    stat_tilesFound,
    stat_killedTatus,
    stat_thrownMushrooms,
    stat_changedSkins,
    stat_maxCoins,
    stat_cookTimes,
    stat_betTimes,
    stat_distractedTatus,
    stat_stunnedTatus,
};
