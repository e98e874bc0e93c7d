/*
 * Exercises a level's puzzle pieces in a small world scene: powered chain links, a fruit counter,
 * a cauldron, pads that each need a fruit, a balance plate, rising step platforms, a lap through
 * path points, and a floor-pad grid that opens a jail. Small builders make trigger zones, the
 * jail, grid floors and a tagged body for another player. The tests move objects by setting their
 * positions directly, step frames, and count the components' events through callbacks. Tests that
 * use LoadLevel also call CheckpointManager.main.Load to check what a reload restores.
 */
using System.Collections.Generic;
using FMODUnity;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class PuzzleTests : WorldTest
{
    // A trigger zone of the given size, on a kinematic body when it moves.
    static GameObject Zone(string name, Transform parent, Vector3 position, Vector3 size, bool body = false)
    {
        GameObject go = Go(name, parent, position.x, position.y, position.z);
        // Unity reports trigger contacts only when one of the two colliders has a Rigidbody. Chain
        // links are zones meeting zones, so they are built with body set and a kinematic body that
        // ignores physics.
        Add<BoxCollider>(go, "isTrigger", true).size = size;
        if (body) Add<Rigidbody>(go).isKinematic = true;
        return go;
    }

    // A jail gate that a solved puzzle opens.
    static GridJail Jail(Vector3 at)
    {
        GameObject cell = Go("Jail", null, at.x, at.y, at.z);
        // The gate moves over 0.5 on a linear curve; J33_FloorPadGridSwitchedOnOpensTheJail checks
        // that its bars end at -moveSize and that the Block object is switched off.
        return Add<GridJail>(cell, "artObj", Go("Bars", cell.transform), "collliderObj", New<BoxCollider>("Block", cell.transform).gameObject,
            "fxMove", New<ParticleSystem>("Fx", cell.transform), "moveCurve", Linear(), "moveTime", 0.5f, "sfx_Move", "event:/GridJail/Move");
    }

    // A floor pad of a grid, with the trigger a player steps into.
    static QBertFloor PadFloor(string name, Transform grid, Vector3 at)
    {
        GameObject floor = Go(name, grid, at.x, at.y, at.z);
        // The pad rests 0.02 above the floor; the grid test expects -0.04 while the pad is
        // pressed.
        Transform pad = Go("Pad", floor.transform, 0f, 0.02f, 0f).transform;
        QBertFloor qbert = Add<QBertFloor>(floor, "floorOn", Go("On", floor.transform), "floorOff", Go("Off", floor.transform), "pad", pad, "fxActivation", New<ParticleSystem>("Fx", floor.transform));
        // The 0.5-high trigger raised by 0.25 spans from the floor up to 0.5.
        Add<ChildTrigger>(Zone("Trigger", floor.transform, Vector3.up * 0.25f, new Vector3(0.8f, 0.5f, 0.8f)));
        return qbert;
    }

    // Another player's body, tagged as its collider.
    static GameObject OtherBody(Vector3 at)
    {
        GameObject other = Go("OtherBody", null, at.x, at.y, at.z);
        // The PlayerCollider tag marks the body as a player collider; the box centered at 0.5 with
        // height 1 spans from its feet up to 1.
        other.tag = "PlayerCollider";
        Add<BoxCollider>(other, "center", Vector3.up * 0.5f).size = new Vector3(0.5f, 1f, 0.5f);
        // The kinematic body lets the grid's triggers, which have none, report it.
        Add<Rigidbody>(other).isKinematic = true;
        return other;
    }

    [Fact]
    public void J33_ChainIsPoweredFromStartToEnd()
    {
        int finished = 0, off = 0;
        Transform link = null;
        Engine.Build(() =>
        {
            Chain.ChainNode[] kinds = { Chain.ChainNode.start, Chain.ChainNode.node, Chain.ChainNode.end };
            for (int i = 0; i < 3; i++)
            {
                // Nodes sit at x=3, 4 and 5 with size 1.2, so neighbours on one line overlap by
                // 0.2. The middle one starts at z=3, where its span of 2.4–3.6 misses the others'
                // span of -0.6–0.6.
                GameObject node = Zone("Node" + i, null, new Vector3(3f + i, 0.5f, i == 1 ? 3f : 0f), Vector3.one * 1.2f, true);
                node.tag = "ChainNode";
                Chain chain = Add<Chain>(node, "thisNode", kinds[i], "onFinishEvent", On(() => finished++));
                if (i == 1) link = node.transform;
                // Only the end node counts its deactivations.
                if (i == 2) Set(chain, "onDeactivateEvent", On(() => off++));
            }
        });
        // With the gap open for forty frames, the end is never powered.
        Engine.Step(40);
        Assert.Equal(0, finished);
        // The player pushes the middle link in between.
        link.position = new Vector3(4f, 0.5f, 0f);
        Engine.Step(20);
        Assert.Equal(0, finished);
        // Power reaches the end between twenty and thirty-five frames after the link is in place.
        Engine.Step(15);
        Assert.Equal(1, finished);
        int wasOff = off;
        // Pulling the link back out makes the end deactivate within two frames.
        link.position = new Vector3(4f, 0.5f, 3f);
        Engine.Step(2);
        Assert.True(off > wasOff);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J33_ChainLoopPassesPowerOnceRound()
    {
        int finished = 0;
        int[] on = new int[3], off = new int[3];
        Transform start = null;
        Engine.Build(() =>
        {
            GameObject s = Zone("Start", null, new Vector3(3f, 0.5f, 3f), Vector3.one * 1.2f, true);
            s.tag = "ChainNode";
            Add<Chain>(s, "thisNode", Chain.ChainNode.start);
            start = s.transform;
            // Three links that all touch one another, the last of them the end.
            Vector3[] at = { new Vector3(6f, 0.5f, 3f), new Vector3(7f, 0.5f, 3f), new Vector3(6.5f, 0.5f, 3.8f) };
            for (int i = 0; i < 3; i++)
            {
                // Each lambda needs its own copy: a C# for loop shares one variable, so capturing
                // i would leave every callback using 3 and running out of the arrays.
                int n = i;
                GameObject node = Zone("Link" + i, null, at[i], Vector3.one * 1.2f, true);
                node.tag = "ChainNode";
                Add<Chain>(node, "thisNode", i == 2 ? Chain.ChainNode.end : Chain.ChainNode.node, "onActivateEvent", On(() => on[n]++),
                    "onDeactivateEvent", On(() => off[n]++), "onFinishEvent", On(() => finished++));
            }
        });
        Engine.Step(10);
        // Deactivations from the settling frames are cleared so that only those caused by moving
        // the start are counted.
        System.Array.Clear(off);
        // At x=5 the start spans 4.4–5.6 and touches only link 0 (5.4–6.6), so power enters the
        // loop there.
        start.position = new Vector3(5f, 0.5f, 3f);
        Engine.Step(60);
        // Each link activates exactly once even though power can go round the loop.
        Assert.Equal(new[] { 1, 1, 1 }, on);
        Assert.Equal(1, finished);
        start.position = new Vector3(3f, 0.5f, 3f);
        Engine.Step(2);
        // Moving the start away deactivates each link once.
        Assert.Equal(new[] { 1, 1, 1 }, off);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J33_FruitsAreCountedToTheTarget()
    {
        int solved = 0;
        Text counter = null;
        Engine.Build(() =>
        {
            counter = New<Text>("Counter", null);
            // The basket spans x 3–5 and z -1–1 and accepts only oranges, two of them to be
            // solved.
            Add<FruitsCounter>(Zone("Basket", null, new Vector3(4f, 0.5f, 0f), new Vector3(2f, 1f, 2f)), "objectsToActivate", 2,
                "acceptedObjects", ObjectKind.orange, "counter", counter, "onActivateEvent", On(() => solved++));
        });
        Engine.Build(() => Fruit(ObjectKind.orange, new Vector3(3.6f, 1.5f, 0f), false));
        Engine.Build(() => Fruit(ObjectKind.lemon, new Vector3(4.4f, 1.5f, 0.5f), false));
        Engine.Step(90);
        // The lemon is not counted, and the count shows as two digits.
        Assert.Equal("01", counter.text);
        GrabbableTimeBomb last = null;
        Engine.Build(() => last = Fruit(ObjectKind.orange, new Vector3(4.4f, 1.5f, -0.5f), false));
        Engine.Step(90);
        Assert.Equal("02", counter.text);
        Assert.Equal(1, solved);
        // A counted fruit is no longer available.
        Assert.False(last.IsAvailable());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J33_CauldronCooksTheRightFruit()
    {
        int solved = 0;
        MagicCaldron cauldron = null;
        Engine.Build(() =>
        {
            // SteamClient comes first so that the cook stat can be read from SteamUserStats
            // afterwards.
            SteamClient();
            GameObject go = Zone("Cauldron", null, new Vector3(4f, 0.5f, 0f), new Vector3(1.5f, 1f, 1.5f));
            Add<Animator>(go);
            GameObject smoke = Go("Smoke", go.transform);
            Add<Renderer>(smoke);
            // Both fruits are accepted, but only a lemon solves the cauldron.
            cauldron = Add<MagicCaldron>(go, "interactWith", ObjectKind.orange | ObjectKind.lemon, "activateWith", ObjectKind.lemon, "circleSmoke", smoke,
                "cameraInteract", New<CameraPoint>("InteractShot", go.transform), "cameraZoom", New<CameraPointTimed>("ZoomShot", go.transform, "timer", 0.5f),
                "onSolveEvent", On(() => solved++));
            foreach (string fx in new[] { "fxPuffParticle", "fxPuffDissolveParticle", "fxBubbles", "fxBoil" })
                Set(cauldron, fx, New<ParticleSystem>(fx, go.transform));
        });
        GameObject smokeRing = Child(cauldron, "Smoke");
        foreach (ObjectKind kind in new[] { ObjectKind.orange, ObjectKind.lemon })
        {
            Engine.Build(() => Fruit(kind, new Vector3(4f, 1.5f, 0f), false));
            Engine.Step(100);
            // The smoke ring shows after the orange and is gone after the lemon.
            Assert.Equal(kind == ObjectKind.orange, smokeRing.activeSelf);
        }
        // Of the two fruits, only the one that does not solve it can have played the error sound.
        Assert.Contains(RuntimeManager.Played, p => p.path == "event:/MagicCaldron/sfx_Error");
        Engine.Step(40);
        Assert.Equal(1, solved);
        // The cooked mask holds both fruits, and the stat counts one cooking each.
        Assert.Equal((uint)(ObjectKind.orange | ObjectKind.lemon), Saved().fruitsCooked);
        Assert.Equal(2, SteamUserStats.StoredStats["stat_cookTimes"]);
        // After its camera shots the game is back in play.
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J33_PadsSolveWhenAllHoldTheirFruit()
    {
        int solved = 0;
        Engine.Build(() =>
        {
            GameObject checker = Go("Checker", null, 4f, 0f, 0f);
            for (int i = 0; i < 2; i++)
                Add<ObjectSeqComponent>(Zone("Pad" + i, checker.transform, new Vector3(i * 2f, 0.25f, 0f), new Vector3(1f, 0.5f, 1f)), "acceptedObjects", ObjectKind.apple);
            Add<ObjectSeqChecker>(checker, "onActivateEvent", On(() => solved++));
        });
        Engine.Build(() => Fruit(ObjectKind.apple, new Vector3(4f, 1f, 0f), false));
        Engine.Step(60);
        // One apple on the first pad is not enough.
        Assert.Equal(0, solved);
        Engine.Build(() => Fruit(ObjectKind.apple, new Vector3(6f, 1f, 0f), false));
        Engine.Step(60);
        Assert.Equal(1, solved);
        // Once both hold an apple, every pad reports finished.
        Assert.All(Engine.All<ObjectSeqComponent>(), p => Assert.True(p.finished));
    }

    [Fact]
    public void J33_PlateSolvedBeforeAReloadLetsGoAfterIt()
    {
        int released = 0;
        GrabbableTimeBomb fruit = null;
        LoadLevel(() =>
        {
            Add<BalanceMechanism>(Zone("Plate", null, new Vector3(3f, 0.5f, 3f), new Vector3(1.5f, 1f, 1.5f)), "interactWith", ObjectKind.orange,
                "meshRenderer", New<Renderer>("Mesh", null), "sfxSource", New<AudioSource>("Sfx", null), "onReleaseEvent", On(() => released++));
            fruit = Fruit(ObjectKind.orange, new Vector3(1f, 0.25f, 3f), false);
        });
        // Thirty frames let the start point save with the fruit still at x=1.
        Engine.Step(30);
        // Set on the plate after the start point saved; the reload puts the fruit back.
        fruit.transform.position = new Vector3(3f, 0.5f, 3f);
        Engine.Step(30);
        CheckpointManager.main.Load();
        Engine.Step(30);
        Assert.True((fruit.transform.position - new Vector3(1f, 0.25f, 3f)).magnitude < 0.01f);
        fruit.transform.position = new Vector3(3f, 0.5f, 3f);
        Engine.Step(30);
        fruit.transform.position = new Vector3(1f, 0.5f, 3f);
        Engine.Step(30);
        // Exactly one release: the press from before the reload yields no second one.
        Assert.Equal(1, released);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J33_StepsRiseAndFallInTurnAndStartOverAfterAReload()
    {
        PlatformStepsMaster master = null;
        List<Transform> steps = new List<Transform>();
        LoadLevel(() =>
        {
            // One step alone that runs from the start, and three that a switch starts.
            GameObject single = Go("Single", null, 3f, 0f, -3f);
            // This master runs from the start, and its only step is Step0.
            Add<PlatformStepsMaster>(single, "playOnStart", true);
            master = Add<PlatformStepsMaster>(Go("Steps", null, 3f, 0f, 3f));
            for (int i = 0; i < 4; i++)
            {
                // Step0 goes under the lone master; steps 1–3 go under the switched master, at
                // local x equal to their index.
                GameObject step = Go("Step" + i, i == 0 ? single.transform : master.transform, i, 0f, 0f);
                steps.Add(Go("Platform", step.transform).transform);
                // Step0 has no sound, so the later search by path finds only the switched steps'
                // instances.
                Add<PlatformStep>(step, "platformObj", steps[i], "platformMoveSfx", i == 0 ? "" : "event:/Platform/Step");
            }
        });
        Engine.Step(2);
        master.SetActive(true);
        Engine.Step(140);
        // The reload comes while the second step still rises.
        Assert.InRange(steps[2].localPosition.z, 0.1f, 2.9f);
        CheckpointManager.main.Load();
        Engine.Step();
        // After the reload every step sound has its loop parameter at 0.
        Assert.All(FMODUnity.RuntimeManager.Instances.FindAll(e => e.path == "event:/Platform/Step"), e => Assert.Equal(0f, e.Parameters["platformMove_loop"]));
        Assert.Equal(3f, steps[2].localPosition.z);
        master.SetActive(true);
        Engine.Step(30);
        // Thirty frames after the restart the first switched step has moved while the last is
        // still at rest, so the steps go in turn.
        Assert.True(steps[1].localPosition.z < 3f);
        Assert.Equal(3f, steps[3].localPosition.z);
        // The lone step has gone up and come back down.
        Engine.Step(40);
        Assert.Equal(3f, steps[0].localPosition.z);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J33_LapIsRunThroughThePointsInOrder()
    {
        int solved = 0;
        List<GameObject> points = new List<GameObject>();
        Engine.Build(() =>
        {
            Transform path = Go("Path", null).transform;
            for (int i = 0; i < 3; i++)
            {
                // Points sit at x=2, 3.5 and 5, each thin in x and 4 wide in z, so walking right
                // crosses them in order.
                GameObject point = Zone("Point" + i, path, new Vector3(2f + i * 1.5f, 0.5f, 0f), new Vector3(0.2f, 1f, 4f));
                Add<PlayerPathPoint>(point);
                points.Add(point);
                // A decoration among the points takes no place in the lap.
                if (i == 0) Go("Bush", path, 2.7f, 0f, 3f);
            }
            Add<PlayerPathChecker>(Go("Checker", null), "pathGroup", path, "onFinishEvent", On(() => solved++));
        });
        // Past x=3.8 only two points have been crossed, so the lap is not finished.
        Walk(1f, 0f, () => Player.transform.position.x > 3.8f);
        Assert.Equal(0, solved);
        Walk(1f, 0f, () => Player.transform.position.x > 5.2f);
        Assert.Equal(1, solved);
        // A finished lap leaves every point inactive.
        Assert.All(points, p => Assert.False(p.activeSelf));
    }

    [Fact]
    public void J33_FloorPadGridSwitchedOnOpensTheJail()
    {
        GridJail jail = null;
        Transform padA = null;
        GameObject other = null;
        Engine.Build(() =>
        {
            jail = Jail(new Vector3(8f, 0f, 0f));
            GameObject grid = Go("Grid", null);
            // padA belongs to the floor at (3, 0, 2), which the other body visits; the player
            // meets the floor at (4, 0, 0).
            padA = Child(PadFloor("Floor0", grid.transform, new Vector3(3f, 0f, 2f)), "Pad").transform;
            PadFloor("Floor1", grid.transform, new Vector3(4f, 0f, 0f));
            Add<QBertMaster>(grid, "onFinishEvent", On(jail.Open));
            other = OtherBody(new Vector3(3f, 0f, 5f));
        });
        Engine.Step(2);
        other.transform.position = new Vector3(3f, 0f, 2f);
        Engine.Step(20);
        // A pressed pad sits 0.06 below its resting 0.02.
        Assert.Equal(-0.04f, padA.localPosition.y, 3);
        other.transform.position = new Vector3(3f, 0f, 5f);
        Engine.Step(20);
        Assert.Equal(0.02f, padA.localPosition.y, 3);
        // The pad springs back when the body leaves, but the jail stays shut because one floor is
        // still off.
        Assert.False(jail.isOpen);

        // Walking right until the jail opens; with the first floor still counted, the second
        // finishes the grid.
        Walk(1f, 0f, () => jail.isOpen);
        Engine.Step(40);
        // Forty frames outlast the 0.5 move, so the bars have dropped by the full moveSize.
        Assert.Equal(-jail.moveSize, jail.artObj.transform.localPosition.y, 3);
        Assert.False(Child(jail, "Block").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J33_ReloadPutsTheGridAndTheJailBackAsEachCheckpointHadThem()
    {
        int solved = 0;
        GridJail jail = null;
        QBertFloor floor = null;
        GameObject other = null;
        LoadLevel(() =>
        {
            jail = Jail(new Vector3(8f, 0f, 3f));
            GameObject grid = Go("Grid", null);
            floor = PadFloor("Floor", grid.transform, new Vector3(3f, 0f, 2f));
            Add<QBertMaster>(grid, "onFinishEvent", On(() => { solved++; jail.Open(); }));
            other = OtherBody(new Vector3(3f, 0f, 5f));
        });
        Engine.Step(2);
        // Found once, after two frames, so that its loop parameter can be read after the reload.
        FMOD.Studio.EventInstance gateSound = FMODUnity.RuntimeManager.Instances.Find(e => e.path == "event:/GridJail/Move");
        // The other player solves it after the checkpoint, and the reload undoes that.
        void SolveThenReload(int times)
        {
            // With the grid's only floor pressed and then left, the grid is finished, and solved
            // must equal the number of rounds so far.
            other.transform.position = new Vector3(3f, 0f, 2f);
            Engine.Step(10);
            other.transform.position = new Vector3(3f, 0f, 5f);
            Engine.Step(5);
            Assert.Equal(times, solved);
            CheckpointManager.main.Load();
            Engine.Step();
            // Each reload must turn the floor off again.
            Assert.False(floor.GetState());
        }
        // The start point saved it unsolved; the reload comes while the gate still moves.
        SolveThenReload(1);
        // Only a few frames have passed since the 0.5 move began, so the reload interrupts it; the
        // gate is closed again with its effect and its loop sound stopped.
        Assert.False(jail.isOpen);
        Assert.False(Child(jail, "Fx").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(0f, gateSound.Parameters["platformMove_loop"]);

        // The next checkpoint finds it unsolved again.
        Walk(1f, 0f, () => CheckpointManager.main.lastCheckpoint.name == "Checkpoint");
        SolveThenReload(2);
        Assert.Empty(Engine.Errors);
    }
}
