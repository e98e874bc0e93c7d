/*
 * Runs the showroom round trip for skins. A level holds hangers for two owned skins, and Jump at
 * the showroom opens the changer scene. One step right along the hangers dresses the player as
 * cheff, and two Jumps confirm and save it. The level then comes back with the player at the
 * showroom's spawn point, wearing that skin, with its hanger hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class SkinTests : GameTest
{
    [Fact]
    public void J25_ChangerSavesTheSkinAndReturnsToTheFlaggedScene()
    {
        // The changer scene is registered first so the showroom can load it by the name it holds.
        Engine.RegisterScene(SkinChangerScene.Name, SkinChangerScene.Build);
        LoadLevel(() =>
        {
            GameObject rack = Go("Rack", null);
            Interactable<SkinShowRoom>("Showroom", new Vector3(-2f, 0.5f, 0f), "cameraPoint", New<CameraPoint>("ShowroomShot", null),
                "sceneSkinChangerName", SkinChangerScene.Name, "returnToLevel00", true, "spawnPoint", Go("Spawn", null, -2f, 0f, 1f).transform,
                "hangers", new List<SkinHanger> { New<SkinHanger>("CheffHanger", rack.transform, "id", SkinID.cheff), New<SkinHanger>("PumpkinHanger", rack.transform, "id", SkinID.pumpkinHead) });
        }, new GameData { skins = (uint)(SkinID.cheff | SkinID.pumpkinHead) });
        Engine.Step(2);
        // Both hangers show because the save owns both skins.
        Assert.True(Named("CheffHanger").activeSelf && Named("PumpkinHanger").activeSelf);

        WalkTo(-2f);
        Press("Jump");
        // The skinEnablerPopup flag is saved as set while the changer is open, and it is cleared
        // again after the return.
        Assert.NotEqual(0u, Saved().gamebools_01 & (uint)GameBools01.skinEnablerPopup);
        Seconds(1.1f);
        Assert.Equal(SkinChangerScene.Name, SceneManager.GetActiveScene().name);
        Engine.Step(2);

        // One step right along the hangers dresses the player; Jump, then Jump on the confirm screen.
        HoldStick(1f, 1);
        Seconds(0.5f);
        Assert.Equal(SkinID.cheff, SkinManager.activeSkin.id);
        Press("Jump");
        Seconds(1.1f);
        Press("Jump");
        Assert.Equal((uint)SkinID.cheff, Saved().activeSkin);
        Assert.Equal((uint)SkinID.cheff, Saved().skinsUsed);
        Seconds(1.3f);

        Assert.Equal(LevelScene.Name, SceneManager.GetActiveScene().name);
        Engine.Step(2);
        Assert.Equal(0u, Saved().gamebools_01 & (uint)GameBools01.skinEnablerPopup);
        Assert.Equal(new Vector3(-2f, 0f, 1f), Player.transform.position);
        Assert.True(Named("Cheff").activeSelf);
        Assert.False(Named("CheffHanger").activeSelf);
        Assert.True(Named("PumpkinHanger").activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
