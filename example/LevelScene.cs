// One level: the game master with its managers and HUD, the camera rig, the player, ground along +x
// with a coin, a checkpoint and the level's finish.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using static Scenes;

public static class LevelScene
{
    public const string Name = "Level01";
    public const int LevelId = 1;
    public const string MainMenu = "MainMenu";
    // Layers: ground on Default, triggers on Ignore Raycast, water, the player and enemies.
    public const int GroundLayer = 0, TriggerLayer = 2, WaterLayer = 4, PlayerLayer = 8, EnemyLayer = 9;
    /// <summary>
    /// Coin at x 3, checkpoint at 6 and finish at 10 all lie over the floor, which spans x -10 to
    /// 30; the coin floats 0.5 above its top at y 0.
    /// </summary>
    public static readonly Vector3 CoinPosition = new Vector3(3f, 0.5f, 0f);
    public static readonly Vector3 CheckpointPosition = new Vector3(6f, 0f, 0f);
    public static readonly Vector3 FinishPosition = new Vector3(10f, 0f, 0f);

    public static void Build()
    {
        BuildGame(LevelId);

        // Centered at x 10 and y -0.5, the 40 by 1 by 8 box reaches from x -10 to 30 with its top
        // at y 0, where the checkpoint boxes start.
        GameObject floor = Go("Ground", null, 10f, -0.5f, 0f);
        Add<BoxCollider>(floor).size = new Vector3(40f, 1f, 8f);

        GameObject coin = Trigger("Coin", CoinPosition, g => Add<SphereCollider>(g));
        GameObject coinArt = Go("Art", coin.transform);
        PickupableObject pickup = Add<PickupableObject>(coin, "pickupKind", "coin", "fxParticlePrefab", Engine.Prefab("CoinFx").AddComponent<ParticleSystem>().gameObject);
        // Taken: the art and the trigger go off until the pickup is restored.
        Set(pickup, "onPickupEvent", Event(() => { coinArt.SetActive(false); coin.GetComponent<Collider>().enabled = false; }),
            "onRestoreEvent", Event(() => { coinArt.SetActive(true); coin.GetComponent<Collider>().enabled = true; }));
        // Only this checkpoint is flagged as the start point; it sits at the origin, before the
        // other one at x 6.
        Checkpoint("StartPoint", Vector3.zero, true);
        Checkpoint("Checkpoint", CheckpointPosition, false);
        GameObject finish = Trigger("Finish", FinishPosition, Box);
        CameraPoint shot = New<CameraPoint>("FinishShot", finish.transform);
        shot.transform.localPosition = new Vector3(0f, 2f, -6f);
        Add<FinalPointLevel>(finish, "cameraPoint", shot, "centerPosition", Go("Center", finish.transform).transform, "fxParticles", New<ParticleSystem>("Fx", finish.transform));
    }

    // What every game scene holds: the game master with its managers, the player, the camera rig
    // and the HUD.
    public static void BuildGame(int levelId)
    {
        // A mask from a layer index: 1 << 0 is 1, so only the Default layer counts as ground.
        LayerMask ground = 1 << GroundLayer;
        GameObject master = Go("GameMaster", null);
        // mainMenuScene must match MainMenuScene.Name; the two are separate "MainMenu" literals.
        GameMaster gm = Add<GameMaster>(master, "levelId", levelId, "mainMenuScene", MainMenu);
        Add<MasterSFX>(master);
        PowerUpManager powerUps = Add<PowerUpManager>(master);
        Add<CheckpointManager>(master);
        Add<AudioManager>(master);
        Add<UISoundsManager>(master);
        // Without an EventSystem in the scene, the HUD's buttons get no pointer or navigation
        // input.
        Add<EventSystem>(Go("EventSystem", null));

        BuildPlayer(ground);
        BuildCamera();
        BuildHud(gm, powerUps);
    }

