using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Loads the scenes as the game does, drives the player by input frame by frame, and reads back what
// the game shows and saves.
public static class Play
{
    // The level's canvas.
    public static Transform Ui { get { return ContextControl.main.transform.parent; } }

    public static PlayerMaster Player { get { return GameMaster.main.player; } }

    // A scene as the game loads it, on the given save (none: what is stored), with a test's own
    // objects built into it (again at every reload); no frame run yet.
    public static void LoadScene(string name, Action build, GameData save = null, Action objects = null)
    {
        if (save != null) SaveLoad.Save(save, "data");
        // The input device and its listeners are static; a scene unload would have cleared them.
        InputDetector.ControllerInput = InputDetector.InputType.keyboard;
        InputDetector.UpdateButtonIcon = null;
        Engine.RegisterScene(name, () => { build(); if (objects != null) objects(); });
        Engine.LoadScene(name);
    }

    public static GameMaster LoadLevel(Action objects = null, GameData save = null)
    {
        LoadScene(LevelScene.Name, LevelScene.Build, save, objects);
        return GameMaster.main;
    }

    public static GameData Saved() { return SaveLoad.Load<GameData>("data"); }

    // The one object of that name, active or not.
    public static GameObject Named(string name) { return Engine.All<Transform>(true).Single(t => t.name == name).gameObject; }

    // The object at a path of names below c, e.g. "Board/Top".
    public static GameObject Child(Component c, string path)
    {
        Transform t = c.transform;
        foreach (string name in path.Split('/')) t = t.Find(name);
        return t.gameObject;
    }

    public static void Seconds(float s) { Engine.Step(Mathf.RoundToInt(s * 60f)); }

    // Steps frames until done holds; false if it did not within max frames.
    public static bool StepUntil(Func<bool> done, int max = 600)
    {
        for (int i = 0; i < max; i++)
        {
            if (done()) return true;
            Engine.Step();
        }
        return done();
    }

    // The button held for the given frames, then released.
    public static void Press(string button, int frames = 1)
    {
        Input.SetButton(button, true);
        Engine.Step(frames);
        Input.SetButton(button, false);
    }

    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
    }

    // The stick held to the side for the given frames, then let go.
    public static void HoldStick(float h, int frames)
    {
        Input.SetAxis("Horizontal", h);
        Engine.Step(frames);
        Input.ReleaseAll();
    }

    // Holds the stick until done holds, then lets go; done must have come.
    public static void Walk(float h, float v, Func<bool> done)
    {
        Input.SetAxis("Horizontal", h);
        Input.SetAxis("Vertical", v);
        bool reached = StepUntil(done);
        Input.ReleaseAll();
        Assert.True(reached);
    }

    // Walks along x to the given x, and stands there a frame.
    public static void WalkTo(float x)
    {
        float h = Mathf.Sign(x - Player.transform.position.x);
        Walk(h, 0f, () => (x - Player.transform.position.x) * h <= 0f);
        Engine.Step();
    }

    // The player jumps from beside target (the slam lands on the ground, next to its collider) and
    // slams.
    public static void SlamBeside(Component target, float offset)
    {
        Player.transform.position = target.transform.position + Vector3.right * offset;
        Press("Jump");
        Engine.Step(15);
        Press("Action");
    }

    // The engine's part: the clip that the trigger starts calls the player's event method.
    public static void ClipEvent(string trigger, string method)
    {
        Assert.Contains(trigger, Player.anim.firedTriggers);
        Player.anim.firedTriggers.Clear();
        Player.SendMessage(method);
    }

    // Action picks up what lies ahead; the lift clip puts it in the hand.
    public static void Grab()
    {
        Press("Action");
        ClipEvent("lift", "ParentGrabbedObj");
    }

    // Action puts it down; the drop clip lets go of it.
    public static void Drop()
    {
        Seconds(1f);
        Press("Action");
        ClipEvent("drop", "DropGrabbedObj");
        Seconds(1f);
    }

    // Jump once the sentence is typed and the dialogue takes input.
    public static void Next()
    {
        Seconds(0.8f);
        Press("Jump");
    }

    // Closes the open dialogue once its input is taken.
    public static void CloseDialogue()
    {
        Engine.Step(35);
        Press("BButton");
        Engine.Step();
    }

    // The speaker of the dialogue on screen, or null.
    public static string Speaker()
    {
        Transform box = Named("DialogueBox").transform;
        return box.gameObject.activeSelf ? box.Find("Name").GetComponent<Text>().text : null;
    }

    public static string SpeakerOf(string prefix) { return Lang.GetString(prefix + "_name").ToUpper(); }
}
