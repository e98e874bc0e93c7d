/*
 * Builds single hazards into the world scene with Engine.Build, then steps the engine frame by
 * frame and checks the player's health, the Animator triggers fired and the events raised. Seconds
 * become frames at 60 steps a second, as the trap test's rounding shows. Most tests also check
 * that Engine.Errors stays empty.
 */
using UnityEngine;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class HazardTests : WorldTest
{
    [Fact]
    public void J31_BeamHurtsAPlayerOnItsRing()
    {
        // Captured inside the build callback so the beam's Animator can be read after stepping.
        CircularBeam beam = null;
        Engine.Build(() =>
        {
            GameObject go = Go("Beam", null, 3f, 0f, 0f);
            Add<Animator>(go);
            beam = Add<CircularBeam>(go, "line", New<LineRenderer>("Ring", go.transform), "fx_shoot", New<ParticleSystem>("Shoot", go.transform),
                "fx_disabled", New<ParticleSystem>("Disabled", go.transform), "rend", New<Renderer>("Art", go.transform));
        });
        // One second of charge, then the ring grows from 0.5 to 8 in 4 s: it is within 0.5 of the
        // player, 3 away, after 1.07 s.
        Engine.Step(60 + 55);
        // 115 steps is 1.92 s, or 0.92 s of growth, so the ring is at 0.5 + 1.875 × 0.92 ≈ 2.22,
        // short of 2.5, and health is still 3.
        Assert.Equal(3, GameMaster.main.Health);
        // 25 more steps make 1.33 s of growth, past the 1.07 s mark, so the player has lost one
        // point.
        Engine.Step(25);
        Assert.Equal(2, GameMaster.main.Health);
        Assert.Contains("shoot", beam.GetComponent<Animator>().firedTriggers);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J31_TrapAlternatesWithItsConfiguredTimes()
    {
        Animator anim = null;
        Engine.Build(() =>
        {
            GameObject go = Go("Trap", null, 3f, 0f, 0f);
            anim = Add<Animator>(go);
            Add<Trap01>(go, "mainCollider", Go("Main", go.transform), "damageCollider", Go("Damage", go.transform), "openedTime", 0.5f, "closedTime", 1f);
        });
        // Open 0.5 s, closed 1 s, open 0.5 s, closed 1 s: it closes at 0.5 and 2, opens at 1.5 and 3.
        int[] expected = { 1, 2, 3, 4 };
        // Each sample time falls between two switches, so the count is settled when read: at 1.25
        // s only the close at 0.5 has fired, and at 1.75 s the opening at 1.5 has fired as well.
        float[] at = { 1.25f, 1.75f, 2.75f, 3.25f };
        for (int i = 0; i < at.Length; i++)
        {
            // Steps only the gap between sample times (75, then 30, 60 and 30 frames), so the
            // engine stands exactly at 1.25, 1.75, 2.75 and 3.25 s.
            Engine.Step(Mathf.RoundToInt(at[i] * 60f) - (i == 0 ? 0 : Mathf.RoundToInt(at[i - 1] * 60f)));
            Assert.Equal(expected[i], anim.firedTriggers.Count);
        }
        Assert.Equal(new[] { "attack", "release", "attack", "release" }, anim.firedTriggers);
    }

    [Fact]
    public void J31_DestructibleBreaksAfterItsHealth()
    {
        int broken = 0, relayed = 0, switched = 0;
        DestructibleObject rock = null;
        Engine.Build(() =>
        {
            // With health 2, the first bomb only damages the rock and the second breaks it.
            rock = Add<DestructibleObject>(Go("Rock", null, 4f, 0f, 0f), "health", 2, "onDestroyEvent", On(() => broken++));
            GameObject box = Go("HitBox", rock.transform, 0f, 0.5f, 0f);
            Add<BoxCollider>(box);
            // Damage on the hit box is passed to the rock through LinkedIKillable, and only damage
            // from a mushroom is taken.
            Add<IKillableReceiver>(box, "LinkedIKillable", rock.gameObject, "receiveDamageFrom", ObjectKind.mushroom, "onReceiveDamage", On(() => relayed++));
            // The lever stands one unit beside the rock, so the same bomb has to reach it too;
            // switched counts those hits.
            GameObject lever = Go("Switch", null, 5f, 0.5f, 0f);
            Add<BoxCollider>(lever);
            Add<DamageReceiverEvent>(lever, "onReceiveDamage", On(() => switched++));
        });
        for (int bombs = 1; bombs <= 2; bombs++)
        {
            // Each round drops one mushroom 3 units above the rock and gives it 60 steps to land
            // and go off.
            Engine.Build(() => Fruit(ObjectKind.mushroom, new Vector3(4f, 3f, 0f)));
            Engine.Step(60);
            Assert.Equal(bombs, relayed);
            Assert.Equal(bombs, switched);
            // broken trails the bomb count by one: it is 0 after the first bomb and 1 after the
            // second.
            Assert.Equal(bombs - 1, broken);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J31_RevealerFiresOnceAtItsCountAndFreesThePlayer()
    {
        int revealed = 0;
        OnDefeatEnemiesRevealer revealer = null;
        Engine.Build(() => revealer = Add<OnDefeatEnemiesRevealer>(Go("Revealer", null), "enemiesToDefeat", 2, "OnDefeatAllEvent", On(() => revealed++)));
        // Two steps let the revealer start before its count is used.
        Engine.Step(2);
        // Each enemy's death event calls it, as the scene wires them.
        revealer.RemoveEnemy();
        Assert.Equal(0, revealed);
        revealer.RemoveEnemy();
        // A third removal, past the count of 2, must not fire the event a second time.
        revealer.RemoveEnemy();
        Assert.Equal(1, revealed);
        Assert.Equal(_GameState.play, GameMaster.main.state);
        // Not being in the static state shows the player was let go.
        Assert.NotSame(Player.staticState, Player.currentState);
    }

    [Fact]
    public void J14_BreakableGroundSinksOnceBrokenAndRestoresItsHits()
    {
        int broken = 0, restored = 0;
        BreakableGround ground = null;
        Transform art = null;
        Engine.Build(() =>
        {
            GameObject go = Go("Breakable", null, 3f, 0f, 0f);
            art = Go("Art", go.transform).transform;
            ground = Add<BreakableGround>(go, "hits", 2, "artObject", art, "onDestroyEvent", On(() => broken++), "onRestoreEvent", On(() => restored++),
                "fxHitParticles", New<ParticleSystem>("Hit", go.transform), "fxBreakParticles", New<ParticleSystem>("Break", go.transform));
        });
        // One step lets the ground start before it is pressed.
        Engine.Step();
        for (int round = 1; round <= 2; round++)
        {
            // This is the first of its 2 hits, so the art must not move yet.
            ground.Press(Player);
            Engine.Step(3);
            Assert.Equal(0f, art.localPosition.y);
            ground.Press(Player);
            // The art sinks from where it stands to moveOffset below in moveDuration, then goes.
            Engine.Step(3);
            // Three steps into the sink the art has barely moved; 30 more put it well below, and
            // 40 more finish the sink and deactivate the art.
            Assert.InRange(art.localPosition.y, -0.1f, 0f);
            Engine.Step(30);
            Assert.InRange(art.localPosition.y, -1f, -0.3f);
            Engine.Step(40);
            Assert.False(art.gameObject.activeSelf);
            Assert.Equal(round, broken);
            // Restore must give back both hits, which the second round proves by needing two
            // presses again.
            ground.Restore();
            Assert.Equal(round, restored);
        }
        Assert.Empty(Engine.Errors);
    }
}
