/*
 * Enemy tests place enemies, a nest and a shooting plant in a world scene and let the engine run,
 * moving the player or sending collision and animation messages by hand. Each test builds its
 * pieces through a helper that sets up a full rig, steps until a state is reached, and checks
 * health, state objects, saved or Steam stats and what is left after death or destruction.
 * StepUntil returns false on timeout, so each of those asserts bounds how many steps a reaction
 * may take.
 */
using FMODUnity;
using Steamworks;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class EnemyTests : WorldTest
{
    // An enemy as the scene holds one: agent, animator, body, effects, a residual to drop, chasing
    // the player; hurt by mushrooms.
    static Enemy01 Enemy(string name, Transform parent, Vector3 position)
    {
        GameObject go = Go(name, parent, position.x, position.y, position.z);
        go.tag = "Enemy";
        go.layer = LevelScene.EnemyLayer;
        go.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        // A one-unit capsule centred at half height sits the body on the ground.
        Add<CapsuleCollider>(go, "center", new Vector3(0f, 0.5f, 0f)).height = 1f;
        Add<Rigidbody>(go).isKinematic = true;
        Add<NavMeshAgent>(go);
        Add<ChasePatternSeekPlayer>(go);
        // The residual is a separate prefab, kinematic so it stays where it is dropped; the death
        // test later finds it active and unparented.
        GameObject residual = Engine.Prefab("Residual");
        residual.AddComponent<Rigidbody>().isKinematic = true;
        return Add<Enemy01>(go, "anim", Add<Animator>(go), "residualObject", residual, "receiveDamageFrom", ObjectKind.mushroom,
            "fxHitParticlePrefab", Fx("Hit"), "fxResidualParticlePrefab", Fx("Residual"), "fxDefendHitParticlePrefab", Fx("Defend"));
    }

    [Fact]
    public void J28_EnemyChasesIsHurtByThrowAndSlamDiesDropsAndCounts()
    {
        Enemy01 enemy = null;
        Engine.Build(() =>
        {
            SteamClient();
            enemy = Enemy("Enemy", null, new Vector3(4f, 0f, 0f));
            // Two points of health: the bomb takes one and the slam the other.
            Set(enemy, "health", 2);
        });
        // Forty-five steps let it enter its chase state and move left from x = 4 toward the
        // player.
        Engine.Step(45);
        Assert.Same(enemy.chaseState, enemy.currentState);
        Assert.True(enemy.transform.position.x < 4f);

        // A bomb thrown down at it explodes on landing.
        Engine.Build(() => Fruit(ObjectKind.mushroom, enemy.transform.position + new Vector3(-1f, 2f, 0f)).GetComponent<Rigidbody>().velocity = Vector3.down * 6f);
        // The mushroom is thrown down from two units above and one to the side, and must hurt the
        // enemy within 30 steps of landing.
        Assert.True(StepUntil(() => enemy.Health == 1, 30));
        Assert.Same(enemy.vulnerableState, enemy.currentState);

        // While it is vulnerable (past the interval between hits) the player slams it.
        Engine.Step(30);
        SlamBeside(enemy, 0.85f);
        Assert.True(StepUntil(() => enemy.isDead, 60));
        Assert.True(enemy.residualObject.activeSelf);
        Assert.Null(enemy.residualObject.transform.parent);
        // 130 steps after death the kill has been added to the Steam stat and the enemy is
        // disabled.
        Engine.Step(130);
        Assert.Equal(1, SteamUserStats.StoredStats["stat_killedTatus"]);
        Assert.False(enemy.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J28_ChasingEnemyHoldsItsHeadOnTheTargetKeepsItsSettingsThroughAFreezeAndLeavesWhenDestroyed()
    {
        Enemy01 enemy = null;
        Transform head = null;
        Engine.Build(() =>
        {
            enemy = Enemy("Enemy", null, new Vector3(4f, 0f, 0f));
            head = Go("Head", enemy.transform, 0f, 1f, 0f).transform;
            // It stands within reach of the player but is set never to attack; its head bone
            // points along its up axis.
            Set(enemy, "chaseSpeed", 0f, "chaseSpeedVariation", 0f, "attackDistance", 5f, "canAttack", false, "headBone", head, "headBoneAxis", Vector3.up);
        });
        Engine.Step(60);
        Assert.Same(enemy.chaseState, enemy.currentState);
        // Two head rotations ten steps apart must differ by under half a degree, showing the head
        // has settled on the target.
        Quaternion settled = head.rotation;
        Engine.Step(10);
        Assert.True(Quaternion.Angle(settled, head.rotation) < 0.5f);

        // A cutscene freezes and then frees the player.
        GameMaster.main.StaticPlayer = true;
        Engine.Step(5);
        GameMaster.main.StaticPlayer = false;
        // Ninety steps after the freeze ends must not bring the attack state, showing canAttack
        // stays false through it.
        Assert.False(StepUntil(() => enemy.currentState == enemy.attackState, 90));

        Object.Destroy(enemy.gameObject);
        Engine.Step();
        // One step after destruction the enemy is no longer in the shared attractables list.
        Assert.DoesNotContain(enemy, SharedManager.attractables);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J29_NestReleasesItsEnemiesOneByOneWhenThePlayerEnters()
    {
        Barracs nest = null;
        BarracsFXTrigger puff = null;
        Engine.Build(() =>
        {
            GameObject go = Go("Nest", null, 5f, 0f, 0f);
            // A 4 × 2 × 4 box raised one unit is the nest's trigger volume.
            Add<BoxCollider>(go, "center", Vector3.up).size = new Vector3(4f, 2f, 4f);
            Transform group = Go("Enemies", go.transform).transform;
            Enemy("Enemy1", group, Vector3.zero);
            Enemy("Enemy2", group, Vector3.zero);
            // The group's two enemies become the nest's enemiesInside, both hidden until it is
            // triggered.
            nest = Add<Barracs>(go, "navmeshCollider", New<Renderer>("NavBlock", go.transform), "enemiesGroup", group, "triggerCollider", go);
            GameObject fx = Go("Puff", go.transform);
            Add<BoxCollider>(fx, "isTrigger", true);
            puff = Add<BarracsFXTrigger>(fx, "fxParticle", New<ParticleSystem>("Fx", fx.transform));
        });
        Engine.Step(5);
        Assert.All(nest.enemiesInside, e => Assert.False(e.activeSelf));

        // The walk right stops once the nest reports it is triggered; at that moment only the
        // first enemy is out.
        Walk(1f, 0f, () => nest.isTriggered);
        Assert.True(nest.enemiesInside[0].activeSelf);
        Assert.False(nest.enemiesInside[1].activeSelf);
        // The second enemy comes out 61 steps later.
        Engine.Step(61);
        Assert.True(nest.enemiesInside[1].activeSelf);
        // The puff's particles start within 60 more steps, and the first enemy has moved left of
        // the nest toward the player.
        Assert.True(StepUntil(() => puff.GetComponentInChildren<ParticleSystem>().isPlaying, 60));
        Assert.True(nest.enemiesInside[0].transform.position.x < 5f);
        Assert.Empty(Engine.Errors);
    }

    // A plant as the scene holds one, with its bullet prefab and an always-on shoot cycle.
    static ShooterPlant Plant(Vector3 position)
    {
        GameObject go = Go("Plant", null, position.x, position.y, position.z);
        Transform head = Go("Head", go.transform).transform;
        GameObject bullet = Engine.Prefab("Bullet");
        bullet.AddComponent<SphereCollider>().radius = 0.2f;
        bullet.AddComponent<Rigidbody>().useGravity = false;
        // The bullet damages only the player layer and, without gravity, flies straight at speed
        // 6.
        Add<StraightBullet>(bullet, "speed", 6f, "damageLayer", (LayerMask)(1 << LevelScene.PlayerLayer), "artObj", Go("Art", bullet.transform),
            "fx_explosionPrefab", Fx("Explosion"), "fx_trail", New<ParticleSystem>("Trail", bullet.transform));
        ShooterPlant plant = Add<ShooterPlant>(go, "turnableObj", head, "triggerAreaCollider", Add<SphereCollider>(go, "isTrigger", true),
            "plantCollider", New<BoxCollider>("Body", go.transform), "shootPosition", Go("Muzzle", head, 0f, 0.6f, 0.5f).transform, "bulletPrefab", bullet,
            "fx_earthDust", New<ParticleSystem>("Dust", go.transform), "shootCycle", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
        Add<Animator>(go);
        return plant;
    }

    [Fact]
    public void J30_PlantRisesForThePlayerAndFiresABulletThatExplodesOnContact()
    {
        ShooterPlant plant = null;
        Engine.Build(() => plant = Plant(new Vector3(6f, 0f, 0f)));
        Animator anim = plant.GetComponent<Animator>();
        Engine.Step(5);
        Assert.Contains("spawn", anim.firedTriggers);
        // The plant rises within five steps of the player being near and asks to shoot within 120
        // more.
        Assert.True(StepUntil(() => anim.firedTriggers.Contains("shoot"), 120));

        // The shot itself is the animation's event.
        plant.SendMessage("Shoot");
        // The fired bullet is found as the one active StraightBullet.
        StraightBullet shot = Engine.All<StraightBullet>().Find(b => b.IsActive());
        CharacterController body = Player.GetComponent<CharacterController>();
        Assert.True(StepUntil(() => shot.GetComponent<Collider>().bounds.Intersects(body.bounds), 90));
        // The collision carries a leftward velocity of 6, as a bullet flying at the player would
        // hit it.
        shot.SendMessage("OnCollisionEnter", new Collision(Vector3.left * 6f));
        Assert.False(shot.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains(RuntimeManager.Played, p => p.path == "event:/StraightBullet/sfx_explosion");
        // The blast hurts the player.
        Assert.Equal(2, GameMaster.main.Health);
        // It stays where it blew up while the explosion plays.
        Vector3 blast = shot.transform.position;
        // After 31 steps the bullet is inactive and has not moved from the blast point.
        Engine.Step(31);
        Assert.False(shot.IsActive());
        Assert.Equal(blast, shot.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J30_PlantHidesWhenTheOnlyTargetInItsAreaIsGone()
    {
        ShooterPlant plant = null;
        GameObject clone = null;
        Engine.Build(() =>
        {
            plant = Plant(new Vector3(0f, 0f, 30f));
            // The plant sits 30 units from the player's start, so the clone, five units from it,
            // is the only target in its area.
            clone = Go("WhiteRaccoo", null, 0f, 0f, 25f);
            clone.tag = "WhiteRaccoo";
            Add<CharacterController>(clone, "center", new Vector3(0f, 0.6f, 0f), "height", 1.2f, "radius", 0.3f);
        });
        Collider body = Child(plant, "Body").GetComponent<Collider>();
        Assert.True(StepUntil(() => plant.GetComponent<Animator>().firedTriggers.Contains("spawn"), 30));
        Assert.True(body.enabled);

        // The clone is gone from inside the area; no exit is sent for it.
        Object.Destroy(clone);
        // The plant must notice the target is gone without any exit message and hide its body
        // within 180 steps.
        Assert.True(StepUntil(() => !body.enabled, 180));
        Assert.Empty(Engine.Errors);
    }
}
