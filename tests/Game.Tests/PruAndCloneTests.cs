/*
 * Drives the secondary player Pru and the Raccoo clones through a world scene. Pru is unlocked by
 * a box whose camera callback makes her available and swappable, and the first test follows her
 * through swapping, flying on stamina, landing, damage and death. The clone tests build a mirrored
 * black clone and an unmirrored white one, activate them through static calls that take a position
 * and a lifetime, and check the shared players list, the lifetime bar, movement against the stick
 * and the dead state. BuildClone and BuildPru assemble each character with the fields its
 * components are given by name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class PruAndCloneTests : WorldTest
{
    [Fact]
    public void J20_PruOnceOutOfHerBoxSwapsInFliesTiresRecoversAndDies()
    {
        PlayerMaster p = Player;
        PlayerPru pru = null;
        Engine.Build(() =>
        {
            pru = BuildPru(new Vector3(-2f, 0f, 0f));
            GameObject box = TriggerBox("PruBox", new Vector3(1f, 0.5f, 0f), Vector3.one * 0.5f);
            PruBox pruBox = Add<PruBox>(box, "closedBox", Go("Closed", box.transform), "openedBox", Go("Opened", box.transform), "pruObject", New<Animator>("Pru", box.transform).gameObject,
                "cameraPoint", New<CameraPointTimed>("Shot", box.transform, "timer", 1f, "freezePlayer", false));
            // Pru becomes available and swappable only through this listener on the box's camera
            // callback, and everything after the box opens depends on it.
            pruBox.onCameraCallbackEvent.AddListener(() => { pru.SetAvailable(true); pru.SetSwap(true); });
            // The thorns at x=-3 sit between Pru at x=-2 and the dead zone at x=-5, so walking
            // left she meets the damage first and the dead zone after it.
            Add<SecondaryPlayerDamageTrigger>(TriggerBox("Thorns", new Vector3(-3f, 0.5f, 0f), new Vector3(0.4f, 1f, 8f)), "damageKind", ObjectKind.enemy);
            TriggerBox("DeadZone", new Vector3(-5f, 0.5f, 0f), new Vector3(0.4f, 1f, 8f), "DeadZone");
        });
        Engine.Step();

        // Not yet available, BButton does nothing; the box opens and she is.
        Press("BButton");
        Assert.IsType<PruInactiveState>(pru.currentState);
        // Walking right reaches the box at x=1, whose camera shot switches to cutscene; play
        // returns once the shot's one-unit timer has run.
        Walk(1f, 0f, () => GameMaster.main.state == _GameState.cutscene);
        Assert.True(StepUntil(() => GameMaster.main.state == _GameState.play));
        Press("BButton");
        Assert.Equal(_GameState.secPlayer, GameMaster.main.state);
        // While Pru is controlled, the main player is held in its static state.
        Assert.Same(p.staticState, p.currentState);
        Assert.IsType<PruIdleState>(pru.currentState);

        // Each Jump flaps and spends a quarter of the stamina; at none she drops and waits.
        Press("Jump");
        Engine.Step(10);
        Assert.IsType<PruFlyingState>(pru.currentState);
        Assert.True(pru.transform.position.y > 0.5f);
        // One flap leaves the fill between 0.75 and 0.8: one quarter spent, with a small
        // tolerance.
        Assert.InRange(UIPruStamina.mainFill, 0.75f, 0.8f);
        // Three more flaps use up the rest (4 × 0.25 = 1), so after the fourth she is in the
        // no-stamina state.
        for (int i = 0; i < 3; i++)
        {
            Press("Jump");
            Engine.Step(10);
        }
        Assert.IsType<PruNoStaminaState>(pru.currentState);
        Assert.True(StepUntil(() => pru.GetComponent<SeventhController>().isGrounded));
        // Grounded with no stamina, a Jump must not lift her; ten frames later she is still below
        // 0.1.
        Press("Jump");
        Engine.Step(10);
        Assert.True(pru.transform.position.y < 0.1f);
        // On the ground the stamina comes back, and with all of it she is free again.
        Assert.True(StepUntil(() => pru.currentState is PruIdleState));
        Assert.True(UIPruStamina.mainFill >= 0.99f);

        // BButton hands control back and takes it again.
        Press("BButton");
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.IsType<PruInactiveState>(pru.currentState);
        // A frame passes between the two BButton presses so that each one is read in its own
        // frame.
        Engine.Step();
        Press("BButton");
        Assert.Equal(_GameState.secPlayer, GameMaster.main.state);

        // Thorns take one of her three hearts; a dead zone ends the game.
        HealthBar hearts = Engine.All<PlayerPruCanvas>()[0].GetComponentInChildren<HealthBar>(true);
        // Holding the stick left carries her from x=-2 into the thorns and then on into the dead
        // zone.
        Input.SetAxis("Horizontal", -1f);
        Assert.True(StepUntil(() => pru.currentState is PruDamageState));
        Assert.Equal(2, hearts.remoteValue);
        Assert.True(StepUntil(() => pru.currentState is PruDeadState));
        Assert.Equal(_GameState.gameover, GameMaster.main.state);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J21_ActivatedClonesAppearFollowOrMirrorTheAxesAndDieWhenTheirTimeRunsOut()
    {
        PlayerMaster p = Player;
        RaccooCloneMaster black = null, white = null;
        Engine.Build(() =>
        {
            black = BuildClone("BlackRaccoo", true);
            white = BuildClone("WhiteRaccoo", false);
        });
        Engine.Step();
        // The clones start inactive at z=-20, as BuildClone places them.
        Assert.IsType<RaccooCloneInactiveState>(black.currentState);

        // Each static call places one clone and gives it a lifetime: black at z=2 with 3, white at
        // z=-2 with 4.
        RaccooCloneMaster.OnActivateBlackClone(new Vector3(0f, 0f, 2f), 3f);
        RaccooCloneMaster.OnActivateWhiteClone(new Vector3(0f, 0f, -2f), 4f);
        Engine.Step(3);
        foreach (RaccooCloneMaster clone in new[] { black, white })
        {
            Assert.IsType<RaccooCloneIdleState>(clone.currentState);
            Assert.True(Child(clone, "Mesh").activeSelf);
            // An activated clone joins SharedManager.players alongside the main player.
            Assert.Contains(clone.transform, SharedManager.players);
        }
        Assert.Equal(new Vector3(0f, 0f, 2f), black.transform.position);
        // The bar is found by the tag BuildClone gave it, the clone's name followed by UILifeTime.
        UICloneLifeTime blackLife = Engine.All<UICloneLifeTime>(true).Find(u => u.CompareTag("BlackRaccooUILifeTime"));
        Assert.Equal(1f, blackLife.mainFill);

        // Once awake, the white clone runs with the stick and the black one against it.
        Engine.Step(60);
        HoldStick(1f, 30);
        // Thirty frames of full right stick take the player and the white clone past x=1, while
        // the mirrored black clone goes the other way, below x=-1.
        Assert.True(p.transform.position.x > 1f);
        Assert.True(white.transform.position.x > 1f);
        Assert.True(black.transform.position.x < -1f);
        // The bar below full shows the lifetime draining.
        Assert.True(blackLife.mainFill < 1f);

        // Activated again while alive, the black clone starts anew; its time out, it dissolves
        // and is no longer a target.
        RaccooCloneMaster.OnActivateBlackClone(new Vector3(0f, 0f, 2f), 3f);
        Engine.Step(3);
        // Reactivation puts the bar back to full.
        Assert.Equal(1f, blackLife.mainFill);
        // Frames are counted from the reactivation: with lifetime 3, death is expected near 4.2 ×
        // 60 = 252 frames, give or take five.
        int spawned = Time.frameCount;
        Assert.True(StepUntil(() => black.currentState is RaccooCloneDeadState));
        int frames = Time.frameCount - spawned;
        Assert.InRange(frames, (int)(4.2f * 60) - 5, (int)(4.2f * 60) + 5);
        Assert.False(Child(black, "Mesh").activeSelf);
        // A dead clone is taken off SharedManager.players, while the main player stays on it.
        Assert.DoesNotContain(black.transform, SharedManager.players);
        Assert.True(StepUntil(() => white.currentState is RaccooCloneDeadState));
        Assert.DoesNotContain(white.transform, SharedManager.players);
        Assert.Contains(p.transform, SharedManager.players);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J21_ACloneThatDiedInItsJumpStaysDeadThroughAFreeze()
    {
        RaccooCloneMaster white = null;
        Engine.Build(() =>
        {
            white = BuildClone("WhiteRaccoo", false);
            // The dead zone floats at y=1.5 over the spot where the clone is placed at z=-2, so
            // only a jump reaches it.
            TriggerBox("DeadZone", new Vector3(0f, 1.5f, -2f), new Vector3(1f, 0.4f, 1f), "DeadZone");
        });
        Engine.Step();
        // The lifetime of 10 is longer than the 3 used above, so death here comes from the dead
        // zone and not the timer.
        RaccooCloneMaster.OnActivateWhiteClone(new Vector3(0f, 0f, -2f), 10f);
        // Sixty-three frames cover the activation and the waking period seen in the other clone
        // test.
        Engine.Step(63);

        // Its jump takes it into the dead zone; a freeze and unfreeze of the player leave it dead.
        Press("Jump");
        Assert.True(StepUntil(() => white.currentState is RaccooCloneDeadState, 60));
        // lastState being the jumping state shows the clone died in mid-jump.
        Assert.IsType<RaccooCloneJumpingState>(white.lastState);
        GameMaster.main.StaticPlayer = true;
        Engine.Step();
        GameMaster.main.StaticPlayer = false;
        // Freezing and unfreezing the player must not bring the clone back to a living state.
        Assert.IsType<RaccooCloneDeadState>(white.currentState);
        Engine.Step();
        Assert.False(Child(white, "Mesh").activeSelf);
        Assert.DoesNotContain(white.transform, SharedManager.players);
        Assert.Empty(Engine.Errors);
    }

    // A clone as a level holds it, waiting out of sight, with its lifetime bar on the canvas.
    static RaccooCloneMaster BuildClone(string name, bool mirrored)
    {
        // The bar object is tagged with the clone's name plus UILifeTime, which J21 uses to find
        // the black clone's bar.
        GameObject bar = Go(name + "LifeTime", null);
        bar.tag = name + "UILifeTime";
        UICloneLifeTime life = Add<UICloneLifeTime>(bar);
        // counter and counterBg are separate child images.
        life.counter = ChildImage(life);
        life.counterBg = ChildImage(life);
        Add<Animator>(bar);

        // The clone waits at z=-20, away from where the tests play.
        GameObject go = Go(name, null, 0f, 0f, -20f);
        go.tag = name;
        go.layer = LevelScene.PlayerLayer;
        // A mask with only the ground layer's bit set; it serves walking, step sounds, and the
        // ground and ground-pound checks.
        LayerMask ground = 1 << LevelScene.GroundLayer;
        // Center 0.6 minus half of height 1.2 puts the capsule's bottom at the object's origin.
        Add<CharacterController>(go, "center", new Vector3(0f, 0.6f, 0f), "height", 1.2f, "radius", 0.3f);
        Add<SeventhController>(go, "walkable", ground);
        Add<Animator>(go);
        Add<StepSounds>(go, "groundLayer", ground);
        Transform t = go.transform;
        // The clone gets its child pieces by name: a hand anchor 0.6 up and 0.4 forward, damage
        // taken from enemies, and water checks on the water layer's bit.
        return Add<RaccooCloneMaster>(go, "isMirrored", mirrored, "playerObject", Go("Model", t), "baseMesh", Go("Mesh", t), "standingColliderObj", Go("Standing", t),
            "grabbingColliderObj", Go("Grabbing", t), "divingColliderObj", Go("Diving", t), "grabAnchor", Go("Hand", t, 0f, 0.6f, 0.4f).transform, "playerShadow", Go("Shadow", t),
            "groundLayer", ground, "groundPoundLayer", ground, "waterLayer", (LayerMask)(1 << LevelScene.WaterLayer), "receiveDamageFrom", ObjectKind.enemy,
            "fxRunningTrail", Particles(t), "fxGroundPound", Particles(t), "fxUnderwaterBubbles", Particles(t), "fxWaterPuddle", Particles(t), "fxJump", Particles(t), "fxLand", Particles(t),
            "fxInvisibleFloor", Particles(t), "fxPoundTrail", Particles(t), "fxDissolve", Particles(t), "fxAwake", Particles(t));
    }

    /// <summary>
    /// Each effect field gets a fresh ParticleSystem child.
    /// </summary>
    static ParticleSystem Particles(Transform parent) { return New<ParticleSystem>("Fx", parent); }

    // Pru as a level holds her: her controller and canvas, and her own camera view.
    static PlayerPru BuildPru(Vector3 at)
    {
        // Pru sits at the given point, tagged and layered like a player.
        GameObject go = Go("Pru", null, at.x, at.y, at.z);
        go.tag = "SecPlayer";
        go.layer = LevelScene.PlayerLayer;
        // Center 0.4 minus half of height 0.8 puts her capsule's bottom at her origin.
        Add<CharacterController>(go, "center", new Vector3(0f, 0.4f, 0f), "height", 0.8f, "radius", 0.25f);
        Add<SeventhController>(go, "walkable", (LayerMask)(1 << LevelScene.GroundLayer));
        Add<Animator>(go);
        Add<PlayerDamageFlicker>(go, "mat", new Material(Shader.Find("Pru")));
        // Her camera view stands at her x and z at height 0.5, with its holder 12 units back along
        // -z, and it follows her without being the main view.
        GameObject view = Go("PruCameraView", null, at.x, 0.5f, at.z);
        view.tag = "SecPlayerCameraView";
        Go("Holder", view.transform, 0f, 0f, -12f);
        Add<CameraView>(view, "isMain", false, "target", go.transform);

        Transform ui = Go("PruCanvas", null).transform;
        // Her health bar reads the remote value for the secondary player, which J20 checks through
        // remoteValue.
        HealthBar health = New<HealthBar>("Health", ui, "from", "remote", "belongsTo", BelongsTo.secPlayer);
        Set(health, "healthDisc", ChildImage(health), "healthDiscInner", ChildImage(health), "healthDiscOuter", ChildImage(health));
        UIPruStamina stamina = New<UIPruStamina>("Stamina", ui);
        stamina.counter = ChildImage(stamina);
        stamina.counterBg = ChildImage(stamina);
        UISwapIcon icon = New<UISwapIcon>("SwapIcon", ui);
        // Every canvas piece gets an Animator.
        foreach (Component c in new Component[] { health, stamina, icon }) Add<Animator>(c.gameObject);
        PlayerPruCanvas canvas = Add<PlayerPruCanvas>(ui.gameObject, "healthBar", health, "staminaBar", stamina, "fxStaminaCircle", Go("StaminaCircle", ui), "swapIcon", icon);

        GameObject effect = Engine.Prefab("SwapEffect");
        Add<SwapPlayerEffect>(effect, "fx_travel", New<ParticleSystem>("Travel", effect.transform), "fx_finish", New<ParticleSystem>("Finish", effect.transform));
        // Her shot looks on from behind the area, along +z as the level's camera does.
        CameraPoint shot = New<CameraPoint>("PruShot", null);
        // For J20's point (-2, 0, 0) the shot stands at (-2, 2, -6).
        shot.transform.position = at + new Vector3(0f, 2f, -6f);
        return Add<PlayerPru>(go, "cam", shot, "pruCanvas", canvas, "swapEffectPrefab", effect,
            "fxFeathers", New<ParticleSystem>("Feathers", go.transform), "fxFeathersGliding", New<ParticleSystem>("Gliding", go.transform), "fxLanding", New<ParticleSystem>("Landing", go.transform));
    }

    /// <summary>
    /// A new Image child under the given component.
    /// </summary>
    static Image ChildImage(Component parent) { return New<Image>("Image", parent.transform); }
}
