using System;
using UnityEngine;
using UnityEngine.UI;
using static PresentHelpers;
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

    // Action picks up what lies ahead; the lift animation's event puts it in the hand.
    public static void Grab()
    {
        Press("Action");
        Player.ParentGrabbedObj();
    }

    // Action puts it down; the drop animation's event lets go of it.
    public static void Drop()
    {
        Seconds(1f);
        Press("Action");
        Player.DropGrabbedObj();
        Seconds(1f);
    }

    // Something to carry, of a kind, lying on the ground.
    public static GrabbableTruffle Carryable(string name, Vector3 at, ObjectKind kind)
    {
        GameObject go = Go(name, null, at.x, 0.25f, at.z);
        Add<BoxCollider>(go).size = Vector3.one * 0.5f;
        Add<Rigidbody>(go);
        Add<ShowContextButton>(go, "_inButton", inButton.XButton, "_actionTag", ActionTag.toGrab);
        Add<SurfaceFriction>(go);
        return Add<GrabbableTruffle>(go, "artObject", Go("Art", go.transform), "clueObject", Go("Clue", go.transform, active: false), "kind", kind,
            "fxParticlePrefab", Fx("Fx"), "fxDestroyParticlePrefab", Fx("DestroyFx"), "fxSmellParticle", New<ParticleSystem>("Smell", go.transform),
            "fxHarvestParticle", New<ParticleSystem>("Harvest", go.transform));
    }

    // A dialogue whose speaker is named by a language entry (prefix "page01" names it page01_name),
    // with the nodes that follow it.
    public static DialogueRoot Talk(string prefix, params Dialogue[] nodes)
    {
        DialogueRoot d = ScriptableObject.CreateInstance<DialogueRoot>();
        d.prefix = prefix;
        d.sentence = "name";
        d.nodes.AddRange(nodes);
        return d;
    }

    public static Dialogue Line()
    {
        Dialogue d = ScriptableObject.CreateInstance<Dialogue>();
        d.sentence = "name";
        return d;
    }

    // The speaker of the dialogue on screen, or null.
    public static string Speaker()
    {
        Transform box = Named("DialogueBox").transform;
        return box.gameObject.activeSelf ? box.Find("Name").GetComponent<Text>().text : null;
    }

    public static string SpeakerOf(string prefix) { return Lang.GetString(prefix + "_name").ToUpper(); }

    // Jump once the sentence is typed and the dialogue takes input.
    public static void Next()
    {
        Seconds(0.8f);
        Press("Jump");
    }

    public static Transform Child(Component c, string name) { return c.transform.Find(name); }

    public static GameObject Named(string name) { return Engine.All<Transform>(true).Find(t => t.name == name).gameObject; }
}
