// The main menu: the no-data and with-data menus, options, credits, the quit panel, the recommend
// screen and the start-over chain, each button calling the menu manager as the scene wires it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MainMenuScene
{
    public const string Name = "MainMenu";

    public static void Build()
    {
        // Kept to hand to SelectOnInput on the options panel.
        EventSystem eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject steam = new GameObject("Steam");
        steam.AddComponent<SteamManager>();
        steam.AddComponent<SteamAchievementsManager>();
        new GameObject("UI Sounds").AddComponent<UISoundsManager>()
            .Set("buttonChangeSfx", "event:/UI/Button Change").Set("buttonConfirmSfx", "event:/UI/Button Confirm")
            .Set("popUpSfx", "event:/UI/Pop Up").Set("popDownSfx", "event:/UI/Pop Down");

        GameObject menu = new GameObject("Menu");
        MainMenuManager m = menu.AddComponent<MainMenuManager>();
        Transform t = menu.transform;

        m.panel_main = t.Child("Main");
        m.nonDataMenu = m.panel_main.transform.Child("No Data");
        m.withDataMenu = m.panel_main.transform.Child("With Data");
        GameObject newGame = Button(m.nonDataMenu, "New Game", m.NewGame, true);
        GameObject continueGame = Button(m.withDataMenu, "Continue", m.ContinueGame, true);
        // Shares its name with the no-data New Game button; only the parent menu tells them apart,
        // and this one calls ResetConfirm.
        Button(m.withDataMenu, "New Game", m.ResetConfirm);
        Button(m.panel_main, "Options", m.OpenOptions);
        Button(m.panel_main, "Credits", m.OpenCredits);
        // Quit is wired to CancelAction, the handler the Back buttons use.
        Button(m.panel_main, "Quit", m.CancelAction);

        m.panel_options = t.Child("Options");
        // Resolution is given no options here.
        UIDropdownCallback resolution = Dropdown(m.panel_options, "Resolution");
        // Options are added in the order listed, which sets the index each one gets.
        UIDropdownCallback quality = Dropdown(m.panel_options, "Quality", "Low", "Medium", "High");
        UIDropdownCallback language = Dropdown(m.panel_options, "Language", "English", "Português", "Español", "Deutsch");
        Toggle fullscreen = m.panel_options.transform.Child("Fullscreen").AddComponent<Toggle>();
        Slider music = m.panel_options.transform.Child("Music Volume").AddComponent<Slider>();
        Slider sfx = m.panel_options.transform.Child("SFX Volume").AddComponent<Slider>();
        Button(m.panel_options, "Back", m.CancelAction);
        // The resolution dropdown is also optionsActiveButton below; both point at the same
        // object.
        m.panel_options.AddComponent<SelectOnInput>().Set("eventSystem", eventSystem).Set("selectedObject", resolution.gameObject);

        UISettingsManager settings = menu.AddComponent<UISettingsManager>()
            .Set("languageDropdown", language).Set("resolutionDropdown", resolution)
            .Set("qualityDropdown", quality).Set("fullscreenToggle", fullscreen);
        resolution.onValueChanged.AddListener(settings.SetResolution);
        quality.onValueChanged.AddListener(settings.SetQuality);
        language.onValueChanged.AddListener(settings.SetLanguage);
        fullscreen.onValueChanged.AddListener(settings.SetFullscreen);

        SoundVolumeControl volume = menu.AddComponent<SoundVolumeControl>()
            .Set("sliderMusic", music).Set("sliderSFX", sfx).Set("sfxtest", "event:/UI/Volume Test");
        music.onValueChanged.AddListener(volume.SetMusicVol);
        sfx.onValueChanged.AddListener(volume.SetSfxVol);

        m.panel_recommend = t.Child("Recommend");
        Button(m.panel_recommend, "Start", m.ConfirmAction, true);
        m.panel_quitConfirm = YesNo(t, "Quit Confirm", m);
        m.panel_resetConfirm = YesNo(t, "Reset Confirm", m);
        m.panel_clearAchievements = YesNo(t, "Clear Achievements", m);
        m.panel_loading = t.Child("Loading");
        m.panel_credits = t.Child("Credits");
        Button(m.panel_credits, "Back", m.CancelAction, true);

        // "Level01" equals LevelScene.Name and "WorldMap" equals WorldMapScene.Name, but as
        // separate literals that must be kept in step.
        m.Set("nonDataMainButton", newGame).Set("withDataMainButton", continueGame).Set("optionsActiveButton", resolution.gameObject)
            .Set("newGameScene", "Level01").Set("levelSelectScene", "WorldMap");
    }

    static GameObject Button(GameObject parent, string name, UnityAction onClick, bool selectOnEnable = false)
    {
        GameObject go = parent.transform.Child(name);
        go.AddComponent<Button>().onClick.AddListener(onClick);
        go.AddComponent<UIOnSelectButtonSound>();
        // Each menu and panel built here gets at most one button with EventSetSelectElement.
        if (selectOnEnable) go.AddComponent<EventSetSelectElement>();
        return go;
    }

    static UIDropdownCallback Dropdown(GameObject parent, string name, params string[] options)
    {
        GameObject go = parent.transform.Child(name);
        UIDropdownCallback dropdown = go.AddComponent<UIDropdownCallback>();
        dropdown.AddOptions(new List<string>(options));
        go.AddComponent<AutoHideDropdown>();
        go.AddComponent<UIOnSelectButtonSound>();
        return dropdown;
    }

    // Yes confirms and No cancels through the current menu state; No is selected when it opens.
    static GameObject YesNo(Transform menu, string name, MainMenuManager m)
    {
        GameObject panel = menu.Child(name);
        Button(panel, "Yes", m.ConfirmAction);
        Button(panel, "No", m.CancelAction, true);
        return panel;
    }
}
