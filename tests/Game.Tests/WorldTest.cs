using System;
using UnityEngine;
using UnityEngine.Events;
using static PresentHelpers;
using static Scenes;

// Base of the tests of enemies, hazards, bosses, puzzles, platforms and cutscenes: the level loaded,
// with a few shared scene pieces.
public abstract class WorldTest : GameTest
{
    protected PlayerMaster player;

    protected WorldTest()
    {
        LoadLevel();
        Engine.Step(2);
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMaster>();
    }

    // A fruit as the scene holds one: a bomb of the given kind that falls, explodes on a hard landing
    // and can be grabbed.
    protected static GrabbableTimeBomb Fruit(ObjectKind kind, Vector3 position, bool explodes = true, bool prefab = false)
    {
        GameObject go = prefab ? Engine.Prefab(kind + "Fruit") : Go(kind + "Fruit", null, position.x, position.y, position.z);
        go.tag = "Fruits";
        Add<Rigidbody>(go);
        Add<SphereCollider>(go, "radius", 0.25f);
        Add<ShowContextButton>(go);
        Add<SurfaceFriction>(go);
        return Add<GrabbableTimeBomb>(go, "kind", kind, "explodeOnImpact", explodes, "artObject", Go("Art", go.transform),
            "fxParticlePrefab", Engine.Prefab("Explosion").AddComponent<ParticleSystem>().gameObject);
    }

    // A scene's event wired to one call.
    protected static UnityEvent On(UnityAction call)
    {
        UnityEvent e = new UnityEvent();
        e.AddListener(call);
        return e;
    }

    // Closes the open dialogue once its input is taken.
    protected static void CloseDialogue()
    {
        Engine.Step(35);
        Press("BButton");
        Engine.Step();
    }

    // The player jumps from beside target (the slam lands on the ground, next to its collider) and
    // slams.
    protected void SlamBeside(Component target, float offset)
    {
        player.transform.position = target.transform.position + Vector3.right * offset;
        Press("Jump");
        Engine.Step(15);
        Press("Action");
    }

    // The player walks right until done holds.
    protected static bool Walk(Func<bool> done)
    {
        Input.SetAxis("Horizontal", 1f);
        bool reached = StepUntil(done, 240);
        Input.ReleaseAll();
        return reached;
    }

    // Steps frames until done holds; false if it did not within max frames.
    protected static bool StepUntil(Func<bool> done, int max = 600)
    {
        for (int i = 0; i < max; i++)
        {
            if (done()) return true;
            Engine.Step();
        }
        return done();
    }
}