    static void BuildPlayer(LayerMask ground)
    {
        GameObject p = Go("Player", null);
        p.tag = "Player";
        p.layer = PlayerLayer;
        CharacterController cc = Add<CharacterController>(p);
        // The capsule runs from local y 0 to 1.2 (center 0.6, height 1.2), so its base is at the
        // object's origin; radius 0.3 is at most half the height, so it stays a capsule.
        cc.center = new Vector3(0f, 0.6f, 0f);
        cc.height = 1.2f;
        cc.radius = 0.3f;
        // Movement, step sounds, the shadow and PlayerMaster all take this one ground mask, so
        // changing the mask changes them together.
        Add<SeventhController>(p, "walkable", ground);
        Add<Animator>(p);
        Add<PlayerDamageFlicker>(p, "mat", new Material(Shader.Find("Player")));
        Add<PlayerBlink>(p);
        Add<PlayerTurn>(p, "debug", false);
        Add<StepSounds>(p, "groundLayer", ground);
        GameObject art = Go("Art", p.transform);
        GameObject miniatures = Go("Miniatures", p.transform);
        // One miniature for each prize the player holds up; the scarecrow's skin is the 25th.
        for (int i = 0; i < 25; i++) Go("Miniature" + i, miniatures.transform);
        GameObject shadow = Go("Shadow", p.transform);
        Add<PlayerShadow>(shadow, "layer", ground, "projector", Go("Projector", shadow.transform).transform);
        Add<PlayerMaster>(p, "playerVisibleArt", art, "playerObject", Go("Model", art.transform),
            "standingColliderObj", Go("StandingCollider", p.transform), "grabbingColliderObj", Go("GrabbingCollider", p.transform, active: false),
            "divingColliderObj", Go("DivingCollider", p.transform, active: false), "grabAnchor", Go("Hand", art.transform, 0f, 0.6f, 0.4f).transform,
            "playerShadow", shadow, "miniaturesHolder", miniatures, "groundLayer", ground, "groundPoundLayer", ground,
            "waterLayer", (LayerMask)(1 << WaterLayer), "enemyLayer", (LayerMask)(1 << EnemyLayer),
            "receiveDamageFrom", ObjectKind.enemy | ObjectKind.counterAttack | ObjectKind.mushroom,
            "fxRunningTrail", Fx(p), "fxGroundPound", Fx(p), "fxUnderwaterBubbles", Fx(p), "fxWaterPuddle", Fx(p),
            "fxJump", Fx(p), "fxLand", Fx(p), "fxInvisibleFloor", Fx(p), "fxPoundTrail", Fx(p));
        // The skins the player can own, each an art object beside the model.
        Add<SkinManager>(p, "baseMesh", art.transform.Find("Model").gameObject, "allSkins", new List<Skin> {
            new Skin { name = "skin_cheff", id = SkinID.cheff, artObject = Go("Cheff", art.transform, active: false) },
            new Skin { name = "skin_pumpkinHead", id = SkinID.pumpkinHead, artObject = Go("PumpkinHead", art.transform, active: false), hidePlayerBaseArt = true } });
    }

    // The rig follows the player; its first child holds the distance, and the camera pivot sits on
    // the default camera point.
    public static void BuildCamera()
    {
        GameObject rig = Go("CameraRig", null, 0f, 0.5f, 0f);
        rig.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
        Add<CameraView>(rig);
        // With the rig pitched 20 degrees and the holder 12 back along its local -z, the camera
        // ends about 4.1 above and 11.3 behind the rig (12 sin 20, 12 cos 20).
        GameObject holder = Go("Holder", rig.transform, 0f, 0f, -12f);
        CameraPointDefault point = New<CameraPointDefault>("DefaultPoint", holder.transform);
        GameObject pivot = Go("CameraPivot", point.transform);
        pivot.tag = "CameraPivot";
        GameObject cam = Go("MainCamera", pivot.transform);
        // Camera.main and WorldMapScene both find this camera by its MainCamera tag.
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<CameraShake>(cam);
        Add<CameraEffectCutoff>(cam, "mat", new Material(Shader.Find("Cutoff")));
        Add<CameraSystemManager>(Go("CameraSystem", null), "defaultPoint", point, "activeProfile", ScriptableObject.CreateInstance<PostProcessingProfile>(),
            "audioListener", Go("Listener", cam.transform).transform);
    }

