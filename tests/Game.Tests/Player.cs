using System;
using UnityEngine;
using static Scenes;

// Loads the level as the game does and drives the player by input, frame by frame.
public static class Player
{
    public static PlayerMaster Load()
    {
        Engine.RegisterScene(LevelScene.Name, LevelScene.Build);
        Engine.LoadScene(LevelScene.Name);
        Engine.Step();
        return GameMaster.main.player;
    }

    // The button held for the given frames, then released.
    public static void Hold(string button, int frames = 1)
    {
        Input.SetButton(button, true);
        Engine.Step(frames);
        Input.SetButton(button, false);
    }

    // The stick held along an axis for the given frames, then let go.
    public static void Run(string axis, float value, int frames)
    {
        Input.SetAxis(axis, value);
        Engine.Step(frames);
        Input.SetAxis(axis, 0f);
    }

    // Steps until the condition holds (at most the given frames); the frames it took.
    public static int Until(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames; i++)
        {
            if (done()) return i;
            Engine.Step();
        }
        return frames;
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
