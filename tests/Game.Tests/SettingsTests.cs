/*
 * Drives the main menu's options as a player and the host's typed commands would, then restarts
 * the engine to see which choices persist and are reapplied. Option finds a control by name under
 * panel_options, and Pick opens a dropdown and toggles one of its items. Other tests cover a
 * stored resolution index too large for this display, a list scrolling to its choice, Back closing
 * an open list first, and the language coming from storage or from the system.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Menus;

public class SettingsTests : GameTest
{
    static T Option<T>(MainMenuManager m, string name) where T : Component
    {
        // Transform.Find gives null for an unknown child name, so a misspelt option fails here
        // with a null reference.
        return m.panel_options.transform.Find(name).GetComponent<T>();
    }

    // Opens the list as a submit does and picks an item, as a player would.
    static void Pick(UIDropdownCallback dropdown, int index)
    {
        dropdown.OnSubmit(null);
        Transform content = dropdown.GetComponentInChildren<ScrollRect>().content;
        // index + 1 skips the content's first child, so index 0 picks the second child; setting
        // isOn acts as a click on that item.
        content.GetChild(index + 1).GetComponent<Toggle>().isOn = true;
    }

    [Fact]
    public void J04_OptionsAreStoredAndAppliedAtTheNextStart()
    {
        Lang.SetLanguage("en");
        MainMenuManager m = StartGame();
        Click(m.panel_main, "Options");
        Assert.Equal(1f, RuntimeManager.Volumes["vca:/Music"]);
        // Music, resolution and fullscreen as the host's typed input changes them.
        Program.Run("set:MusicVolume=0.25");
        Option<Slider>(m, "SFX Volume").value = 0.5f;
        Assert.Equal(0.25f, RuntimeManager.Volumes["vca:/Music"]);
        Assert.Equal(0.5f, RuntimeManager.Volumes["vca:/SFX"]);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("sfx_vol"));
        Assert.Contains(RuntimeManager.Played, p => p.path == "event:/UI/Volume Test");

        Pick(Option<UIDropdownCallback>(m, "Quality"), 2);
        Program.Run("set:Resolution=0 click:Fullscreen");
        Pick(Option<UIDropdownCallback>(m, "Language"), 3);
        // Quality 2 and language 3 were picked, the German word for throw shows the language took
        // effect, and Resolution=0 gives a width of 1280.
        Assert.Equal(("Werfen", 1280, false, 2), (Lang.GetString("throw"), Screen.width, Screen.fullScreen, QualitySettings.GetQualityLevel()));

        // The next start begins from the engine's defaults and the stored choices only.
        Engine.Reset();
        // English is set before the start, so the German read below can only come from the stored
        // choice.
        Lang.SetLanguage("en");
        m = StartGame();
        Assert.Equal(("Werfen", 1280, false, 2), (Lang.GetString("throw"), Screen.width, Screen.fullScreen, QualitySettings.GetQualityLevel()));
        // The dropdowns show the stored indices as well as applying them.
        Assert.Equal(3, Option<UIDropdownCallback>(m, "Language").value);
        Assert.Equal(0, Option<UIDropdownCallback>(m, "Resolution").value);
        Assert.Equal(0.25f, RuntimeManager.Volumes["vca:/Music"]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J04_AResolutionStoredForAnotherDisplayIsSkippedAndEachListScrollsToItsOwnChoice()
    {
        // Index 5 was stored on a display with more modes than this one's three.
        PlayerPrefs.SetInt("resolution", 5);
        // The stored language is 3, so its list has a different choice from the resolution list.
        PlayerPrefs.SetInt("lang", 3);
        MainMenuManager m = StartGame();
        Assert.Empty(Engine.Errors);
        // The list shows the screen's own mode, 1920x1080.
        Assert.Equal((2, 1920), (Option<UIDropdownCallback>(m, "Resolution").value, Screen.width));
        Assert.Equal(3, Option<UIDropdownCallback>(m, "Language").value);

        // Four 20-high rows, the fourth chosen: 20 * 3 - 100.
        Click(m.panel_main, "Options");
        UIDropdownCallback language = Option<UIDropdownCallback>(m, "Language");
        language.OnSubmit(null);
        // Twenty steps give the opened list time to scroll to its chosen row.
        Engine.Step(20);
        Assert.Equal(-40f, language.GetComponentInChildren<ScrollRect>().content.anchoredPosition.y, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J04_BackClosesAnOpenListBeforeLeavingTheOptions()
    {
        MainMenuManager m = Load();
        Click(m.panel_main, "Options");
        UIDropdownCallback quality = Option<UIDropdownCallback>(m, "Quality");
        quality.OnSubmit(null);
        // The submit makes this list the menu's openedDropdown, which the first Back closes.
        Assert.NotNull(m.openedDropdown);

        Click(m.panel_options, "Back");
        Engine.Step();
        Assert.Null(quality.GetComponentInChildren<ScrollRect>());
        // The first Back only closes the list, and the options stay open until the second Back.
        Assert.True(m.panel_options.activeSelf);
        Click(m.panel_options, "Back");
        Assert.True(m.panel_main.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J05_StartLoadsTheStoredLanguageElseTheSystemOne()
    {
        Lang.SetLanguage("en");
        Application.systemLanguage = SystemLanguage.Spanish;
        StartGame();
        // With no stored language, the Spanish system language is chosen and stored as 2.
        Assert.Equal(2, PlayerPrefs.GetInt("lang"));
        Assert.Equal("Lanzar", Lang.GetString("throw"));
        Assert.Equal(string.Empty, Lang.GetString("no_such_id"));

        // German, stored as 3, was read back as English.
        PlayerPrefs.SetInt("lang", 3);
        Lang.SetLanguage("en");
        StartGame();
        Assert.Equal("Zurück", Lang.GetString("back"));
        Assert.Equal(3, PlayerPrefs.GetInt("lang"));
        Assert.Empty(Engine.Errors);
    }
}
