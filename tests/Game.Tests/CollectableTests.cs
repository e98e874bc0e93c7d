/*
 * Pickup tests load a level with collectables placed in it, drive the player into them with the
 * stick, and read the saved game data and the GameMaster to see what each pickup recorded. Each
 * test builds its pieces in the LoadLevel callback, steps once so they start, walks until the
 * pickup's collider switches off, then steps once more before checking. A reload, through the
 * checkpoint or by loading the level scene again, then shows what persists and how a second pickup
 * of the same item is treated.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class CollectableTests : GameTest
{
    [Fact]
    public void J22_FirstPickupSavesItsBitRepeatGivesCoinsAndReloadBringsItBack()
    {
        // The pile sits two units left of the player's start, so a leftward walk reaches it; its
        // ID is the value the saved piles must equal afterwards.
        LoadLevel(() => SavedPickup<CoinsPile>("Pile", new Vector3(-2f, 0.5f, 0f), "uniqueID", CoinsPileID.pile_03));
        Engine.Step();
        CoinsPile pile = Engine.All<CoinsPile>()[0];
        Collider trigger = pile.GetComponent<Collider>();

        // A disabled trigger is the sign the pile was taken, so the walk stops right there and the
        // following checks see the state just after the pickup.
        Walk(-1f, 0f, () => !trigger.enabled);
        Engine.Step();
        // The first pickup sets exactly this pile's ID in the saved piles and adds 100 coins.
        Assert.Equal((uint)CoinsPileID.pile_03, Saved().piles);
        Assert.Equal(100, GameMaster.main.Coins);
        // Seconds(2.5f) waits long enough for the taken pile to hide its Art child.
        Seconds(2.5f);
        Assert.False(Child(pile, "Art").activeSelf);

        // Taken after the start point saved: the reload brings it back, as a ghost.
        CheckpointManager.main.Load();
        Engine.Step();
        Assert.True(trigger.enabled);
        Assert.True(Child(pile, "Ghost").activeSelf);
        // The checkpoint puts the coin count back to 0, while the saved pile ID from the first
        // pickup is kept.
        Assert.Equal(0, GameMaster.main.Coins);

        Walk(-1f, 0f, () => !trigger.enabled);
        Engine.Step();
        // Taking a pile whose ID is already saved gives one coin instead of 100 and leaves the
        // saved piles as they were.
        Assert.Equal(1, GameMaster.main.Coins);
        Assert.Equal((uint)CoinsPileID.pile_03, Saved().piles);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J23_TilesShowOnTheHudAreSavedRevealThePieceAndShowOnTheTable()
    {
        LoadLevel(() =>
        {
            // The queen starts hidden and is revealed only once all four tiles are in; it has its
            // own intro and collecting shots.
            SavedPickup<ChessMajorPiece>("Queen", new Vector3(-8.5f, 0.5f, 0f), "pieceUniqueID", ChessPiece.Queen_White, "vfxRevealPrefab", Fx("RevealFx"),
                "introducingCameraPoint", Shot(), "collectingCameraPoint", Shot());
            // Tile i takes bit i both as its save ID and its HUD ID, so the tiles get 1, 2, 4 and
            // 8; they stand 1.5 units apart going left from x = -2, so one leftward walk meets
            // them in order.
            for (int i = 0; i < 4; i++)
                SavedPickup<ChessTileCollectable>("Tile" + i, new Vector3(-2f - 1.5f * i, 0.5f, 0f), "tileUniqueID", (Tiles)(1 << i), "hudLocalID", (TileLocalID)(1 << i),
                    "collectingCameraPoint", Shot());
            GameObject panel = Go("TablePanel", null), board = Go("Board", null);
            Add<Animator>(panel);
            var white = new System.Collections.Generic.List<GameObject>();
            var black = new System.Collections.Generic.List<GameObject>();
            // Sixteen white and sixteen black squares, which the table switches on according to
            // how many tiles are saved.
            for (int i = 0; i < 16; i++) { white.Add(Go("W" + i, board.transform)); black.Add(Go("B" + i, board.transform)); }
            // The table stands right of the start at x = 1.5 and is only reached after the reload.
            Interactable<ChessTable>("Table", new Vector3(1.5f, 0.5f, 0f), "cameraPoint", New<CameraPoint>("TableShot", null), "panel", panel,
                "counter", New<Text>("Counter", panel.transform), "tiles_w", white, "tiles_b", black);
        }, new GameData { gamebools_01 = 2u });
        Engine.Step();
        Transform hud = GameMaster.main.chessTilesManager.transform;
        GameObject queen = GameMaster.main.hiddenMajorPiece.gameObject;
        Assert.False(queen.activeSelf);

        for (int i = 0; i < 4; i++)
        {
            // Each tile is found by name, so the loop takes them in the order they stand along the
            // walk.
            ChessTileCollectable tile = Engine.All<ChessTileCollectable>().Find(t => t.name == "Tile" + i);
            Walk(-1f, 0f, () => !tile.GetComponent<Collider>().enabled);
            Engine.Step();
            // After tile i the saved white tiles hold the low i + 1 bits: for i = 2 that is (1 <<
            // 3) - 1 = 7, and after the last tile 15.
            Assert.Equal((1u << (i + 1)) - 1, Saved().tiles_w);
            // HUD slots are numbered from 1; the slot stays hidden during the collecting shot and
            // appears after 3.2 seconds.
            Assert.False(hud.Find("Tile" + (i + 1)).gameObject.activeSelf);
            Seconds(3.2f);
            Assert.True(hud.Find("Tile" + (i + 1)).gameObject.activeSelf);
            if (i == 0)
            {
                // The tile tutorial, once: typed out, then Jump closes it.
                Assert.Equal(16u, Saved().tutors);
                Assert.True(StepUntil(() => Named("Next").activeSelf));
                Next();
                Assert.False(Named("DialogueBox").activeSelf);
            }
            // Only the fourth tile reveals the queen.
            Assert.Equal(i == 3, queen.activeSelf);
        }
        // The level's own tile record holds all four bits as well.
        Assert.Equal(15u, Saved().levels[LevelScene.LevelId].tiles);
        // The piece's reveal shot ends and gives the player back before the level is loaded again.
        Assert.True(StepUntil(() => GameMaster.main.state == _GameState.play));

        // Loading the scene again rebuilds the level from saved data, so the queen and the fourth
        // HUD slot are on at once.
        Engine.LoadScene(LevelScene.Name);
        Engine.Step(2);
        Assert.True(GameMaster.main.hiddenMajorPiece.gameObject.activeSelf);
        Assert.True(GameMaster.main.chessTilesManager.transform.Find("Tile4").gameObject.activeSelf);
        ChessTable table = Engine.All<ChessTable>()[0];
        WalkTo(1.5f);
        Press("Jump");
        GameObject shown = Named("TablePanel");
        Assert.True(shown.activeSelf);
        // Four tiles give the counter "04/64", and the board lights W0 to W3 while W4 stays off.
        Assert.Equal("04/64", shown.GetComponentInChildren<Text>().text);
        Assert.True(Named("W3").activeSelf);
        Assert.False(Named("W4").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J24_SaciFoundFirstIsSavedAndCountedThenGivesACoin()
    {
        LoadLevel(() =>
        {
            // The statue's save ID, and a camera point used for its found shot.
            SavedPickup<SaciStatue>("Saci", new Vector3(-2f, 0.5f, 0f), "uniqueID", GnomeID.saci_02, "gamemasterCamera", New<CameraPoint>("SaciShot", null));
            GameObject panel = Go("SaciPanel", null);
            Add<Animator>(panel);
            // The manager owns the panel, its counter and message texts, a Next arrow and a
            // one-entry message list.
            Add<SacisManager>(Go("Sacis", null), "counterSaci", New<Text>("Counter", panel.transform), "messageSaci", New<Text>("Message", panel.transform),
                "panelSaci", panel, "nextArrow", Go("Next", panel.transform), "messages", new System.Collections.Generic.List<string> { "a_skin" });
            // A second counter hangs on the pause panel and is read when Start opens the pause.
            GameObject counter = Go("SaciCounter", Named("PausePanel").transform);
            Add<UISaciCounter>(counter, "counterLabel", New<Text>("Label", counter.transform), "counterPanel", counter);
        });
        Engine.Step();
        SaciStatue saci = Engine.All<SaciStatue>()[0];

        Walk(-1f, 0f, () => !saci.GetComponent<Collider>().enabled);
        Engine.Step();
        // The first find records the statue in the saved gnomes, opens the panel with the count
        // "01" and holds the game in cutscene state.
        Assert.Equal(2u, Saved().gnomes);
        Assert.True(Named("SaciPanel").activeSelf);
        Assert.Equal("01", Named("SaciPanel").GetComponentInChildren<Text>().text);
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        // Jump closes the panel only after the 1.1-second wait; play then resumes.
        Seconds(1.1f);
        Press("Jump");
        Assert.Equal(_GameState.play, GameMaster.main.state);
        // The pause counter shows the same count; one step later the second Start closes the pause
        // again.
        Press("Start");
        Assert.Equal("01", Named("SaciCounter").GetComponentInChildren<Text>().text);
        Engine.Step();
        Press("Start");

        // After the reload the statue, already saved, gives a single coin and no panel.
        Engine.LoadScene(LevelScene.Name);
        Engine.Step();
        saci = Engine.All<SaciStatue>()[0];
        Walk(-1f, 0f, () => !saci.GetComponent<Collider>().enabled);
        Engine.Step();
        Assert.Equal(1, GameMaster.main.Coins);
        Assert.False(Named("SaciPanel").activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
