/*
 * Plays the level scene through Play.LoadLevel with a chosen save and checks what the session
 * writes back, as read through Saved(). The tests cover start-up, pause, game over with and
 * without enough coins, checkpoint restarts and finishing. State comes from GameMaster.main and
 * the active scene, and named UI panels show which screen is up. Die and GameOverWith are shared
 * setups that bring the player to the game-over sequence.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class LevelSessionTests : GameTest
{
    // The last hit: health 1, then an enemy's damage.
    static void Die(GameMaster gm)
    {
        // Setting health to 1 first makes this single point of damage fatal, whatever health the
        // test had reached.
        gm.Health = 1;
        gm.player.ApplyDamage(1, -Vector3.forward, ObjectKind.enemy);
        Engine.Step();
        Assert.Equal(_GameState.gameover, gm.state);
        Assert.True(Named("GameOverPanel").activeSelf);
    }

    [Fact]
    public void J07_LevelStartsOnANewSaveAndOnASavedOne()
    {
        GameMaster gm = LoadLevel();
        Engine.Step(90);
        GameData saved = Saved();
        Assert.Equal(LevelScene.LevelId, saved.lastPlayed);
        Assert.Equal(LevelScene.LevelId, saved.levels[LevelScene.LevelId].id);
        // A new save starts with breath 5.
        Assert.Equal(5, gm.Breath);
        Assert.True(gm.coinsCounter.IsVisible && gm.healthBar.IsVisible);

        saved.spks = 30;
        // Three orb bits set raise breath from 5 to 8 on the next load.
        saved.brOrb = 0b111;
        // Cleared so that the check below shows loading writes lastPlayed again.
        saved.lastPlayed = 0;
        gm = LoadLevel(save: saved);
        Engine.Step();
        Assert.Equal(30, gm.Coins);
        Assert.Equal(8, gm.Breath);
        Assert.Equal(LevelScene.LevelId, Saved().lastPlayed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J08_EscapePausesAndResumesAndQuitLoadsTheMainMenu()
    {
        GameMaster gm = LoadLevel(save: new GameData { playedTime = 3725f });
        // The pages counter fades in instead of sliding.
        CanvasGroup fade = gm.pagesCounter.gameObject.AddComponent<CanvasGroup>();
        Scenes.Set(gm.pagesCounter, "enterFrom", EntranceKind.fade, "canvasGroup", fade);
        Engine.Step(30);

        Press(KeyCode.Escape);
        Engine.Step();
        GameObject pause = Named("PausePanel");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(_GameState.pause, gm.state);
        Assert.True(pause.activeSelf);
        // 3725 s is 1 hour, 2 minutes and 5 seconds.
        Assert.Equal("01:02:05", pause.transform.Find("TimePlayed").GetComponent<Text>().text);
        Engine.Step(30);
        // The fade finished within 30 steps while the time scale was 0, so it does not depend on
        // scaled time.
        Assert.Equal(1f, fade.alpha);

        Press(KeyCode.Escape);
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(_GameState.play, gm.state);
        Assert.Contains("close", pause.GetComponent<Animator>().firedTriggers);

        // A third Escape pauses again to reach the quit button; quitting asks for confirmation,
        // and Jump gives it.
        Press(KeyCode.Escape);
        Engine.Step();
        Menus.Click(pause, "QuitButton");
        Assert.True(Named("ConfirmQuitPanel").activeSelf);
        Press("Jump");
        Engine.Step();
        Assert.Equal(LevelScene.MainMenu, SceneManager.GetActiveScene().name);
        // Leaving through the menu puts the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    // A save with these coins; the player walks off the start point, dies, and the game-over
    // sequence runs its course.
    static GameMaster GameOverWith(int coins)
    {
        GameMaster gm = LoadLevel(save: new GameData { spks = coins });
        Engine.Step(30);
        Walk(-1f, 0f, () => Player.transform.position.x < -1f);
        Die(gm);
        Engine.Step(400);
        return gm;
    }

    [Fact]
    public void J09_GameOverWithTheCostInCoinsRevivesAtTheCheckpoint()
    {
        // With 50 coins the revive is paid: coins drop to 0, health refills to 3 and the player
        // stands at the start point's spawn.
        GameMaster gm = GameOverWith(50);
        Assert.Equal(_GameState.play, gm.state);
        Assert.False(Named("RetryPanel").activeSelf);
        Assert.Equal(0, gm.Coins);
        Assert.Equal(3, gm.Health);
        Assert.Equal(Named("StartPoint").transform.Find("Spawn").position, Player.transform.position);
        GameData saved = Saved();
        Assert.Equal(0, saved.spks);
        // The death is counted in the save even though play goes on.
        Assert.Equal(1, saved.totalDeaths);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J09_GameOverWithTooFewCoinsShowsRetryAndReloads()
    {
        // 10 coins are not enough to revive, so the game stays over and the retry panel shows, yet
        // the saved coins are still zeroed.
        GameMaster gm = GameOverWith(10);
        Assert.Equal(_GameState.gameover, gm.state);
        Assert.True(Named("RetryPanel").activeSelf);
        Assert.Equal(0, Saved().spks);

        Press("Jump");
        Engine.Step();
        // Jump reloads the level: a new GameMaster takes over and starts with no coins.
        Assert.NotSame(gm, GameMaster.main);
        Assert.Equal(0, GameMaster.main.Coins);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J10_DyingAfterACheckpointRestartsThereWithItsStateAndTheCoinBack()
    {
        GameMaster gm = LoadLevel();
        Engine.Step(30);
        // Damage taken before the checkpoint, so health 2 is what the checkpoint holds; 120 steps
        // let the hit play out.
        gm.player.ApplyDamage(1, -Vector3.forward, ObjectKind.enemy);
        Engine.Step(120);
        Assert.Equal(2, gm.Health);

        // Round the coin to the checkpoint, then back for the coin.
        Walk(0f, 1f, () => Player.transform.position.z > 1.2f);
        Walk(1f, 0f, () => CheckpointManager.main.lastCheckpoint.name == "Checkpoint");
        // The coin is still uncollected when the checkpoint is taken.
        Assert.Equal(0, gm.Coins);
        Walk(-1f, 0f, () => Player.transform.position.x < LevelScene.CoinPosition.x);
        // Collected after the checkpoint, so the coin must come back on restart.
        Walk(0f, -1f, () => gm.Coins == 1);
        GameObject coinArt = Child(Named("Coin").transform, "Art");
        Assert.False(coinArt.activeSelf);

        Die(gm);
        Engine.Step(400);
        // After the game-over sequence, Start restarts from the checkpoint.
        Press("Start");
        Engine.Step();
        Assert.Equal(Named("Checkpoint").transform.Find("Spawn").position, Player.transform.position);
        // Health is the 2 the player had at the checkpoint, not a full 3.
        Assert.Equal(2, gm.Health);
        Assert.Equal(_GameState.play, gm.state);
        Assert.True(coinArt.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J11_ReachingTheFinishUnlocksTheNextLevelAndJumpLoadsTheMainMenu()
    {
        GameMaster gm = LoadLevel();
        Engine.Step(30);
        Walk(1f, 0f, () => gm.state == _GameState.finished);
        GameData saved = Saved();
        Assert.True(saved.levels[LevelScene.LevelId].fnsh);
        Assert.True(saved.levels.ContainsKey(LevelScene.LevelId + 1));
        // Finishing marks the level done, adds the next level to the save and flags it as new.
        Assert.True(saved.newLv);
        Assert.Equal(1, saved.spks);

        // The finish panel is up after 150 steps.
        Engine.Step(150);
        Assert.True(Named("FinishPanel").activeSelf);
        Press("Jump");
        Engine.Step();
        // The first Jump loads LevelScene.Name; after 60 steps there, a second Jump goes on to the
        // main menu.
        Assert.Equal(LevelScene.Name, SceneManager.GetActiveScene().name);
        Engine.Step(60);
        Press("Jump");
        Engine.Step();
        Assert.Equal(LevelScene.MainMenu, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }
}
