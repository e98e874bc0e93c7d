/*
 * Tests the level's moving platforms and a floating crate by building each into the scene,
 * stepping frames at sixty per second and checking positions, rotations, collider state and
 * events. Each test builds its pieces inside Engine.Build and keeps the parts it checks in locals
 * captured by the lambdas, which are read only after the build has run. RisePlatform is shared by
 * two tests, one of which builds it through LoadLevel so that it goes through a checkpoint reload.
 * The player is moved either by Walk or by being placed directly.
 */
using UnityEngine;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class PlatformTests : WorldTest
{
    [Fact]
    public void J34_PathPlatformGoesForthThenBack()
    {
        PlatformPathBackForth path = null;
        Engine.Build(() =>
        {
            GameObject go = Go("PathPlatform", null);
            Transform corners = Go("Corners", go.transform).transform;
            // Three corners make an L: 2 units along x, then 2 along z. A run of 4 units at speed
            // 4 takes about a second plus damping, well inside the 180-frame (3 s) limits below.
            foreach (Vector3 p in new[] { new Vector3(2f, 1f, 0f), new Vector3(4f, 1f, 0f), new Vector3(4f, 1f, 2f) })
                New<PathCorner>("Corner", corners, "radius", 0.5f).transform.position = p;
            // The platform starts on the first corner at (2,1,0), which is where the return trip
            // must end.
            path = Add<PlatformPathBackForth>(go, "platform", Go("Platform", go.transform, 2f, 1f, 0f).transform, "pathGroup", corners,
                "forwardSpeed", 4f, "backwardSpeed", 4f, "damp", 0.2f);
        });
        Assert.True(StepUntil(() => !path.isPlaying, 180));
        Assert.True((path.platform.position - new Vector3(4f, 1f, 2f)).magnitude < 0.1f);
        // A switch of the scene sends it back.
        path.GoBack();
        // One frame is run before waiting again, since StepUntil tests its condition before
        // stepping and could otherwise return at once on the stop left by the first trip.
        Engine.Step();
        Assert.True(StepUntil(() => !path.isPlaying, 180));
        Assert.True((path.platform.position - new Vector3(2f, 1f, 0f)).magnitude < 0.1f);
    }

    // A platform that rises 2 units from its rest, with a middle stop.
    static PlatformRise RisePlatform()
    {
        GameObject go = Go("RisePlatform", null, 6f, 0f, 3f);
        // With a linear curve, the root at (6,0,3) and the stops at local heights 2, 1 and 0, the
        // platform rests at world y 0 and tops out at y 2.
        return Add<PlatformRise>(go, "platform", Go("Platform", go.transform).transform, "pointUp", Go("Up", go.transform, 0f, 2f, 0f).transform,
            "pointMiddle", Go("Middle", go.transform, 0f, 1f, 0f).transform, "pointDown", Go("Down", go.transform).transform,
            "moveCurve", Linear(), "fxDust", New<ParticleSystem>("Dust", go.transform), "platformMoveSfx", "event:/Platform/Rise");
    }

    [Fact]
    public void J34_RisePlatformGoesUpAndDownAsThePlayerComesAndGoes()
    {
        Transform platform = null;
        Engine.Build(() =>
        {
            PlatformRise rise = RisePlatform();
            platform = Child(rise, "Platform").transform;
            GameObject zone = Go("Zone", null, 3f, 0.5f, 0f);
            // The trigger is 1 unit wide around x 3 and 4 deep, so walking right from the start
            // crosses it both entering and leaving.
            Add<BoxCollider>(zone, "isTrigger", true).size = new Vector3(1f, 1f, 4f);
            Add<ColliderTrigger>(zone, "onTriggerEnterEvent", On(rise.MoveUp), "onTriggerExitEvent", On(rise.MoveDown));
        });
        // The player walks right into the zone until the rise begins, then stands; 70 frames let
        // the 2-unit move finish.
        Walk(1f, 0f, () => platform.position.y > 0f);
        Engine.Step(70);
        Assert.Equal(2f, platform.position.y, 3);
        // Walking on to the right, out of the far side, calls MoveDown; the wait ends once the
        // platform leaves the top.
        Walk(1f, 0f, () => platform.position.y < 2f);
        Engine.Step(70);
        Assert.Equal(0f, platform.position.y, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J34_RisePlatformReloadedBackAtItsRestStopsItsMoveSound()
    {
        PlatformRise rise = null;
        // Built through LoadLevel so that the platform is part of the level a checkpoint reload
        // rebuilds.
        LoadLevel(() => rise = RisePlatform());
        Engine.Step(2);
        rise.MoveUp();
        // 20 frames leave the platform mid-rise, with its move sound going, when the checkpoint is
        // reloaded.
        Engine.Step(20);
        CheckpointManager.main.Load();
        Engine.Step();
        Assert.Equal(0f, Child(rise, "Platform").transform.position.y);
        FMOD.Studio.EventInstance sound = FMODUnity.RuntimeManager.Instances.Find(e => e.path == "event:/Platform/Rise");
        // The loop parameter back at 0 shows the sound was set to stop after the reload rather
        // than left running.
        Assert.Equal(0f, sound.Parameters["platformMove_loop"]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J34_FallingPlatformTipsAndIsSolidOnlyOnceBack()
    {
        Collider solid = null;
        Transform art = null;
        Engine.Build(() =>
        {
            GameObject go = Go("FallingPlatform", null, 3f, 1f, 0f);
            solid = Add<BoxCollider>(go);
            solid.GetComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
            art = Go("Art", go.transform).transform;
            Add<PlatformFalling>(go, "artObj", art, "platCollider", solid, "walkableTime", 0.5f, "recoverTime", 1f, "moveTime", 0.5f);
        });
        // Dropped from y 2 onto the 2 by 2 slab at (3,1,0), the player lands and starts its 0.5 s
        // (30-frame) walkable countdown.
        Player.transform.position = new Vector3(3f, 2f, 0f);
        Assert.True(StepUntil(() => !solid.enabled, 90));
        // 35 frames outlast the 30-frame moveTime, so the art has finished tipping to about 90
        // degrees.
        Engine.Step(35);
        Assert.InRange(Quaternion.Angle(Quaternion.identity, art.localRotation), 89f, 91f);
        // Recovering: it swings back, and only then can it be stood on.
        Engine.Step(60 + 15);
        Assert.True(Quaternion.Angle(Quaternion.identity, art.localRotation) < 85f);
        Assert.False(solid.enabled);
        // 20 further frames pass the end of the swing (15 + 20 = 35 > 30). By then the player, no
        // longer held up, has fallen to the ground at y 0.
        Engine.Step(20);
        Assert.True(solid.enabled);
        Assert.Equal(Quaternion.identity, art.localRotation);
        Assert.True(Player.transform.position.y < 0.1f);
    }

    [Fact]
    public void J34_TurningPlatformTurnsAfterItsDelayInALaterScene()
    {
        // Two seconds pass before the level loads, so the 1 s delay is measured from when the
        // platform appeared. Counted from the start of the run, the platform would already be
        // turning at the first check.
        Engine.Step(120);
        Engine.LoadScene(LevelScene.Name);
        Transform turning = null;
        Engine.Build(() =>
        {
            GameObject go = Go("TurningPlatform", null, 4f, 1f, 0f);
            turning = Go("Platform", go.transform).transform;
            Add<PlatformTurning>(go, "platformObject", turning, "platformArt", Go("Art", turning).transform, "startDelay", 1f,
                "antecipationCurve", Linear(), "turningCurve", Linear());
        });
        // 60 frames are exactly the 1 s delay, so no turn has started yet.
        Engine.Step(60);
        Assert.Equal(Quaternion.identity, turning.localRotation);
        // 65 more frames give the linear anticipation and turn time to reach a quarter turn.
        Engine.Step(65);
        Assert.InRange(Quaternion.Angle(Quaternion.identity, turning.localRotation), 89.9f, 90.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J16_FloatingCrateReportsItsTimeUpOnce()
    {
        int timeUp = 0;
        Engine.Build(() =>
        {
            GameObject water = Go("Water", null, 3f, 0.5f, 0f);
            water.tag = "Water";
            Add<BoxCollider>(water, "isTrigger", true).size = new Vector3(2f, 1f, 2f);
            // The crate starts 1.5 units above the water and falls into it under its Rigidbody.
            GameObject crate = Go("Crate", null, 3f, 2f, 0f);
            Add<Rigidbody>(crate);
            Add<BoxCollider>(crate).size = Vector3.one * 0.5f;
            Add<Buoyancy>(crate, "maxBuoyancyTime", 0.5f, "onTimeUpEvent", On(() => timeUp++));
        });
        // 120 frames are 2 s, four times the 0.5 s buoyancy limit, so a repeated report would show
        // as a count above 1.
        Engine.Step(120);
        Assert.Equal(1, timeUp);
    }
}
