using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSessionTests : GameTest
{
    static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }

    // The level as its scene loads it, on the given save (none: a new game); no frame run yet.
    static GameMaster Load(GameData save = null)
    {
        if (save != null) SaveLoad.Save(save, "data");
        Engine.RegisterScene(LevelScene.Name, LevelScene.Build);
        Engine.LoadScene(LevelScene.Name);
        return GameMaster.main;
    }

    static GameObject Find(string name) { return Engine.All<Transform>(true).Single(t => t.name == name).gameObject; }

    static GameData Saved() { return SaveLoad.Load<GameData>("data"); }

    // Held for one frame, then released for one.
    static void Press(string button) { Input.SetButton(button, true); Engine.Step(); Input.SetButton(button, false); Engine.Step(); }

    static void PressKey(KeyCode key) { Input.SetKey(key, true); Engine.Step(); Input.SetKey(key, false); Engine.Step(); }

    static void Walk(float h, float v, Func<bool> until)
    {
        Input.SetAxis("Horizontal", h);
        Input.SetAxis("Vertical", v);
        for (int i = 0; i < 600 && !until(); i++) Engine.Step();
        Input.ReleaseAll();
        Assert.True(until());
    }

    // The last hit: health 1, then an enemy's damage.
    static void Die(GameMaster gm)
    {
        gm.Health = 1;
        gm.player.ApplyDamage(1, -Vector3.forward, ObjectKind.enemy);
        Engine.Step();
        Assert.Equal(_GameState.gameover, gm.state);
        Assert.True(Find("GameOverPanel").activeSelf);
    }

    [Fact]
    public void J07_LevelStartsOnANewSaveAndOnASavedOne()
    {
        GameMaster gm = Load();
        Engine.Step(90);
        GameData saved = Saved();
        Assert.Equal(LevelScene.LevelId, saved.lastPlayed);
        Assert.Equal(LevelScene.LevelId, saved.levels[LevelScene.LevelId].id);
        Assert.Equal(5, gm.Breath);
        Assert.True(gm.coinsCounter.IsVisible && gm.healthBar.IsVisible);

        saved.spks = 30;
        saved.brOrb = 0b111;
        saved.lastPlayed = 0;
        gm = Load(saved);
        Engine.Step();
        Assert.Equal(30, gm.Coins);
        Assert.Equal(8, gm.Breath);
        Assert.Equal(LevelScene.LevelId, Saved().lastPlayed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J08_EscapePausesAndResumesAndQuitLoadsTheMainMenu()
    {
        GameMaster gm = Load(new GameData { playedTime = 3725f });
        // The pages counter fades in instead of sliding.
        CanvasGroup fade = gm.pagesCounter.gameObject.AddComponent<CanvasGroup>();
        Scenes.Set(gm.pagesCounter, "enterFrom", EntranceKind.fade, "canvasGroup", fade);
        Engine.Step(30);

        PressKey(KeyCode.Escape);
        GameObject pause = Find("PausePanel");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(_GameState.pause, gm.state);
        Assert.True(pause.activeSelf);
        Assert.Equal("01:02:05", pause.transform.Find("TimePlayed").GetComponent<Text>().text);
        Engine.Step(30);
        Assert.Equal(1f, fade.alpha);

        PressKey(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(_GameState.play, gm.state);
        Assert.Contains("close", pause.GetComponent<Animator>().firedTriggers);

        PressKey(KeyCode.Escape);
        Menus.Click(pause, "QuitButton");
        Assert.True(Find("ConfirmQuitPanel").activeSelf);
        Press("Jump");
        Assert.Equal(LevelScene.MainMenu, SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    // A save with these coins; the player walks off the start point, dies, and the game-over
    // sequence runs its course.
    static GameMaster GameOverWith(int coins)
    {
        GameMaster gm = Load(new GameData { spks = coins });
        Engine.Step(30);
        Walk(-1f, 0f, () => Player.position.x < -1f);
        Die(gm);
        Engine.Step(400);
        return gm;
    }

    [Fact]
    public void J09_GameOverWithTheCostInCoinsRevivesAtTheCheckpoint()
    {
        GameMaster gm = GameOverWith(50);
        Assert.Equal(_GameState.play, gm.state);
        Assert.False(Find("RetryPanel").activeSelf);
        Assert.Equal(0, gm.Coins);
        Assert.Equal(3, gm.Health);
        Assert.Equal(Find("StartPoint").transform.Find("Spawn").position, Player.position);
        GameData saved = Saved();
        Assert.Equal(0, saved.spks);
        Assert.Equal(1, saved.totalDeaths);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J09_GameOverWithTooFewCoinsShowsRetryAndReloads()
    {
        GameMaster gm = GameOverWith(10);
        Assert.Equal(_GameState.gameover, gm.state);
        Assert.True(Find("RetryPanel").activeSelf);
        Assert.Equal(0, Saved().spks);

        Press("Jump");
        Assert.NotSame(gm, GameMaster.main);
        Assert.Equal(0, GameMaster.main.Coins);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J10_DyingAfterACheckpointRestartsThereWithItsStateAndTheCoinBack()
    {
        GameMaster gm = Load();
        Engine.Step(30);
        gm.player.ApplyDamage(1, -Vector3.forward, ObjectKind.enemy);
        Engine.Step(120);
        Assert.Equal(2, gm.Health);

        // Round the coin to the checkpoint, then back for the coin.
        Walk(0f, 1f, () => Player.position.z > 1.2f);
        Walk(1f, 0f, () => CheckpointManager.main.lastCheckpoint.name == "Checkpoint");
        Assert.Equal(0, gm.Coins);
        Walk(-1f, 0f, () => Player.position.x < LevelScene.CoinPosition.x);
        Walk(0f, -1f, () => gm.Coins == 1);
        GameObject coinArt = Find("Coin").transform.Find("Art").gameObject;
        Assert.False(coinArt.activeSelf);

        Die(gm);
        Engine.Step(400);
        Press("Start");
        Assert.Equal(Find("Checkpoint").transform.Find("Spawn").position, Player.position);
        Assert.Equal(2, gm.Health);
        Assert.Equal(_GameState.play, gm.state);
        Assert.True(coinArt.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J11_ReachingTheFinishUnlocksTheNextLevelAndJumpLoadsTheMainMenu()
    {
        GameMaster gm = Load();
        Engine.Step(30);
        Walk(1f, 0f, () => gm.state == _GameState.finished);
        GameData saved = Saved();
        Assert.True(saved.levels[LevelScene.LevelId].fnsh);
        Assert.True(saved.levels.ContainsKey(LevelScene.LevelId + 1));
        Assert.True(saved.newLv);
        Assert.Equal(1, saved.spks);

        Engine.Step(150);
        Assert.True(Find("FinishPanel").activeSelf);
        Press("Jump");
        Assert.Equal(LevelScene.Name, SceneManager.GetActiveScene().name);
        Engine.Step(60);
        Press("Jump");
        Assert.Equal(LevelScene.MainMenu, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }
}
