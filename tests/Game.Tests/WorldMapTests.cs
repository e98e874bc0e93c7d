/*
 * Tests the world map scene through the Play helpers: each test loads WorldMapScene with either a
 * GameData save or hand-built objects, steps the engine, then checks pins, UI panels, map state
 * and the active scene. Pin(id) links a save level id to its pin through WorldMapScene.PinScenes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;
using static Scenes;

public class WorldMapTests : GameTest
{
    /// <summary>
    /// Single throws when no pin or more than one pin uses that scene, so a missing or duplicated
    /// pin fails the test here.
    /// </summary>
    static LevelPin3D Pin(int id) { return Engine.All<LevelPin3D>().Single(p => p.sceneName == WorldMapScene.PinScenes[id]); }

    [Fact]
    public void J12_MapShowsTheSaveAndJumpOnAPinLoadsItsScene()
    {
        // Level 1 was just finished: level 2 is new and both get their entry shots.
        GameData data = new GameData { lastPlayed = 1, newLv = true, spks = 42, pieces = 0b1011, tiles_w = 1, tiles_b = 0b110, brOrb = 0b11 };
        data.levels.Add(1, new LevelData { id = 1, fnsh = true, tiles = (uint)TileLocalID.top, pieces = 1 });
        data.levels.Add(2, new LevelData { id = 2 });
        LoadScene(WorldMapScene.Name, WorldMapScene.Build, data);
        Engine.Step();

        LevelSelectManager map = LevelSelectManager.main;
        Transform player = GameObject.FindWithTag("Player").transform;
        Assert.Equal(Pin(1).spawnPosition.position.x, player.position.x, 3);
        Text[] counters = map.panel_gameStats.GetComponentsInChildren<Text>(true);
        // Texts are compared in child order and include inactive children, because the second
        // argument to GetComponentsInChildren is true; reordering the panel's children breaks this
        // check.
        Assert.Equal(new[] { "00", "03", "03", "02", "42" }, counters.Select(c => c.text));
        Assert.False(counters[0].transform.parent.gameObject.activeSelf);
        Assert.True(Child(Pin(1), "Board").activeSelf && Child(Pin(1), "Board/Top").activeSelf && Child(Pin(1), "Board/Pawn").activeSelf);
        Assert.Equal("finish", Pin(1).GetComponent<Animator>().firedTriggers.Single());
        Assert.True(Child(Pin(2), "New Level").activeSelf);
        Assert.False(Child(Pin(3), "Pin Object").activeSelf);
        // The save's newLv flag is expected to be cleared while the map is still in its cutscene.
        Assert.False(Saved().newLv);
        Assert.Equal(LevelSelectManager._State.cutscene, map.state);

        // After 300 frames the entry shots must have ended and the map must have handed control to
        // the player.
        Engine.Step(300);
        Assert.Equal(LevelSelectManager._State.play, map.state);
        Assert.True(Child(Pin(2), "Pin Object").activeSelf);
        Assert.True(Child(Pin(1), "Plasma").activeSelf && Child(Pin(1), "Pin Object").activeSelf);

        // Holding the stick at full value for 120 frames must bring the player to a pin, which is
        // shown by the level-name panel.
        HoldStick(1f, 120);
        Assert.True(map.panel_levelName.activeSelf);
        Press("Jump", 2);
        Assert.Equal("Level02", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J12_SaveBeyondTheLastPinEndsInGameFinished()
    {
        GameData data = new GameData { lastPlayed = 3 };
        // The bound is inclusive, so the save holds one level beyond the last pin; each pinned
        // level is finished and that extra one is not.
        for (int id = 0; id <= WorldMapScene.PinScenes.Length; id++)
            data.levels.Add(id, new LevelData { id = id, fnsh = id < WorldMapScene.PinScenes.Length });
        LoadScene(WorldMapScene.Name, WorldMapScene.Build, data);
        Engine.Step();

        Assert.Empty(Engine.Errors);
        // A save past the last pin must log "Game finished!" and still reach play without errors.
        Assert.Contains(Debug.Lines, l => l.Contains("Game finished!"));
        Assert.Equal(LevelSelectManager._State.play, LevelSelectManager.main.state);
    }

    [Fact]
    public void J12_LockedLevelIconTakesNoClickOrSubmit()
    {
        LevelIcon icon = null;
        // The icon is assembled by hand, with its fields set by name and its scene taken from
        // PinScenes[2].
        LoadScene(WorldMapScene.Name, WorldMapScene.Build, objects: () =>
        {
            GameObject go = Go("Level Icon", null);
            Add<Button>(go);
            Transform t = go.transform;
            icon = Add<LevelIcon>(go, "sceneName", WorldMapScene.PinScenes[2], "highlight", Go("Highlight", t),
                "newLevelObj", Go("New", t), "openedLevelObj", Go("Opened", t), "majIcon", Go("Major", t), "minIcon", Go("Minor", t));
        });
        Engine.Step();

        // After DisableAll, neither a pointer click nor a submit may leave the map scene.
        icon.DisableAll();
        icon.OnPointerClick(null);
        ExecuteEvents.Execute(icon.gameObject, null, ExecuteEvents.submitHandler);
        Engine.Step();
        Assert.Equal(WorldMapScene.Name, SceneManager.GetActiveScene().name);

        // Once the icon is opened, the same submit has to load Level02.
        icon.SetOpened(true);
        ExecuteEvents.Execute(icon.gameObject, null, ExecuteEvents.submitHandler);
        Engine.Step();
        Assert.Equal("Level02", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }
}
