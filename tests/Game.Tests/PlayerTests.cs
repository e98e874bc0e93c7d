/*
 * Tests the player's moves, damage, swimming, pickups and power-ups in the level by driving input
 * through Play's helpers. Each test checks the player's current state, the GameMaster's counters
 * and the objects built for it. Extra pieces are built inside Engine.Build and captured in locals,
 * and time is counted in frames at sixty per second, as Play.Seconds converts. The static helpers
 * at the end build pickups and pools and run the common move sequences (lift, slam, double jump).
 * They assert each state those sequences pass through, so a test fails at the step where the
 * sequence broke.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class PlayerTests : WorldTest
{
    [Fact]
    public void J13_RunsTurnsJumpsLandsAndDoubleJumpsOnlyWithThePowerUp()
    {
        PlayerMaster p = Player;
        // Held right for 30 frames, the player must be running, be past x 1 and face +x (dot with
        // right above 0.99).
        Input.SetAxis("Horizontal", 1f);
        Engine.Step(30);
        Assert.Same(p.runningState, p.currentState);
        Assert.True(p.transform.position.x > 1f);
        Assert.True(Vector3.Dot(p.transform.forward, Vector3.right) > 0.99f);
        Input.ReleaseAll();
        // Two frames after letting go are enough to fall back to idle.
        Engine.Step(2);
        Assert.Same(p.idleState, p.currentState);

        // Without the power-up the second press adds nothing, so this apex is the single-jump
        // height that the double jump must beat by over a unit.
        float apex = JumpTwice(p);
        Assert.Same(p.idleState, p.currentState);
        Assert.Equal(0f, p.transform.position.y, 3);
        // Landing leaves the player on the ground at y 0 with the landing particles playing.
        Assert.True(p.fxLand.isPlaying);
        GameMaster.main.UsePowerUp(PowerUp(PowerUpKind.doubleJump), p.gameObject, 0f);
        Assert.True(JumpTwice(p) > apex + 1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J14_ActionInTheAirSlamsDownAndPressesWhatIsInReach()
    {
        PlayerMaster p = Player;
        int presses = 0;
        GameObject art = null;
        ParticleSystem hitFx = null;
        Engine.Build(() =>
        {
            // The button's small trigger sits just right of the start, within reach of a slam
            // landing at the origin.
            Add<PoundButton>(TriggerBox("PoundButton", new Vector3(0.2f, 0.1f, 0f), Vector3.one * 0.3f), "onPressEvent", On(() => presses++));
            // The slab's top is at y 0 (centre −0.25, height 0.5), so it is the floor the slams
            // land on; it breaks on its second hit.
            GameObject slab = Go("BreakableGround", null, 0f, -0.25f, 0f);
            Add<BoxCollider>(slab).size = new Vector3(1f, 0.5f, 1f);
            art = Go("Art", slab.transform);
            hitFx = New<ParticleSystem>("Hit", slab.transform);
            Add<BreakableGround>(slab, "hits", 2, "artObject", art.transform, "fxHitParticles", hitFx, "fxBreakParticles", New<ParticleSystem>("Break", slab.transform));
        });

        // Each slam also presses the button, so the count tracks the slams. After the first, the
        // slab plays its hit effect but keeps its art.
        Slam(p);
        Assert.Equal(1, presses);
        Assert.True(hitFx.isPlaying);
        Assert.True(art.activeSelf);
        Slam(p);
        Assert.Equal(2, presses);
        // 70 frames after the second hit the art is hidden, which is how the broken slab shows.
        Engine.Step(70);
        Assert.False(art.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J15_GrabsCarriesThrowsDropsAndPlacesIntoACauldron()
    {
        PlayerMaster p = Player;
        GameObject fruit = null;
        Engine.Build(() =>
        {
            // The fruit lies 0.7 ahead in z, within reach of the player at the origin without
            // moving.
            fruit = Fruit(ObjectKind.orange, new Vector3(0f, 0.25f, 0.7f), false).gameObject;
            // Drag stands for the ground's friction, which the physics stand-in leaves out.
            fruit.GetComponent<Rigidbody>().drag = 3f;
            // The cauldron takes and is activated by oranges, and stands at x 7.5 at the end of
            // the walk right.
            GameObject pot = TriggerBox("Cauldron", new Vector3(7.5f, 0.5f, 0f), Vector3.one);
            Add<Animator>(pot);
            Add<MagicCaldron>(pot, "interactWith", ObjectKind.orange, "activateWith", ObjectKind.orange, "circleSmoke", New<Renderer>("Smoke", pot.transform).gameObject,
                "cameraInteract", New<CameraPoint>("Shot", pot.transform), "cameraZoom", New<CameraPoint>("Zoom", pot.transform), "fxPuffParticle", New<ParticleSystem>("Puff", pot.transform),
                "fxPuffDissolveParticle", New<ParticleSystem>("Dissolve", pot.transform), "fxBubbles", New<ParticleSystem>("Bubbles", pot.transform), "fxBoil", New<ParticleSystem>("Boil", pot.transform));
        });
        Transform hand = p.transform.Find("Art").Find("Hand");
        // 10 frames let the fruit settle before the first grab.
        Engine.Step(10);

        // Standing still, Action lifts it and Action again puts it down at the feet.
        Lift(p, fruit, hand);
        // Standing still, Action enters the dropping state. The drop clip's event then releases
        // the fruit, and after 50 frames it lies free within a unit of the player.
        Press("Action");
        Assert.Same(p.droppingState, p.currentState);
        ClipEvent("drop", "DropGrabbedObj");
        Engine.Step(50);
        Assert.Null(fruit.transform.parent);
        Assert.True(Vector3.Distance(fruit.transform.position, p.transform.position) < 1f);

        // Moving, Action throws it ahead.
        Lift(p, fruit, hand);
        // 10 frames of holding right switch the carry to the running grab state, which makes the
        // next Action a throw.
        Input.SetAxis("Horizontal", 1f);
        Engine.Step(10);
        Assert.Same(p.grabRunningState, p.currentState);
        Press("Action");
        Input.ReleaseAll();
        Assert.Same(p.throwingState, p.currentState);
        ClipEvent("throw", "TrowGrabbedObj");
        // After 60 frames the fruit is free and lies over 2 units ahead in x.
        Engine.Step(60);
        Assert.Same(p.idleState, p.currentState);
        Assert.Null(fruit.transform.parent);
        Assert.True(fruit.transform.position.x > p.transform.position.x + 2f);

        // Carried to the cauldron and dropped beside it, it goes in.
        Walk(1f, 0f, () => fruit.transform.position.x - p.transform.position.x < 0.7f);
        Engine.Step(2);
        Lift(p, fruit, hand);
        // Carried past x 6.2, with 5 frames to stop. After Action the player stands at x 6.9, 0.6
        // short of the cauldron's centre at 7.5.
        Walk(1f, 0f, () => p.transform.position.x > 6.2f);
        Engine.Step(5);
        Press("Action");
        Assert.Same(p.droppingState, p.currentState);
        Assert.Equal(6.9f, p.transform.position.x, 2);
        // The placeItem clip's event hands the fruit to the cauldron, which hides it. The test
        // then waits for the game state to return to play.
        ClipEvent("placeItem", "MechInteract");
        Engine.Step(5);
        Assert.False(fruit.activeSelf);
        Assert.True(StepUntil(() => GameMaster.main.state == _GameState.play));
        Assert.Same(p.idleState, p.currentState);
        // The cooked record holds the orange's kind value.
        Assert.Equal((uint)ObjectKind.orange, GameMaster.main.LocalGameData.fruitsCooked);
        Assert.Empty(Engine.Errors);
    }

    // A reload in the middle of a throw puts the fruit back where the checkpoint found it, its fuse
    // out, free to be lifted again.
    [Fact]
    public void J15_LitFruitReloadedMidThrowStaysWholeAndCanBeLiftedAgain()
    {
        PlayerMaster p = Player;
        GameObject fruit = null;
        Engine.Build(() => fruit = Set(Fruit(ObjectKind.orange, new Vector3(6.7f, 0.25f, 0f), false), "isTimed", true).gameObject);
        Transform hand = p.transform.Find("Art").Find("Hand");
        // Walking right from the start reaches the level's checkpoint, which becomes where a
        // reload returns; the fruit at 6.7 is then lifted from x 6.
        Walk(1f, 0f, () => CheckpointManager.main.lastCheckpoint.name == "Checkpoint");
        WalkTo(6f);
        Lift(p, fruit, hand);
        Input.SetAxis("Horizontal", 1f);
        Engine.Step(10);
        Press("Action");
        Input.ReleaseAll();
        Assert.Same(p.throwingState, p.currentState);

        // After the reload, 4 seconds pass with no explosion sound from the timed fruit and with
        // the fruit out of the hand.
        CheckpointManager.main.Load();
        Seconds(4f);
        Assert.Null(fruit.transform.parent);
        Assert.DoesNotContain(FMODUnity.RuntimeManager.Played, s => s.path == "event:/GrabbableTimeBomb/sfx_Explosion");
        // Stepping back to 5.5 and forward to 6 leaves the player last moving right, toward the
        // fruit, so the grab can reach it.
        WalkTo(5.5f);
        WalkTo(6f);
        Lift(p, fruit, hand);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J16_SwimsDivesRunsOutOfBreathAndABreathOrbRaisesIt()
    {
        PlayerMaster p = Player;
        Assert.Equal(5, GameMaster.main.Breath);
        Transform miniatures = p.miniaturesHolder.transform;
        Engine.Build(() =>
        {
            // The orb lies left of the start at x −0.8 and the pool at x −4, so holding left takes
            // the orb on the way into the water.
            GameObject orb = Go("BreathOrb", null, -0.8f, 0.5f, 0f);
            Add<SphereCollider>(orb, "isTrigger", true, "radius", 0.3f);
            Add<Animator>(orb);
            GameObject fx = Fx("OrbFx");
            Add<BreathOrb>(orb, "uniqueID", BreathOrbID.orb_01, "miniatureIndex", 1, "collectObj", Go("Art", orb.transform), "vfxNewCollectPrefab", fx, "vfxOldCollectPrefab", fx,
                "congratCamera", New<CameraPointTimed>("Shot", orb.transform, "timer", 1f, "freezePlayer", false));
            Pool(p, -4f);
        });
        // One frame lets the built pieces start before input is given.
        Engine.Step();

        // The orb on the way: the player shows its miniature, and the breath grows by one unit.
        Input.SetAxis("Horizontal", -1f);
        // Taking the orb puts the player in the prize state. 40 frames in, miniature 1 (the orb's
        // miniatureIndex) shows in place of miniature 0.
        Assert.True(StepUntil(() => p.currentState == p.prizeState));
        Engine.Step(40);
        Assert.False(miniatures.GetChild(0).gameObject.activeSelf);
        Assert.True(miniatures.GetChild(1).gameObject.activeSelf);
        Assert.True(StepUntil(() => p.currentState == p.swimState));
        // With the stick released in the water, 100 frames leave the player floating in the swim
        // state with the breath at 6.
        Engine.Step(20);
        Input.ReleaseAll();
        Engine.Step(100);
        Assert.Same(p.swimState, p.currentState);
        Assert.Equal(6, GameMaster.main.Breath);

        // Action dives; the bar loses a unit each two seconds and, once empty, a health each two.
        Press("Action");
        Assert.Same(p.diveState, p.currentState);
        Assert.True(p.anim.GetBool("isDiving") && p.anim.GetBool("isSwiming"));
        // The bar's fill is its second image (the first is its background).
        Image bar = GameMaster.main.breathBar.GetComponentsInChildren<Image>()[1];
        // 121 frames are one 2 s period plus a frame: 6 units less one is 5, on a bar of 15.
        Engine.Step(121);
        Assert.Equal(5f / 15f, bar.fillAmount, 3);
        // Six units and the first hurt: seven periods of two seconds from the dive.
        int dived = Time.frameCount - 121;
        Assert.True(StepUntil(() => GameMaster.main.Health < 3, 900));
        int frames = Time.frameCount - dived;
        // Six units take six periods and the first hurt a seventh: 7 × 120 = 840 frames, with 10
        // frames of slack; health starts at 3.
        Assert.InRange(frames, 14 * 60, 14 * 60 + 10);
        Assert.Equal(0f, bar.fillAmount);
        Assert.Same(p.diveState, p.currentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J17_AHitTakesOneHealthAndGrantsTimeThenADeadZoneEndsTheGame()
    {
        PlayerMaster p = Player;
        Engine.Build(() =>
        {
            // Thorns at x 1, 2 and 4.5 lie along the walk right, then a dead zone at 5.5; health
            // starts at 3.
            foreach (float x in new[] { 1f, 2f, 4.5f })
                Add<DamageTrigger>(TriggerBox("Thorns", new Vector3(x, 0.5f, 0f), new Vector3(0.4f, 1f, 4f)), "damageKind", ObjectKind.enemy);
            TriggerBox("DeadZone", new Vector3(5.5f, 0.5f, 0f), new Vector3(0.4f, 1f, 4f), "DeadZone");
        });
        Input.SetAxis("Horizontal", 1f);

        Assert.True(StepUntil(() => GameMaster.main.Health < 3));
        float hit = Time.time;
        Assert.Same(p.damageState, p.currentState);
        Assert.True(p.anim.GetBool("onDamage"));
        // The flicker shader value is set to 1 on the hit.
        Assert.Equal(1f, p.flick.mat.GetFloat("_Flick"));
        // The second thorns come within the invulnerable time and do nothing.
        Assert.True(StepUntil(() => p.transform.position.x > 2.5f));
        // The thorns at x 2 are passed while still inside damageInvicibleTime from the first hit,
        // so the health stays at 2.
        Assert.True(Time.time < hit + p.damageInvicibleTime);
        Assert.Equal(2, GameMaster.main.Health);
        // The thorns at 4.5 come after that time and take the health to 1.
        Assert.True(StepUntil(() => GameMaster.main.Health < 2));
        Assert.Same(p.damageState, p.currentState);

        // The dead zone ends the game without taking health, leaving 1, and counts one death.
        Assert.True(StepUntil(() => GameMaster.main.state == _GameState.gameover));
        Assert.Same(p.deadState, p.currentState);
        Assert.Equal(1, GameMaster.main.Health);
        Assert.Equal(1, GameMaster.main.LocalGameData.totalDeaths);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J17_ARestartRevivesThePlayerAndNotOneDestroyedWhileInactive()
    {
        PlayerMaster p = Player;
        GameObject other = null;
        Engine.Build(() =>
        {
            // A second PlayerMaster on its own objects is deactivated and then destroyed. The
            // restart must revive only the level's player and log no line starting with Error:.
            other = Go("OtherPlayer", null, 0f, 0f, -2f);
            Add<CharacterController>(other);
            Add<SeventhController>(other, "walkable", (LayerMask)(1 << LevelScene.GroundLayer));
            Add<Animator>(other);
            Add<PlayerMaster>(other, "miniaturesHolder", Go("Miniatures", other.transform), "fxWaterPuddle", New<ParticleSystem>("Fx", other.transform));
        });
        Engine.Step();
        other.SetActive(false);
        Object.Destroy(other);
        Engine.Step();

        // Escape opens the pause panel, whose restart button is clicked directly.
        Press(KeyCode.Escape);
        Ui.Find("PausePanel").Find("RestartButton").GetComponent<Button>().Click();
        Engine.Step();
        Assert.Same(p.idleState, p.currentState);
        Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Error:"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J18_EachPickupDoesItsPartAndARespawningOneComesBack()
    {
        PlayerMaster p = Player;
        // The first pickup already in the level serves as the coin, set to come back 1 s after it
        // is taken.
        PickupableObject coin = Engine.All<PickupableObject>()[0];
        Set(coin, "respawn", true, "respawnDelay", 1f);
        PickupableObject heal = null, full = null, bubble = null;
        Engine.Build(() =>
        {
            // Along the walk right: a heart worth 5 at x 1, a heart of default value at 2, a seed
            // at 4, a double jump at 5, then a pool at 8 with a breath bubble low in it at 8.5.
            heal = Pickup<PickupableObject>(new Vector3(1f, 0.5f, 0f), "health", "objectValue", 5);
            full = Pickup<PickupableObject>(new Vector3(2f, 0.5f, 0f), "health");
            Pickup<PickupableObject>(new Vector3(4f, 0.5f, 0f), "pruSeed");
            Pickup<PowerUpObject>(new Vector3(5f, 0.5f, 0f), "powerUp", "_powerUp", PowerUp(PowerUpKind.doubleJump));
            Pool(p, 8f);
            bubble = Pickup<PickupableObject>(new Vector3(8.5f, 0.3f, 0f), "breath");
        });
        Input.SetAxis("Horizontal", 1f);

        // Health up to the cap of six; at the cap a heart stays where it is.
        Assert.True(StepUntil(() => p.transform.position.x > 2.5f));
        // The first heart's 5 on top of 3 is cut to 6, so the second is left untaken.
        Assert.Equal(6, GameMaster.main.Health);
        Assert.False(Child(heal, "Art").activeSelf);
        Assert.True(Child(full, "Art").activeSelf);
        // The level coin is met further on. Its 1 s respawn has run out by the time the player
        // reaches the water.
        Assert.True(StepUntil(() => GameMaster.main.Coins == 1));
        Assert.False(Child(coin, "Art").activeSelf);
        Assert.True(StepUntil(() => p.currentState == p.swimState));
        Assert.True(Child(coin, "Art").activeSelf);
        Assert.Contains(FMODUnity.RuntimeManager.Played, e => e.path == "event:/MasterSFX/sfx_PruSeed");
        Assert.True(p.canDoubleJump);

        // Diving, a bubble fills the breath bar up again.
        Engine.Step(20);
        Input.ReleaseAll();
        Engine.Step(60);
        Press("Action");
        Image bar = GameMaster.main.breathBar.GetComponentsInChildren<Image>()[1];
        // 250 frames pass two 120-frame periods: 5 units less 2 is 3 of 15.
        Engine.Step(250);
        Assert.Equal(3f / 15f, bar.fillAmount, 3);
        Input.SetAxis("Horizontal", 1f);
        // Swimming right underwater reaches the bubble, which puts the breath back at its 5 units
        // without ending the dive.
        Assert.True(StepUntil(() => !Child(bubble, "Art").activeSelf));
        Assert.Equal(5f / 15f, bar.fillAmount, 3);
        Assert.Same(p.diveState, p.currentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J18_AFloatingHeartComesBackToItsOwnSpot()
    {
        PickupableObject heart = null;
        Engine.Build(() =>
        {
            // The heart respawns 1 s after being taken. Its art starts a unit up and floats down
            // to its spot on a linear curve.
            heart = Pickup<PickupableObject>(new Vector3(1.5f, 0.5f, 0f), "health", "respawn", true, "respawnDelay", 1f);
            Add<HealerMove>(Child(heart, "Art"), "startOffset", Vector3.up, "moveCurve", Linear());
        });
        Transform art = Child(heart, "Art").transform;
        // Taken while it still floats down into place, it comes back there.
        Walk(1f, 0f, () => !art.gameObject.activeSelf);
        Walk(1f, 0f, () => Player.transform.position.x > 2.5f);
        Seconds(3f);
        Assert.True(art.gameObject.activeSelf);
        Assert.True((art.position - heart.transform.position).magnitude < 0.25f);
    }

    [Fact]
    public void J18_ACoinTheSpawnerSpillsIsGoneOnceTaken()
    {
        // The coin's own event hides it when it is taken.
        GameObject coin = Engine.Prefab("Coin");
        // The prefab gets a solid sphere of radius 0.2 to rest on the ground and a second, trigger
        // sphere.
        Add<SphereCollider>(coin, "radius", 0.2f);
        coin.AddComponent<SphereCollider>().isTrigger = true;
        Add<Rigidbody>(coin);
        // The pickup event calls DisableMe on the coin's own AnimFunctions, which is what the
        // check on the spawner's child reads.
        Add<PickupableObject>(coin, "pickupKind", "coin", "fxParticlePrefab", Fx("Fx"), "onPickupEvent", On(Add<AnimFunctions>(coin).DisableMe));
        CoinSpawner spawner = null;
        Engine.Build(() => spawner = Add<CoinSpawner>(Go("Spawner", null, 1.5f, 0.5f, 0f), "kind", "coins", "coinPrefab", coin, "coinQuantity", 1));
        // One frame lets the spawner start before it spills its single coin, and 60 frames let the
        // coin land.
        Engine.Step();
        spawner.SpawnCoins();
        Engine.Step(60);

        Walk(1f, 0f, () => GameMaster.main.Coins == 1);
        // The spilled coin is the spawner's first child.
        Assert.False(spawner.transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J19_VisionWidensTheInvisibleSurfacesThenEndsAndDoubleJumpLastsItsTime()
    {
        PlayerMaster p = Player;
        Material mat = new Material(Shader.Find("Invisible"));
        Collider hidden = null;
        PowerUpObject second = null;
        Engine.Build(() =>
        {
            // The area trigger is 8 by 2 by 8 around x 2, so the whole walk stays inside it. The
            // ledge's collider starts disabled while the radius is 0.
            Add<InvisibleSurfaceControl>(TriggerBox("InvisibleArea", new Vector3(2f, 1f, 0f), new Vector3(8f, 2f, 8f)), "mats", new List<Material> { mat });
            GameObject ledge = Go("InvisibleLedge", null, 2f, 2f, 2f);
            hidden = Add<BoxCollider>(ledge);
            Add<Renderer>(ledge);
            Add<InvisibleSurfaceCollider>(ledge);
            // Vision lasts 3 s here (value 3) and is met at x 1, before the double jumps at x 2
            // and x 4.
            Pickup<PowerUpObject>(new Vector3(1f, 0.5f, 0f), "powerUp", "_powerUp", PowerUp(PowerUpKind.vision), "value", 3f);
            Pickup<PowerUpObject>(new Vector3(2f, 0.5f, 0f), "powerUp", "_powerUp", PowerUp(PowerUpKind.doubleJump));
            second = Pickup<PowerUpObject>(new Vector3(4f, 0.5f, 0f), "powerUp", "_powerUp", PowerUp(PowerUpKind.doubleJump));
        });
        Engine.Step();
        Assert.False(hidden.enabled);

        // Vision opens the radius to its widest in a second, then narrows it over its time and ends.
        Input.SetAxis("Horizontal", 1f);
        // canDoubleJump turns true at the first double jump, and that time marks the start of its
        // ten seconds.
        Assert.True(StepUntil(() => p.canDoubleJump));
        float firstAt = Time.time;
        Assert.True(StepUntil(() => p.transform.position.x > 2.5f));
        Input.ReleaseAll();
        // The radius reaches its widest, 2.2, within a second, and the ledge's collider and
        // renderer come on. The material shows the value a frame later.
        Assert.True(StepUntil(() => InvisibleSurfaceControl.radius == 2.2f, 60));
        Assert.True(hidden.enabled && hidden.GetComponent<Renderer>().enabled);
        Engine.Step();
        Assert.Equal(2.2f, mat.GetFloat("_Radius"));
        // Two seconds on, the radius has narrowed to 1.6–2. Within 200 more frames it reaches 0
        // and the ledge turns off again.
        Engine.Step(120);
        Assert.InRange(InvisibleSurfaceControl.radius, 1.6f, 2f);
        Assert.True(StepUntil(() => !hidden.enabled, 200));
        Assert.Equal(0f, InvisibleSurfaceControl.radius);
        Assert.True(Time.time > firstAt + 4.5f);

        // A second double jump, five seconds on, runs its own ten seconds past the first one's end.
        Walk(1f, 0f, () => !Child(second, "Art").activeSelf);
        float secondAt = Time.time;
        // Past the first pickup's ten seconds the double jump still holds, from the second; past
        // the second's own ten it ends.
        Assert.True(StepUntil(() => Time.time > firstAt + 10.2f));
        Assert.True(p.canDoubleJump);
        Assert.True(StepUntil(() => Time.time > secondAt + 10.2f));
        Assert.False(p.canDoubleJump);
        Assert.Empty(Engine.Errors);
    }

    // A pickup with its art; taken, the art and the trigger go off until it is restored.
    static T Pickup<T>(Vector3 at, string kind, params object[] fields) where T : PickupableObject
    {
        // A 0.5 cube trigger named by its kind, with an Art child that the pickup and restore
        // events hide and show along with the trigger.
        GameObject go = TriggerBox(kind, at, Vector3.one * 0.5f);
        GameObject art = Go("Art", go.transform);
        Collider trigger = go.GetComponent<Collider>();
        T pickup = Add<T>(go, "pickupKind", kind, "fxParticlePrefab", Fx("Fx"),
            "onPickupEvent", On(() => { art.SetActive(false); trigger.enabled = false; }), "onRestoreEvent", On(() => { art.SetActive(true); trigger.enabled = true; }));
        // Extra field pairs are applied after the pickup is made, so a test can add a value,
        // respawn settings and the like.
        return Set(pickup, fields);
    }

    // A pool over the ground around x: water from the floor up to y 1.5. The player floats with its
    // middle on the surface (the scene's float offset).
    static void Pool(PlayerMaster p, float x)
    {
        p.floatOffset = 0.7f;
        // The water box is 3 wide around x and 8 deep, and is put on the level's water layer as
        // well as tagged Water.
        TriggerBox("Water", new Vector3(x, 1.5f, 0f), new Vector3(3f, 2f, 8f), "Water", new Vector3(0f, -1f, 0f)).layer = LevelScene.WaterLayer;
    }

    // Grab, then the player holds obj in the hand and may move.
    static void Lift(PlayerMaster p, GameObject obj, Transform hand)
    {
        Grab();
        Assert.Same(p.grabIdleState, p.currentState);
        Assert.Same(hand, obj.transform.parent);
        // 61 frames, just over a second, let the lift finish before the caller moves or acts.
        Engine.Step(61);
    }

    // Jump, Action at the top: the slam falls straight down and ends standing.
    static void Slam(PlayerMaster p)
    {
        // Jump is held 12 frames so that Action comes while still in the air. The slam must end
        // within 120 frames, standing on the ground.
        Press("Jump", 12);
        Press("Action");
        Assert.Same(p.grounPoundState, p.currentState);
        Assert.True(StepUntil(() => p.currentState != p.grounPoundState, 120));
        Assert.Same(p.idleState, p.currentState);
        Assert.True(p.transform.position.y < 0.05f);
    }

    // Jump, then Jump again while in the air; the highest point reached before landing back.
    static float JumpTwice(PlayerMaster p)
    {
        float apex = 0f;
        // Each press holds Jump 10 frames; 5 frames apart, the second comes while the first jump
        // is still under way.
        Press("Jump", 10);
        Assert.Same(p.jumpingState, p.currentState);
        Engine.Step(5);
        Press("Jump", 10);
        // apex is updated inside the condition on every frame checked, so it records the top of
        // both jumps. The loop stops once the jump state ends or after 200 frames.
        StepUntil(() => { apex = Mathf.Max(apex, p.transform.position.y); return p.currentState != p.jumpingState; }, 200);
        return apex;
    }
}
