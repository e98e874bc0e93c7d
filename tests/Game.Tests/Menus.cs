using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Loads the menu scenes as the game does and clicks their buttons.
public static class Menus
{
    public static MainMenuManager Load(string scene = MainMenuScene.Name)
    {
        Engine.RegisterScene(SplashScene.Name, SplashScene.Build);
        Engine.RegisterScene(MainMenuScene.Name, MainMenuScene.Build);
        Engine.LoadScene(scene);
        Play.StepUntil(() => SceneManager.GetActiveScene().name == MainMenuScene.Name);
        Engine.Step();
        return Engine.All<MainMenuManager>()[0];
    }

    // The game's start: the splash screen, then the main menu.
    public static MainMenuManager StartGame() { return Load(SplashScene.Name); }

    // The button must be on screen, as for a player.
    public static void Click(GameObject panel, string name)
    {
        Button button = panel.transform.Find(name).GetComponent<Button>();
        Assert.True(button.isActiveAndEnabled, name + " is not on screen");
        button.Click();
    }
}
