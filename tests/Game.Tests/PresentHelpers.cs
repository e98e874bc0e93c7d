using UnityEngine;

// Shared by the dialogue, prompt, camera, sound, achievement and tool tests.
public static class PresentHelpers
{
    // The level's canvas.
    public static Transform Ui { get { return ContextControl.main.transform.parent; } }

    public static void LoadLevel()
    {
        // The input device and its listeners are static; a scene unload would have cleared them.
        InputDetector.ControllerInput = InputDetector.InputType.keyboard;
        InputDetector.UpdateButtonIcon = null;
        Engine.RegisterScene(LevelScene.Name, LevelScene.Build);
        Engine.LoadScene(LevelScene.Name);
    }

    // Held for one frame, then released.
    public static void Press(string button)
    {
        Input.SetButton(button, true);
        Engine.Step();
        Input.SetButton(button, false);
    }

    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
    }
}
