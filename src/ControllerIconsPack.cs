/*
 * Asset holding one sprite per input prompt for gamepads and for keyboards. Each accessor returns
 * the gamepad sprite when InputDetector reports a gamepad and the keyboard sprite for any other
 * input type, so UI can ask for an icon without checking the device itself.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Input Icons Pack", fileName = "InputIconsPack")]
public class ControllerIconsPack : ScriptableObject
{
    /// <summary>
    /// Gamepad and keyboard fields are paired by name; a new prompt needs both sprites and an
    /// accessor.
    /// </summary>
    [Header("Gamepad Icons")]
    [LargeSprite] public Sprite gamepad_actionButton;
    [LargeSprite] public Sprite gamepad_jumpButton;
    [LargeSprite] public Sprite gamepad_backButton;
    [LargeSprite] public Sprite gamepad_hudButton;
    [LargeSprite] public Sprite gamepad_escapeButton;
    [LargeSprite] public Sprite gamepad_startButton;
    [LargeSprite] public Sprite gamepad_move;

    [Header("Keyboard Icons")]
    [LargeSprite] public Sprite keyboard_actionButton;
    [LargeSprite] public Sprite keyboard_jumpButton;
    [LargeSprite] public Sprite keyboard_backButton;
    [LargeSprite] public Sprite keyboard_hudButton;
    [LargeSprite] public Sprite keyboard_escapeButton;
    [LargeSprite] public Sprite keyboard_startButton;
    [LargeSprite] public Sprite keyboard_move;

    /// <summary>
    /// The input type is read on every call, so an icon fetched again after a device switch matches
    /// the new device.
    /// </summary>
    public Sprite ActionIcon()
    {
        return InputDetector.ControllerInput == InputDetector.InputType.gamepad ? gamepad_actionButton : keyboard_actionButton;
    }
    public Sprite JumpIcon()
    {
        return InputDetector.ControllerInput == InputDetector.InputType.gamepad ? gamepad_jumpButton : keyboard_jumpButton;
    }
    /// <summary>
    /// Returns the same back-button sprites as BackButtonIcon, so both prompts show one icon.
    /// </summary>
    public Sprite PowerUpOrCancelIcon()
    {
        return InputDetector.ControllerInput == InputDetector.InputType.gamepad ? gamepad_backButton : keyboard_backButton;
    }
    public Sprite HudButtonIcon()
    {
        return InputDetector.ControllerInput == InputDetector.InputType.gamepad ? gamepad_hudButton : keyboard_hudButton;
    }
    public Sprite BackButtonIcon()
    {
        return InputDetector.ControllerInput == InputDetector.InputType.gamepad ? gamepad_backButton : keyboard_backButton;
    }
    public Sprite StartButtonIcon()
    {
        return InputDetector.ControllerInput == InputDetector.InputType.gamepad ? gamepad_startButton : keyboard_startButton;
    }
    public Sprite MoveIcon()
    {
        return InputDetector.ControllerInput == InputDetector.InputType.gamepad ? gamepad_move : keyboard_move;
    }
}
