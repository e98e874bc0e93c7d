using System;
using UnityEngine;
using static Scenes;

// The level as the game loads it, with a test's own objects built into it (again at every reload),
// and the player driven by input.
public static class Collect
{
    public static void Level(Action objects = null)
    {
        Engine.RegisterScene(LevelScene.Name, () => { LevelScene.Build(); if (objects != null) objects(); });
        Engine.LoadScene(LevelScene.Name);
        Engine.Step();
    }

    public static PlayerMaster Player { get { return GameMaster.main.player; } }

    public static GameData Saved() { return SaveLoad.Load<GameData>("data"); }

    public static void Seconds(float s) { Engine.Step(Mathf.RoundToInt(s * 60f)); }

    public static void Press(string button)
    {
        Input.SetButton(button, true);
        Engine.Step();
        Input.SetButton(button, false);
        Engine.Step();
    }

    // Holds the stick until done() or five seconds, then lets go.
    public static void Walk(float h, Func<bool> done)
    {
        Input.SetAxis("Horizontal", h);
        for (int i = 0; i < 300 && !done(); i++) Engine.Step();
        Input.SetAxis("Horizontal", 0f);
        Engine.Step();
    }

    public static void WalkTo(float x)
    {
        float h = Mathf.Sign(x - Player.transform.position.x);
        Walk(h, () => (x - Player.transform.position.x) * h <= 0f);
    }

    // An object on the trigger layer with a trigger sphere.
    public static GameObject Spot(string name, Vector3 at, float radius = 0.5f)
    {
        GameObject go = Go(name, null, at.x, at.y, at.z);
        go.layer = LevelScene.TriggerLayer;
        Add<SphereCollider>(go, "radius", radius).isTrigger = true;
        return go;
    }

    // Something the player uses with Jump while inside its trigger.
    public static T Interactable<T>(string name, Vector3 at, params object[] fields) where T : ButtonInteractable
    {
        return Set(Add<T>(Spot(name, at, 1f), "actionStart", ActionTag.toExamine, "actionEnd", ActionTag.toBack, "button", inButton.AButton), fields);
    }

    public static CameraPointTimed Shot() { return New<CameraPointTimed>("Shot", null); }

    public static GameObject Fx(string name) { return Engine.Prefab(name).AddComponent<ParticleSystem>().gameObject; }

    // A saved pickup as its prefab holds it: the art, its ghost and the two collect effects.
    public static T Pickup<T>(string name, Vector3 at, params object[] fields) where T : MonoBehaviour
    {
        GameObject go = Spot(name, at);
        Add<Animator>(go);
        Set(Add<T>(go, "collectObj", Go("Art", go.transform), "ghostObj", Go("Ghost", go.transform),
            "vfxNewCollectPrefab", Fx("NewFx"), "vfxOldCollectPrefab", Fx("OldFx")), fields);
        return go.GetComponent<T>();
    }

    public static Transform Child(Component c, string name) { return c.transform.Find(name); }

    public static GameObject Named(string name) { return Engine.All<Transform>(true).Find(t => t.name == name).gameObject; }
}