    static void BuildHud(GameMaster gm, PowerUpManager powerUps)
    {
        Transform ui = Go("Canvas", null).transform;
        SparksCounter sparks = Counter<SparksCounter>("Sparks", ui);
        Set(sparks, "textLabel", New<Text>("Label", sparks.transform));
        gm.onChangeSparksEvent.AddListener(sparks.UpdateValue);
        HealthBar health = Counter<HealthBar>("Health", ui);
        Set(health, "healthDisc", Img(health), "healthDiscInner", Img(health), "healthDiscOuter", Img(health));
        // The breath bar stays on screen through a dive, until the dive ends it.
        BreathBar breath = Counter<BreathBar>("Breath", ui);
        Set(breath, "bgBar", Img(breath), "breathBar", Img(breath), "autoHide", false);
        PowerUpContainer container = Counter<PowerUpContainer>("PowerUp", ui);
        Set(container, "iconHolder", Img(container), "counter", Img(container));
        // The same container goes to PowerUpManager here and to GameMaster below.
        Set(powerUps, "powerUpContainer", container, "visionLens", New<Image>("VisionLens", ui));
        ChessTilesManager tiles = Counter<ChessTilesManager>("ChessTiles", ui);
        // Each icon animates when its find is shown.
        GameObject[] icons = new GameObject[4];
        // The objects are named Tile1 to Tile4 but sit at indexes 0 to 3.
        for (int i = 0; i < 4; i++) icons[i] = Add<Animator>(Go("Tile" + (i + 1), tiles.transform)).gameObject;
        Image pawn = Img(tiles), major = Img(tiles);
        Add<Animator>(pawn.gameObject);
        Add<Animator>(major.gameObject);
        // The piece art is missing: each icon is a blank placeholder.
        PieceIconsPack pieceIcons = ScriptableObject.CreateInstance<PieceIconsPack>();
        // Every public field of PieceIconsPack gets its own Sprite, so each must hold a Sprite; a
        // field of another type makes SetValue throw.
        foreach (System.Reflection.FieldInfo f in typeof(PieceIconsPack).GetFields()) f.SetValue(pieceIcons, new Sprite());
        Set(tiles, "tilesIcons", icons, "pawnIcon", pawn, "majorPieceIcon", major, "pieceIconsPack", pieceIcons, "vfx_ItemSparkle", Go("Sparkle", tiles.transform).transform);
        UIPagesCounter pages = Counter<UIPagesCounter>("Pages", ui);
        Set(pages, "textLabel", New<Text>("Label", pages.transform));
        GameObject congrats = Go("Congrats", ui);
        UICongratsPanel congratsPanel = Add<UICongratsPanel>(congrats, "congratsPanel", Go("Panel", congrats.transform), "itemDescriptionText", New<Text>("Description", congrats.transform));

        GameObject actionPrompt = Go("ActionPrompt", ui), jumpPrompt = Go("JumpPrompt", ui);
        Add<ContextControl>(Go("ContextControl", ui), "buttonLabel_Action", New<Text>("Label", actionPrompt.transform), "UIAnimated_Action", Add<UIAnimated>(actionPrompt),
            "ui_actionIcon", Img(actionPrompt.transform), "buttonLabel_Jump", New<Text>("Label", jumpPrompt.transform), "UIAnimated_Jump", Add<UIAnimated>(jumpPrompt), "ui_jumpIcon", Img(jumpPrompt.transform));
        BuildDialogue(ui);

        // Panels start hidden; GameMaster's handlers are their buttons' onClick.
        GameObject pause = Go("PausePanel", ui, active: false);
        Add<Animator>(pause);
        GameObject icon = Engine.Prefab("PieceIcon");
        Go("Image", icon.transform).AddComponent<Image>();
        Add<UIPauseScreen>(pause, "tilesCounter_white", New<Text>("WhiteTiles", pause.transform), "tilesCounter_black", New<Text>("BlackTiles", pause.transform),
            "container_left", Go("PiecesLeft", pause.transform).transform, "container_right", Go("PiecesRight", pause.transform).transform, "iconPrefab", icon);
        Button resume = Btn("ResumeButton", pause, gm.ResumeGame);
        Add<EventSetSelectElement>(resume.gameObject);
        Button options = Btn("OptionsButton", pause, gm.ToggleOptions);
        Btn("RestartButton", pause, gm.RestartLevel);
        Btn("QuitButton", pause, gm.QuitConfirm);
        GameObject deaths = Go("Deaths", pause.transform);
        GameObject quit = Panel("ConfirmQuitPanel", ui);
        Btn("YesButton", quit, gm.QuitGame);
        Btn("NoButton", quit, gm.CloseQuitConfirm);
        GameObject retry = Panel("RetryPanel", ui);
        Btn("RetryButton", retry, gm.ReloadLevel);
        GameObject revive = Panel("RevivePanel", ui);
        GameObject gameOver = Panel("GameOverPanel", ui);
        Text deathsOver = New<Text>("Deaths", gameOver.transform);
        Add<Animator>(deathsOver.gameObject);
        // Unlike the panels made by Panel, the finish panel and the screen title get no Animator.
        GameObject finish = Go("FinishPanel", ui, active: false);
        GameObject title = Go("ScreenTitle", ui, active: false);
        // Each string names a GameMaster field and nothing else ties them, so a renamed field must
        // be renamed here too.
        Set(gm, "breathBar", breath, "healthBar", health, "powerUpContainer", container, "chessTilesManager", tiles, "congratsPanel", congratsPanel,
            "coinsCounter", sparks, "pagesCounter", pages, "OptionsButton", options, "pausePanel", pause, "optionsPanel", Go("OptionsPanel", ui, active: false),
            "confirmQuitPanel", quit, "loadingPanel", Go("LoadingPanel", ui, active: false), "screenTitlePanel", title, "screenTitleText", New<Text>("Text", title.transform),
            "gameOverPanel", gameOver, "retryPanel", retry, "revivePanel", revive, "reviveCounter", New<Text>("Counter", revive.transform),
            "penaltyFeedback", New<Text>("Text", Go("Penalty", revive.transform).transform), "timePlayedCounter", New<Text>("TimePlayed", pause.transform),
            "deathCounterGameOverScreen", deathsOver, "deathCounterPauseMenu", New<Text>("Counter", deaths.transform), "deathCounterObj", deaths,
            "finishPanel", finish, "tileTop", Go("TileTop", finish.transform), "tileLeft", Go("TileLeft", finish.transform),
            "tileBottom", Go("TileBottom", finish.transform), "tileRight", Go("TileRight", finish.transform), "tilesCounter", New<Text>("Tiles", finish.transform),
            "minorPieceIcon", Img(finish.transform), "minorCounter", New<Text>("Minor", finish.transform), "majorPieceIcon", Img(finish.transform),
            "majorCounter", New<Text>("Major", finish.transform), "fxWaterSplash", New<ParticleSystem>("WaterSplash", null),
            "tileTutorialtext", Set(ScriptableObject.CreateInstance<DialogueRoot>(), "prefix", "tutorial", "sentence", "tiles"));
    }

