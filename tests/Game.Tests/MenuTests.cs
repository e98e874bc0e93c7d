/*
 * Drives the splash screen and the main menu through Menus, clicking buttons by name and checking
 * which panels are active and which scene ends up loaded. It also checks what stays in the save
 * and in the SteamUserStats store. Menus.Click fails a test if the button is not on screen. The
 * splash test counts frames between logos rather than reading timers.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Menus;

public class MenuTests : GameTest
{
    [Fact]
    public void J01_SplashShowsEachLogoThenLoadsTheMainMenu()
    {
        Engine.RegisterScene(SplashScene.Name, SplashScene.Build);
        Engine.LoadScene(SplashScene.Name);
        var logos = Engine.All<UISplashScreenElement>(true);
        int[] shownAt = new int[logos.Count];
        int frame = 0;
        // The loop stops once the scene changes or after 600 frames, so a stuck splash fails on
        // the asserts instead of hanging.
        while (SceneManager.GetActiveScene().name == SplashScene.Name && frame < 600)
        {
            Engine.Step();
            frame++;
            for (int i = 0; i < logos.Count; i++)
                if (shownAt[i] == 0 && logos[i].gameObject.activeSelf && logos[i].GetComponent<CanvasGroup>().alpha == 1f) shownAt[i] = frame;
        }

        Assert.Equal(2, logos.Count);
        // The second logo appears more than 60 frames after the first, and the menu loads more
        // than 60 frames after the second.
        Assert.True(shownAt[0] > 0 && shownAt[1] > shownAt[0] + 60);
        Assert.Equal(MainMenuScene.Name, SceneManager.GetActiveScene().name);
        Assert.True(frame > shownAt[1] + 60);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J02_MenuFollowsTheSaveAndLeadsToTheGame()
    {
        MainMenuManager m = Load();
        // With no save, only the menu for a fresh game is offered.
        Assert.True(m.nonDataMenu.activeInHierarchy);
        Assert.False(m.withDataMenu.activeSelf);

        Click(m.panel_main, "Options");
        Assert.True(m.panel_options.activeSelf);
        Assert.False(m.panel_main.activeSelf);
        Click(m.panel_options, "Back");
        Click(m.panel_main, "Credits");
        Assert.True(m.panel_credits.activeSelf);
        Click(m.panel_credits, "Back");
        Assert.True(m.panel_main.activeSelf);

        Click(m.panel_main, "Quit");
        Assert.True(m.panel_quitConfirm.activeSelf);
        Click(m.panel_quitConfirm, "No");
        Assert.False(m.panel_quitConfirm.activeSelf);
        // No closes the quit prompt without requesting a quit.
        Assert.False(Application.quitRequested);

        Click(m.nonDataMenu, "New Game");
        Assert.True(m.panel_recommend.activeSelf);
        Assert.False(m.panel_main.activeSelf);
        Click(m.panel_recommend, "Start");
        Assert.True(m.panel_loading.activeSelf);
        // The loading panel shows at once, and one step later Level01 is active.
        Engine.Step();
        Assert.Equal("Level01", SceneManager.GetActiveScene().name);

        // Any save named data switches the menu to its with-data version.
        SaveLoad.Save(new GameData(), "data");
        m = Load();
        Assert.True(m.withDataMenu.activeInHierarchy);
        Assert.False(m.nonDataMenu.activeSelf);
        Click(m.panel_main, "Quit");
        Click(m.panel_quitConfirm, "Yes");
        // Yes only sets quitRequested, so the test carries on and can still check Continue.
        Assert.True(Application.quitRequested);
        Click(m.withDataMenu, "Continue");
        Engine.Step();
        Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J03_StartingOverClearsTheSaveAndTheAchievementsWhenAsked()
    {
        SaveLoad.Save(new GameData(), "data");
        MainMenuManager m = Load();
        SteamUserStats.SetAchievement("sku_05_aurora");

        Click(m.withDataMenu, "New Game");
        Assert.True(m.panel_resetConfirm.activeSelf);
        Click(m.panel_resetConfirm, "No");
        Assert.True(m.panel_main.activeSelf);
        // Declining the reset leaves the save in place.
        Assert.True(SaveLoad.HasData("data"));

        // Declining the achievement wipe still starts over.
        Click(m.withDataMenu, "New Game");
        Click(m.panel_resetConfirm, "Yes");
        Assert.True(m.panel_clearAchievements.activeSelf);
        Click(m.panel_clearAchievements, "No");
        Assert.False(SaveLoad.HasData("data"));
        // The achievement set above survives, since the wipe was declined.
        Assert.True(SteamUserStats.Achievements["sku_05_aurora"]);
        Assert.True(m.panel_recommend.activeSelf);

        SaveLoad.Save(new GameData(), "data");
        SteamUserStats.SetStat("stat_tilesFound", 4);
        m = Load();
        Click(m.withDataMenu, "New Game");
        Click(m.panel_resetConfirm, "Yes");
        Click(m.panel_clearAchievements, "Yes");
        Assert.False(SaveLoad.HasData("data"));
        // Agreeing to the wipe clears both the achievement and the stat in the stored values.
        Assert.False(SteamUserStats.StoredAchievements["sku_05_aurora"]);
        Assert.Equal(0, SteamUserStats.StoredStats["stat_tilesFound"]);
        Click(m.panel_recommend, "Start");
        Engine.Step();
        Assert.Equal("Level01", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }
}
