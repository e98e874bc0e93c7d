/*
 * Checks the game's audio mixing and Steam hooks through FMOD's and Steamworks' recorded state.
 * The first test takes the player through an audio zone, pause, a dialogue, a battle and water.
 * Each snapshot parameter is read from the latest event instance made for it. The second test
 * unlocks an achievement, sets and raises a coin stat, and builds the achievements list from a
 * prefab entry. It then opens the overlay to pause the game.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class SoundAndSteamTests : GameTest
{
    /// <summary>
    /// FindLast takes the newest instance of a path, so an event started more than once is read
    /// from its latest run.
    /// </summary>
    static EventInstance Instance(string path) { return RuntimeManager.Instances.FindLast(i => i.path == path); }

    /// <summary>
    /// The name is appended to the snapshot prefix, so "pause" reads
    /// event:/AudioManager/snapshot_pause.
    /// </summary>
    static float Snapshot(string name, string parameter) { return Instance("event:/AudioManager/snapshot_" + name).Parameters[parameter]; }

    // A trigger box whose top is one unit above its position.
    static GameObject Zone(string name, float x, float y, string tag = "Untagged")
    {
        // The box is 4 high and centred one unit below the position, so it spans from three below
        // to one above; a zone at y 1 covers y -2 to 2.
        return TriggerBox(name, new Vector3(x, y, 0f), new Vector3(2f, 4f, 2f), tag, Vector3.down);
    }

    [Fact]
    public void J40_SnapshotsSwitchAudioZonePlaysAndGeneralSoundsPlay()
    {
        LoadLevel();
        Engine.Build(() =>
        {
            // generalMusicMix 0.25 is the value later read back as localMusicGenMix.
            Add<AudioTrigger>(Zone("AudioZone", 0f, 1f), "generalMusicMix", 0.25f);
            GameObject crate = Go("Crate", null, 2f, 3f, 0f);
            Add<BoxCollider>(crate);
            Add<Rigidbody>(crate);
            Add<KickSound>(crate);
        });
        // Sixty steps let the crate fall from height 3 and land while the player stands inside the
        // zone.
        Engine.Step(60);
        Assert.True(Instance("event:/AudioTrigger/bgm_LocalMusic").playing);
        Assert.Equal(1f, Snapshot("localMusic", "localMusicInt"));
        Assert.Equal(0.25f, Snapshot("localMusic", "localMusicGenMix"));
        Assert.Contains(RuntimeManager.Played, p => p.path == "event:/KickSound/sfx_Kick");

        Press(KeyCode.Escape);
        Assert.Equal(1f, Snapshot("pause", "pauseInt"));
        // The step between the two presses puts them on separate frames.
        Engine.Step();
        Press(KeyCode.Escape);
        Assert.Equal(0f, Snapshot("pause", "pauseInt"));

        // The dialogue's backGroundMusic path plays while it runs and stops at EndDialogue,
        // alongside the dialogueBgm snapshot.
        DialogueRoot talk = Talk("page01", "text");
        talk.backGroundMusic = "event:/Music/Talk";
        DialogueManager.main.StartDialogue(talk);
        Assert.Equal(1f, Snapshot("dialogueBgm", "dialogueBgmInt"));
        Assert.True(Instance("event:/Music/Talk").playing);
        DialogueManager.main.EndDialogue();
        Assert.Equal(0f, Snapshot("dialogueBgm", "dialogueBgmInt"));
        Assert.False(Instance("event:/Music/Talk").playing);

        // As a boss fight starts its music.
        Singleton<AudioManager>.main.SetBattleSnapshot(true);
        Assert.Equal(1f, Snapshot("battle", "battleInt"));

        // Leaving the zone stops its music; water deep enough to swim splashes, and diving goes underwater.
        HoldStick(-1f, 60);
        Assert.False(Instance("event:/AudioTrigger/bgm_LocalMusic").playing);
        Assert.Equal(0f, Snapshot("localMusic", "localMusicInt"));
        // The water zone is built at the player's x, so the player is already inside it.
        Engine.Build(() => Zone("Water", Player.transform.position.x, 1f, "Water"));
        Engine.Step(30);
        Assert.Contains(RuntimeManager.Played, p => p.path == "event:/MasterSFX/sfx_WaterSplash");
        Press("Action");
        Engine.Step(10);
        Assert.Equal(1f, Snapshot("underwater", "underwaterInt"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J41_AchievementsAndStatsAreStoredListedAndTheOverlayPauses()
    {
        LoadLevel();
        // The entry is the prefab the loader puts into the list for each achievement, and its
        // fields point at the entry's own children.
        GameObject entry = Engine.Prefab("AchievementEntry");
        GameObject info = Go("Info", entry.transform);
        Add<SteamAchievementObject>(entry, "a_icon", New<Image>("Icon", info.transform), "a_name", New<Text>("Name", info.transform),
            "a_desc", New<Text>("Description", info.transform), "a_bg", New<Image>("Background", entry.transform),
            "a_progressBar", New<Image>("Bar", info.transform), "a_progressBarObject", info, "a_infoGroup", info, "a_hiddenGroup", Go("Hidden", entry.transform));
        // These are assigned inside Build's callback and read after it.
        GameObject list = null;
        AchievementTrigger aurora = null, coins = null;
        Engine.Build(() =>
        {
            GameObject steam = Go("Steam", null);
            Add<SteamManager>(steam);
            Add<SteamAchievementsManager>(steam);
            Add<SteamGameExtras>(steam);
            list = Go("List", null);
            Add<SteamAchievementsLoader>(Go("Achievements", null), "container", list, "UIAchivementObjPrefab", entry, "allAchievements", new List<AchievementOnbject>
            {
                new AchievementOnbject { sku = Achivevement_SKU.sku_30_1kCoins, isProgressive = true, stat = SteamStats_APIname.stat_maxCoins, maxValue = 1000 },
                new AchievementOnbject { sku = Achivevement_SKU.sku_05_aurora },
            });
            aurora = Add<AchievementTrigger>(Go("Aurora", null), "achivevement", Achivevement_SKU.sku_05_aurora);
            coins = Add<AchievementTrigger>(Go("Coins", null), "stat_name", SteamStats_APIname.stat_maxCoins, "stat_value", 250);
        });

        aurora.SetAchievement();
        // The coin stat is set to 250 and then raised, which leaves 500 stored.
        coins.SetStatValue();
        coins.IncrementStatValue();
        // Progress is shown against the maximum of 1000, and the recorded entry pairs it with the
        // stored 500.
        Singleton<SteamAchievementsManager>.main.ShowAchievementProgress(Achivevement_SKU.sku_30_1kCoins, SteamStats_APIname.stat_maxCoins, 1000);
        Assert.True(SteamUserStats.StoredAchievements["sku_05_aurora"]);
        Assert.Equal(500, SteamUserStats.StoredStats["stat_maxCoins"]);
        Assert.Equal(("sku_30_1kCoins", 500u, 1000u), Assert.Single(SteamUserStats.Progress));

        // The list is built once, when the stats arrive: half way to 1000 coins, and the aurora full.
        Engine.Step(2);
        Assert.Equal(2, list.transform.childCount);
        Assert.Equal("sku_30_1kCoins", list.transform.GetChild(0).GetComponentInChildren<Text>().text);
        Assert.Equal(0.5f, list.transform.GetChild(0).Find("Info").Find("Bar").GetComponent<Image>().fillAmount);
        Assert.Equal(1f, list.transform.GetChild(1).Find("Info").Find("Bar").GetComponent<Image>().fillAmount);
        // The icons are the client's images, at their size.
        Texture2D icon = list.transform.GetChild(1).Find("Info").Find("Icon").GetComponent<Image>().sprite.texture;
        Assert.Equal((64, 64), (icon.width, icon.height));

        SteamAPI.OpenOverlay(true);
        Engine.Step();
        Assert.Equal(_GameState.pause, GameMaster.main.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }
}