    static void BuildDialogue(Transform ui)
    {
        GameObject box = Go("DialogueBox", ui);
        DialogueManager dm = Add<DialogueManager>(Go("DialogueManager", ui));
        // Choice1 goes under choice0's parent, so both sit under the one Choices object, which
        // also becomes buttonsChoice.
        Button choice0 = Btn("Choice0", Go("Choices", box.transform), () => dm.GetChoice(0));
        Button choice1 = Btn("Choice1", choice0.transform.parent.gameObject, () => dm.GetChoice(1));
        Set(dm, "dialogueBox", box, "avatarImage", Img(box.transform), "nameText", New<Text>("Name", box.transform), "dialogueText", New<Text>("Text", box.transform),
            "choice0label", New<Text>("Label", choice0.transform), "choice1label", New<Text>("Label", choice1.transform), "buttonsChoice", choice0.transform.parent.gameObject,
            "buttonNext", Btn("Next", box, () => dm.GetChoice(0)).gameObject, "buttonClose", Btn("Close", box, dm.EndDialogue).gameObject,
            "borders", new List<Image> { Img(box.transform) }, "ui_choiceIcon", Img(box.transform), "ui_nextIcon", Img(box.transform), "ui_closeIcon", Img(box.transform));
    }

    static T Counter<T>(string name, Transform ui) where T : UIAnimated
    {
        T c = New<T>(name, ui);
        Add<Animator>(c.gameObject);
        return c;
    }

    static GameObject Panel(string name, Transform ui)
    {
        GameObject panel = Go(name, ui, active: false);
        Add<Animator>(panel);
        return panel;
    }

    static Button Btn(string name, GameObject parent, UnityAction onClick)
    {
        Button b = New<Button>(name, parent.transform);
        // AddListener adds a runtime listener that is not saved with the scene, so this wiring
        // exists only on objects built by this code.
        b.onClick.AddListener(onClick);
        return b;
    }

    static UnityEvent Event(UnityAction action)
    {
        UnityEvent e = new UnityEvent();
        e.AddListener(action);
        return e;
    }

    static Image Img(Component parent) { return New<Image>("Image", parent.transform); }

    static ParticleSystem Fx(GameObject parent) { return New<ParticleSystem>("Fx", parent.transform); }

    static BoxCollider Box(GameObject go)
    {
        // Centered at local y 1 with size 1 by 2 by 4, the box spans y 0 to 2 and z -2 to 2, half
        // the floor's 8-unit depth.
        BoxCollider box = Add<BoxCollider>(go, "center", new Vector3(0f, 1f, 0f));
        box.size = new Vector3(1f, 2f, 4f);
        return box;
    }

    static GameObject Trigger<C>(string name, Vector3 position, System.Func<GameObject, C> collider) where C : Collider
    {
        GameObject go = Go(name, null, position.x, position.y, position.z);
        // Layer 2 is Ignore Raycast, so raycasts using the default mask pass through these
        // triggers.
        go.layer = TriggerLayer;
        collider(go).isTrigger = true;
        return go;
    }

    static void Checkpoint(string name, Vector3 position, bool start)
    {
        GameObject go = Trigger(name, position, Box);
        Add<CheckpointObject>(go, "isStartPoint", start, "spawnPosition", Go("Spawn", go.transform).transform);
    }
}
