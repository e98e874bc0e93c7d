// The world map: one pin a level (the pin list is indexed by level id), the avatar that walks between
// them, the camera rig with its shot system, and the map's panels and counters.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class WorldMapScene
{
    public const string Name = "WorldMap";
    public const string MainMenu = "MainMenu";
    public const string Home = "Home";
    /// <summary>
    /// The index is the level id: pin i loads PinScenes[i] and stands at x = i * PinSpacing, so
    /// Level03 is at x 18.
    /// </summary>
    public static readonly string[] PinScenes = { "Level00", "Level01", "Level02", "Level03" };
    public const float PinSpacing = 6f;

    public static void Build()
    {
        Add<AudioManager>(Go("Audio", null));
        Add<UISoundsManager>(Go("UI Sounds", null));
        // Centered at y -0.5 with height 1, the ground's top is at y 0; it spans x -30 to 30,
        // covering all four pins at x 0 to 18.
        New<BoxCollider>("Ground", null, "center", new Vector3(0f, -0.5f, 0f), "size", new Vector3(60f, 1f, 20f));

        GameObject player = Go("Player", null, 0f, 0.5f, 0f);
        player.tag = "Player";
        Add<Rigidbody>(player);
        // The capsule spans local y 0 to 1, so its base is at the player's origin, 0.5 above the
        // ground.
        Add<CapsuleCollider>(player, "center", new Vector3(0f, 0.5f, 0f), "height", 1f, "radius", 0.3f);
        Add<Animator>(player);
        Add<PlayerLevelSelect>(player, "groundLayer", (LayerMask)(1 << LevelScene.GroundLayer),
            "fxRunningTrail", New<ParticleSystem>("Running Trail", player.transform),
            "fxWaterTrail", New<ParticleSystem>("Water Trail", player.transform),
            "fxWaterPuddle", New<ParticleSystem>("Water Puddle", player.transform));

        LevelScene.BuildCamera();
        // Must follow BuildCamera: it finds the camera by the MainCamera tag set there and takes
        // the CameraView on the rig above it.
        CameraView view = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInParent<CameraView>();

        // All pins share these two materials.
        Material white = new Material(Shader.Find("Pieces/White")), black = new Material(Shader.Find("Pieces/Black"));
        LevelPin3D[] pins = new LevelPin3D[PinScenes.Length];
        for (int i = 0; i < pins.Length; i++)
            pins[i] = Pin(i, white, black);

        Transform ui = Go("Canvas", null).transform;
        GameObject stats = Panel(ui, "Game Stats");
        GameObject saci = Go("Saci Counter", stats.transform);
        GameObject levelName = Panel(ui, "Level Name");
        Add<LevelSelectManager>(Go("Level Select", null),
            "levels", new List<LevelPin3D>(pins),
            "panel_levelSelect", Panel(ui, "Level Select"), "panel_levelName", levelName, "panel_gameStats", stats,
            "panel_regionName", Panel(ui, "Region Name"), "panel_achievements", Panel(ui, "Achievements"),
            "panel_quitConfirm", Panel(ui, "Quit Confirm"), "panel_loading", Panel(ui, "Loading"), "panel_obstacle", Panel(ui, "Obstacle"),
            "label_levelName", New<Text>("Label", levelName.transform),
            "label_piecesCounter", New<Text>("Pieces", stats.transform), "label_tilesCounter", New<Text>("Tiles", stats.transform),
            "label_orbsCounter", New<Text>("Orbs", stats.transform), "label_sparksCounter", New<Text>("Sparks", stats.transform),
            "container_saciCounter", saci, "label_saciCounter", New<Text>("Label", saci.transform),
            "mainMenuScene", MainMenu, "homeScene", Home, "cameraView", view);
    }

    /// <summary>
    /// Unlike LevelScene's panels, these start active.
    /// </summary>
    static GameObject Panel(Transform ui, string name)
    {
        GameObject panel = Go(name, ui);
        Add<Animator>(panel);
        return panel;
    }

    // A pin: its trigger, the board with tiles and pieces, the new-level marker and effects, all
    // active as the scene holds them until the manager sets them from the save.
    static LevelPin3D Pin(int id, Material white, Material black)
    {
        GameObject go = Go("Pin " + id, null, id * PinSpacing, 0f, 0f);
        // A 2-unit cube trigger from y 0 to 2 at the pin.
        Add<BoxCollider>(go, "isTrigger", true, "center", new Vector3(0f, 1f, 0f), "size", new Vector3(2f, 2f, 2f));
        Add<Animator>(go);
        Add<TrackDissolver>(go, "myTrack", New<Renderer>("Track", go.transform), "startOffsetValue", 1f, "motionTime", 2f);
        Transform t = go.transform;
        GameObject board = Go("Board", t);
        return Add<LevelPin3D>(go, "sceneName", PinScenes[id], "board", board,
            "tile_Top", Go("Top", board.transform), "tile_Left", Go("Left", board.transform),
            "tile_Bottom", Go("Bottom", board.transform), "tile_Right", Go("Right", board.transform),
            "pawn", Piece(board, "Pawn"), "bishop", Piece(board, "Bishop"), "rook", Piece(board, "Rook"),
            "knight", Piece(board, "Knight"), "queen", Piece(board, "Queen"), "king", Piece(board, "King"),
            "pinNewLevel", Go("New Level", t), "whiteMaterial", white, "blackMaterial", black,
            "fxPlasma", Go("Plasma", t), "fxShafts", Go("Shafts", t), "fxSparks", Go("Sparks", t), "fxSpin", Go("Spin", t),
            "cameraPoint", New<CameraPoint>("Camera Point", t, "autoNext", true), "pinObject", Go("Pin Object", t),
            "spawnPosition", Go("Spawn", t).transform,
            "entryDelayFinished", 0.5f, "entryDelayNew", 2.5f, "recoverDelay", 1.5f);
    }

    static GameObject Piece(GameObject board, string name)
    {
        return New<Renderer>(name, board.transform).gameObject;
    }
}
