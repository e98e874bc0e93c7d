using UnityEngine;
using static Scenes;

// Drives the player by input on the level, frame by frame, and places the pieces a job needs there.
public static class PlayerHelpers
{
    // The button held for the given frames, then released.
    public static void Hold(string button, int frames)
    {
        Input.SetButton(button, true);
        Engine.Step(frames);
        Input.SetButton(button, false);
    }

    // A trigger box at a position, on the triggers' layer, with a tag; build it inside Engine.Build.
    public static GameObject Trigger(string name, Vector3 at, Vector3 size, string tag = "Untagged")
    {
        GameObject go = Go(name, null, at.x, at.y, at.z);
        go.tag = tag;
        go.layer = LevelScene.TriggerLayer;
        Add<BoxCollider>(go, "isTrigger", true, "size", size);
        return go;
    }

    public static PowerUp PowerUp(PowerUpKind kind)
    {
        return Set(ScriptableObject.CreateInstance<PowerUp>(), "powerUpKind", kind);
    }
}
