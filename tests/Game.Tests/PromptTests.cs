/*
 * Checks how the on-screen prompts react to game input in a loaded level. The action prompt's
 * label shows the deepest active context, and both prompt icons switch between keyboard and
 * gamepad sprites according to the last device pressed, including after a second InputDetector
 * takes over. A tutorial panel opens once, holds the game in the cutscene state until a Jump is
 * accepted, and records itself in the save. Each test builds its pieces inside Engine.Build,
 * advances frames with Engine.Step and finally requires Engine.Errors to be empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using static Scenes;

public class PromptTests : GameTest
{
    [Fact]
    public void J37_PromptsShowTheDeepestContextAndIconsFollowTheDevice()
    {
        LoadLevel();
        ControllerIconsPack pack = ScriptableObject.CreateInstance<ControllerIconsPack>();
        // Every device and button pair gets its own Sprite instance, so Assert.Same can tell
        // exactly which one an image holds.
        Set(pack, "keyboard_actionButton", new Sprite(), "gamepad_actionButton", new Sprite(), "keyboard_jumpButton", new Sprite(), "gamepad_jumpButton", new Sprite());
        Engine.Build(() =>
        {
            Add<InputDetector>(Go("InputDetector", null), "iconsPack", pack);
            New<ContextTest>("ContextTest", null);
        });
        Text label = Ui.Find("ActionPrompt").Find("Label").GetComponent<Text>();
        Image actionIcon = Ui.Find("ActionPrompt").Find("Image").GetComponent<Image>();
        Image jumpIcon = Ui.Find("JumpPrompt").Find("Image").GetComponent<Image>();

        // toPlace (depth 1) outranks toDrop (depth 0) whichever came first.
        Press(KeyCode.Alpha3);
        Assert.Equal(Lang.GetString("place").ToUpper(), label.text);
        Press(KeyCode.Alpha1);
        Assert.Equal(Lang.GetString("place").ToUpper(), label.text);
        Press(KeyCode.Alpha4);
        // The label switches to drop once the deeper context is gone, and it becomes empty when
        // neither context is left.
        Assert.Equal(Lang.GetString("drop").ToUpper(), label.text);
        Press(KeyCode.Alpha2);
        Assert.Equal(string.Empty, label.text);

        // The action icon already holds the keyboard sprite before any gamepad input, so keyboard
        // is the starting device.
        Assert.Same(pack.keyboard_actionButton, actionIcon.sprite);
        Press(KeyCode.Joystick1Button0);
        Assert.Same(pack.gamepad_actionButton, actionIcon.sprite);
        Assert.Same(pack.gamepad_jumpButton, jumpIcon.sprite);
        // Space is a keyboard key, so pressing it brings the icons back to keyboard; the jump icon
        // is the one checked, which shows that both prompts follow the same device.
        Press(KeyCode.Space);
        Assert.Same(pack.keyboard_jumpButton, jumpIcon.sprite);

        // A second detector takes over from the first, and the prompts still follow the device.
        InputDetector second = null;
        Engine.Build(() => second = Add<InputDetector>(Go("InputDetector", null), "iconsPack", pack));
        Engine.Step(2);
        Assert.Same(second, InputDetector.main);
        Press(KeyCode.Joystick1Button0);
        Assert.Same(pack.gamepad_actionButton, actionIcon.sprite);

        // Once the HUD with the prompts and the dialogue box is gone, the detector that stays holds
        // none of their handlers.
        Object.Destroy(Ui.gameObject);
        Engine.Step();
        // UpdateButtonIcon is read through the type, so it is a static delegate; once the prompts
        // are destroyed it must be null, not merely holding fewer handlers.
        Assert.Null(InputDetector.UpdateButtonIcon);
        // A gamepad press after that still raises the device change, and the empty error list
        // shows that no handler runs on a destroyed prompt.
        Press(KeyCode.Joystick1Button0);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J38_TutorialShowsOnceClosesOnJumpAfterItsReadingTimeAndIsSaved()
    {
        LoadLevel();
        TutorialsManager tutorials = null;
        GameObject keyboardPanel = null;
        Engine.Build(() =>
        {
            TutorPanel panel = New<TutorPanel>("TutorBasics", Ui);
            keyboardPanel = Add<Animator>(Go("Keyboard", panel.transform)).gameObject;
            Set(panel, "gamepadPanel", Add<Animator>(Go("Gamepad", panel.transform)).gameObject, "keyboardPanel", keyboardPanel);
            tutorials = New<TutorialsManager>("Tutorials", null, "tutor_basics", panel);
        });
        Engine.Step();
        // The keyboard panel stays hidden after the first frame until the tutorial is asked for.
        Assert.False(keyboardPanel.activeSelf);

        tutorials.ShowTutorialBasics();
        Assert.True(keyboardPanel.activeSelf);
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        Engine.Step(10);
        // Only ten frames after showing, Jump is ignored and the cutscene holds; the Jump at forty
        // frames closes it, so the reading time lies between those two counts.
        Press("Jump");
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        Engine.Step(30);
        Press("Jump");
        Assert.Equal(new[] { "exit" }, keyboardPanel.GetComponent<Animator>().firedTriggers);
        Assert.Equal(_GameState.play, GameMaster.main.state);
        // Bit 0 of the saved tutors mask marks this tutorial as seen.
        Assert.Equal(1u, Saved().tutors & 1);

        tutorials.ShowTutorialBasics();
        // With that bit saved, a second call leaves the state in play instead of showing the panel
        // again.
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Empty(Engine.Errors);
    }
}
