/*
 * Builds one Boss_01 with the arena pieces its fields expect, then drives fights by stepping the
 * engine, dropping falling mushrooms onto its hit box and reading the animator's fired triggers,
 * health values, colliders, saved flags and stored achievements. Each test builds its boss inside
 * Engine.Build, steps twice, then calls StartFight and CloseDialogue before fighting starts.
 * Knocked reuses that opening plus two bombs to reach the vulnerable state. Animation events such
 * as Attack and ThrowMushroom are called by hand where a test needs them.
 */
using Steamworks;
using UnityEngine;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class BossTests : WorldTest
{
    // The boss as its arena holds it, facing the player from x; hit by mushrooms on its body.
    static Boss_01 Boss(float x, params object[] fields)
    {
        GameObject go = Go("Boss", null, x, 0f, 0f);
        // A -90 degree turn about y points its forward axis down -x, toward lower x.
        go.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        // Kinematic, so gravity and collisions never move it; only the boss's own code does.
        Add<Rigidbody>(go).isKinematic = true;
        Add<Animator>(go);
        SteamClient();
        GameObject hitBox = Go("HitBox", go.transform);
        // Centred one unit up with a height of 2, the box spans from the boss's feet to y = 2, so
        // a mushroom falling on the body lands inside it.
        Add<BoxCollider>(hitBox, "center", Vector3.up).size = new Vector3(1.6f, 2f, 1.6f);
        GrabbableTimeBomb mushroom = Set(Fruit(ObjectKind.mushroom, Vector3.zero, prefab: true), "turnInKinect", false);
        // With both healths at 1, the first bomb empties pre-health and the second brings the
        // fall, as the full-fight test checks.
        Boss_01 boss = Add<Boss_01>(go, "mushroomPrefab", mushroom.gameObject, "receiveDamageFrom", ObjectKind.mushroom,
            "throwPoint", Go("ThrowPoint", go.transform, 0f, 2.5f, 0.8f).transform, "arenaMidPoint", Go("ArenaMid", null, x + 3f, 0f, 0f).transform,
            "damageCollider", hitBox.GetComponent<Collider>(), "defaultCollider", Add<CapsuleCollider>(go, "center", Vector3.up, "radius", 0.8f),
            "attackColliders", Go("AttackColliders", go.transform), "shadow", Go("Shadow", go.transform), "rollingShellTrigger", Go("Shell", go.transform),
            "artObject", Go("Art", go.transform), "cameraIntro", New<CameraPoint>("IntroShot", go.transform), "cameraDefeat", New<CameraPoint>("DefeatShot", go.transform),
            "cameraDefeatPivot", Go("DefeatPivot", go.transform).transform, "startPreHealth", 1, "startHealth", 1,
            "dialogueIntro", Talk("boss01", "intro"),
            "dialogueDefeat", Talk("boss01", "defeat"));
        // Every effect field gets its own ParticleSystem child under the boss.
        foreach (string fx in new[] { "fxAttack", "fxJump", "fxStomp", "fxRoll", "fxDissolveLights", "fxDissolveExplosion" })
            Set(boss, fx, New<ParticleSystem>(fx, go.transform));
        // The caller's name/value pairs are applied last, so they override the defaults above.
        return Set(boss, fields);
    }

    static void DropBombOn(Component target)
    {
        // The mushroom starts 3.5 above the target's origin, 1.5 above the hit box top, already
        // falling at 6 units a second; the 25 steps give it time to land.
        Engine.Build(() => Fruit(ObjectKind.mushroom, target.transform.position + Vector3.up * 3.5f).GetComponent<Rigidbody>().velocity = Vector3.down * 6f);
        Engine.Step(25);
    }

    [Fact]
    public void J32_FightRunsFromStartThroughAnAttackTwoDamageStagesToDefeat()
    {
        Boss_01 boss = null;
        Engine.Build(() => boss = Boss(5f, "useExtra", true));
        Animator anim = boss.GetComponent<Animator>();
        // Two steps let the built objects start up before the fight begins.
        Engine.Step(2);
        // The arena's trigger starts the fight; the intro dialogue runs first.
        boss.StartFight();
        Assert.False(boss.isFighting);
        CloseDialogue();
        Assert.True(boss.isFighting);

        // It runs at the player and swipes; the hit is the animation's event.
        Assert.True(StepUntil(() => anim.firedTriggers.Contains("attack_in"), 120));
        boss.Attack();
        Engine.Step();
        Assert.Equal(2, GameMaster.main.Health);

        DropBombOn(boss);
        Assert.Equal(0, boss.dynPreHealth);
        Assert.Contains("hit", anim.firedTriggers);
        DropBombOn(boss);
        Assert.Contains("fall", anim.firedTriggers);

        Engine.Step(30);
        SlamBeside(boss, 1.15f);
        Assert.True(StepUntil(() => anim.firedTriggers.Contains("die"), 120));
        Assert.Equal(0, boss.dynHealth);
        // Bit 13 is checked both in the live game data and in what was saved.
        Assert.NotEqual(0u, GameMaster.main.LocalGameData.gamebools_01 & 1u << 13);
        Assert.NotEqual(0u, Saved().gamebools_01 & 1u << 13);
        Assert.True(SteamUserStats.StoredAchievements["sku_50_boss02"]);
        Assert.Empty(Engine.Errors);
    }

    // Once fighting, two bombs take it to the vulnerable state, which it leaves by attacking again.
    static Animator Knocked(Boss_01 boss)
    {
        Engine.Step(2);
        boss.StartFight();
        CloseDialogue();
        DropBombOn(boss);
        DropBombOn(boss);
        return boss.GetComponent<Animator>();
    }

    [Fact]
    public void J32_StompJumpTakesItsMoveTime()
    {
        Boss_01 boss = null;
        // The stomp move time has equal minimum and maximum, so its length is fixed at 0.4 s.
        Engine.Build(() => boss = Boss(5f, "useExtra", true, "vulnerableRecoveryTime", 0.5f, "stompMoveTime", new Vector2(0.4f, 0.4f)));
        Animator anim = Knocked(boss);
        Assert.True(StepUntil(() => anim.firedTriggers.Contains("stomp_up"), 90));
        // Half a second to take off, then 0.4 s in the air before the shadow shows where it lands.
        Engine.Step(50);
        Assert.False(Child(boss, "Shadow").activeSelf);
        Engine.Step(6);
        Assert.True(Child(boss, "Shadow").activeSelf);
    }

    [Fact]
    public void J32_ThrownMushroomComesDownOnThePlayer()
    {
        Boss_01 boss = null;
        Engine.Build(() => boss = Boss(5f, "vulnerableRecoveryTime", 0.5f));
        Animator anim = Knocked(boss);
        Assert.True(StepUntil(() => anim.firedTriggers.Contains("throw"), 150));
        // The throw itself is the animation's event.
        boss.ThrowMushroom();
        // Instantiated copies carry the "(Clone)" suffix, which sets the thrown bomb apart from
        // the prefab.
        GrabbableTimeBomb bomb = Engine.All<GrabbableTimeBomb>().Find(b => b.name.EndsWith("(Clone)"));
        Assert.True(StepUntil(() => !bomb.GetComponent<Collider>().enabled, 120));
        // It must come down within 0.3 of the player's x.
        Assert.InRange(bomb.transform.position.x - Player.transform.position.x, -0.3f, 0.3f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J32_HitOnThePlayerDuringTheBombJumpLeavesTheBossHittable()
    {
        Boss_01 boss = null;
        // Equal bounds fix the chase length, so the jump comes within the 60 steps below.
        Engine.Build(() => boss = Boss(5f, "chasingTimeVariation", new Vector2(0.2f, 0.2f)));
        Animator anim = boss.GetComponent<Animator>();
        Engine.Step(2);
        boss.StartFight();
        CloseDialogue();
        // The chase runs out away from the player, so it jumps off to throw bombs; the player is
        // hurt while it is in the air, which ends the attack.
        Assert.True(StepUntil(() => anim.firedTriggers.Contains("jump"), 60));
        Engine.Step(20);
        // The body collider is off while the boss is in the air.
        Assert.False(boss.defaultCollider.enabled);
        Player.ApplyDamage(1, Vector3.left, ObjectKind.enemy);
        // Damaging the player during the jump sends the boss back to its run state with both body
        // and hit box colliders on again.
        Assert.IsType<Boss01_RunState>(boss.currentState);
        Assert.True(boss.defaultCollider.enabled);
        Assert.True(Child(boss, "HitBox").GetComponent<Collider>().enabled);
        Assert.Empty(Engine.Errors);
    }
}
