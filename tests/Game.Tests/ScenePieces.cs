using UnityEngine;
using UnityEngine.Events;
using static Scenes;

// Pieces of a level as its scenes hold them, for a test to build into the level (inside Engine.Build
// or a scene builder).
public static class ScenePieces
{
    // A trigger box on the triggers' layer, with a tag and the box's centre.
    public static GameObject TriggerBox(string name, Vector3 at, Vector3 size, string tag = "Untagged", Vector3 center = default)
    {
        GameObject go = Go(name, null, at.x, at.y, at.z);
        go.tag = tag;
        go.layer = LevelScene.TriggerLayer;
        Add<BoxCollider>(go, "isTrigger", true, "size", size, "center", center);
        return go;
    }

    // A trigger sphere on the triggers' layer.
    public static GameObject TriggerSphere(string name, Vector3 at, float radius = 0.5f)
    {
        GameObject go = Go(name, null, at.x, at.y, at.z);
        go.layer = LevelScene.TriggerLayer;
        Add<SphereCollider>(go, "radius", radius).isTrigger = true;
        return go;
    }

    // A scene's event wired to one call.
    public static UnityEvent On(UnityAction call)
    {
        UnityEvent e = new UnityEvent();
        e.AddListener(call);
        return e;
    }

    // A particle effect's prefab.
    public static GameObject Fx(string name) { return Engine.Prefab(name).AddComponent<ParticleSystem>().gameObject; }

    public static CameraPointTimed Shot() { return New<CameraPointTimed>("Shot", null); }

    public static AnimationCurve Linear() { return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)); }

    public static PowerUp PowerUp(PowerUpKind kind)
    {
        return Set(ScriptableObject.CreateInstance<PowerUp>(), "powerUpKind", kind);
    }

    // The Steam client and the achievements manager.
    public static void SteamClient()
    {
        Add<SteamManager>(Go("Steam", null));
        Add<SteamAchievementsManager>(Go("Achievements", null));
    }

    // Something the player uses with Jump while inside its trigger.
    public static T Interactable<T>(string name, Vector3 at, params object[] fields) where T : ButtonInteractable
    {
        return Set(Add<T>(TriggerSphere(name, at, 1f), "actionStart", ActionTag.toExamine, "actionEnd", ActionTag.toBack, "button", inButton.AButton), fields);
    }

    // A saved pickup as its prefab holds it: the art, its ghost and the two collect effects.
    public static T SavedPickup<T>(string name, Vector3 at, params object[] fields) where T : MonoBehaviour
    {
        GameObject go = TriggerSphere(name, at);
        Add<Animator>(go);
        Set(Add<T>(go, "collectObj", Go("Art", go.transform), "ghostObj", Go("Ghost", go.transform),
            "vfxNewCollectPrefab", Fx("NewFx"), "vfxOldCollectPrefab", Fx("OldFx")), fields);
        return go.GetComponent<T>();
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

    // A fruit as the scene holds one: a bomb of the given kind that falls, explodes on a hard landing
    // and can be grabbed.
    public static GrabbableTimeBomb Fruit(ObjectKind kind, Vector3 position, bool explodes = true, bool prefab = false)
    {
        GameObject go = prefab ? Engine.Prefab(kind + "Fruit") : Go(kind + "Fruit", null, position.x, position.y, position.z);
        go.tag = "Fruits";
        Add<Rigidbody>(go);
        Add<SphereCollider>(go, "radius", 0.25f);
        Add<ShowContextButton>(go);
        Add<SurfaceFriction>(go);
        return Add<GrabbableTimeBomb>(go, "kind", kind, "explodeOnImpact", explodes, "artObject", Go("Art", go.transform),
            "fxParticlePrefab", Fx("Explosion"));
    }

    // A dialogue whose speaker is named by a language entry (prefix "page01" names it page01_name),
    // with the nodes that follow it.
    public static DialogueRoot Talk(string prefix, params Dialogue[] nodes) { return Talk(prefix, "name", nodes); }

    // A dialogue that says the language entry prefix_sentence.
    public static DialogueRoot Talk(string prefix, string sentence, params Dialogue[] nodes)
    {
        DialogueRoot d = ScriptableObject.CreateInstance<DialogueRoot>();
        d.prefix = prefix;
        d.sentence = sentence;
        d.nodes.AddRange(nodes);
        return d;
    }

    public static Dialogue Line()
    {
        Dialogue d = ScriptableObject.CreateInstance<Dialogue>();
        d.sentence = "name";
        return d;
    }
}
