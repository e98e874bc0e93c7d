/*
 * Builds interactive objects and characters into the level with Play.LoadLevel and the ScenePieces
 * helpers, then plays them as a player would. The player walks to them, presses Jump, grabs and
 * drops carryables, and steps through dialogue with Next. Checks read the game state, the speaker
 * of the current line, named objects, the FMOD events played and the save. Several tests span a
 * scene or checkpoint reload to show what lasts: the lottery's bet, the scarecrow's quest and the
 * truffle's state. Slots builds the three image slots the lottery's digit rows use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class NpcTests : GameTest
{
    [Fact]
    public void J26_DiaryReaderOpensOnJumpTurnsThroughFoundPagesAndCloses()
    {
        // Pages 1 and 6 found: the first and third pages of the reader.
        LoadLevel(() =>
        {
            // Three reader pages, Page0 to Page2, each with an active marker and a found marker.
            GameObject panel = Go("ReaderPanel", null), pages = Go("Pages", null);
            Add<Animator>(panel);
            for (int i = 0; i < 3; i++)
            {
                GameObject page = Go("Page" + i, pages.transform);
                Add<PagesReaderPage>(page, "activeObj", Go("Active", page.transform), "foundObj", Go("Found", page.transform));
            }
            Interactable<PagesReaderMaster>("Reader", new Vector3(-2f, 0.5f, 0f), "pagesContainer", pages.transform, "pageTitle", New<Text>("Title", panel.transform),
                "pageContent", New<Text>("Content", panel.transform), "uiPanel", panel);
        }, new GameData { drPag = 1u | 32u });
        Engine.Step(2);
        GameObject readerPanel = Named("ReaderPanel");
        Assert.False(readerPanel.activeSelf);
        // Page1 stands for the page not found, so its found marker is off.
        Assert.False(Child(Named("Page1").transform, "Found").activeSelf);

        WalkTo(-2f);
        Press("Jump");
        // Jump opens the reader at once, puts the game into the cutscene state and shows the first
        // found page's title.
        Assert.True(readerPanel.activeSelf);
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        Assert.Equal(Lang.GetString("page01_name"), Named("Title").GetComponent<Text>().text);

        // Right skips the page not found, and holding it turns one page only; left turns back.
        HoldStick(1f, 30);
        Engine.Step();
        Assert.Equal(Lang.GetString("page06_name"), Named("Title").GetComponent<Text>().text);
        // Page2 becomes the active page and Page0 no longer is.
        Assert.True(Child(Named("Page2").transform, "Active").activeSelf);
        Assert.False(Child(Named("Page0").transform, "Active").activeSelf);
        HoldStick(-1f, 1);
        Engine.Step();
        Assert.Equal(Lang.GetString("page01_name"), Named("Title").GetComponent<Text>().text);

        // Half a second passes before Jump, which then closes the reader, returns to play and
        // fires the panel's exit trigger.
        Seconds(0.5f);
        Press("Jump");
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Contains("exit", readerPanel.GetComponent<Animator>().firedTriggers);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J27_TvTurnsOnAndOffOnJumpAndThePadGoesBackAsItWas()
    {
        LoadLevel(() =>
        {
            N64Interact tv = Interactable<N64Interact>("TV", new Vector3(-2f, 0.5f, 0f));
            // A turned TV, with the pad lying turned beside it.
            tv.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            GameObject pad = Go("Gamepad", tv.transform, 0.5f, 0f, 0.5f);
            pad.transform.localRotation = Quaternion.Euler(0f, 30f, 0f);
            // Jump moves the player to Seat at (-2, 0, 1), as checked below.
            Set(tv, "playerActionPosition", Go("Seat", null, -2f, 0f, 1f).transform, "gamepad", pad, "linkGamepadDelay", 0.5f, "unlinkGamepadDelay", 0.5f,
                "videoPlayer", Add<VideoPlayer>(tv.gameObject), "tvScreenMaterial", new Material(Shader.Find("Screen")), "videos", new List<VideoClip> { new VideoClip() },
                "introCameraPoint", New<CameraPoint>("Intro", null), "outroCameraPoint", New<CameraPoint>("Outro", null));
        });
        Engine.Step();
        N64Interact tv = Engine.All<N64Interact>()[0];
        Transform pad = Named("Gamepad").transform;
        VideoPlayer video = tv.GetComponent<VideoPlayer>();
        // Found by its event path, this background sound instance is read later to see it start
        // and stop.
        FMOD.Studio.EventInstance background = FMODUnity.RuntimeManager.Instances.Find(i => i.path == "event:/N64Interact/tvGameBG");

        WalkTo(-2f);
        Press("Jump");
        Assert.Equal(new Vector3(-2f, 0f, 1f), Player.transform.position);
        // After 2.2 s the pad sits in the player's Hand, and the video and background sound are
        // playing.
        Seconds(2.2f);
        Assert.Equal("Hand", pad.parent.name);
        Assert.True(video.isPlaying && background.playing);
        Assert.Contains(FMODUnity.RuntimeManager.Played, p => p.path == "event:/N64Interact/tvTurnOn");

        Press("Jump");
        Assert.False(video.isPlaying || background.playing);
        Assert.Contains(FMODUnity.RuntimeManager.Played, p => p.path == "event:/N64Interact/tvTurnOff");
        Seconds(1.2f);
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Same(tv.transform, pad.parent);
        // The pad is back in its old pose: the TV's 90° plus its own 30° makes 120°, and its local
        // (0.5, 0, 0.5) turned 90° about y is (0.5, 0, -0.5), which from the TV at (-2, 0.5, 0)
        // gives (-1.5, 0.5, -0.5).
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 120f, 0f), pad.rotation) < 0.1f);
        Assert.True(Vector3.Distance(new Vector3(-1.5f, 0.5f, -0.5f), pad.position) < 1e-4f);

        // On again, then the scene goes: the background sound stops with it.
        WalkTo(1f);
        // Walking away to x 1 and back lets Jump start the TV a second time.
        WalkTo(-2f);
        Press("Jump");
        Seconds(2.2f);
        Assert.True(background.playing);
        // Loading another scene, without switching the TV off, must stop the background sound.
        UnityEngine.SceneManagement.SceneManager.LoadScene(LevelScene.MainMenu);
        Engine.Step();
        Assert.False(background.playing);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J27_LockedChestOpensWithTheKeyCarriedToIt()
    {
        LoadLevel(() =>
        {
            // The key lies at x 1.5; from x 0.7 it is within reach of Grab.
            Carryable("Key", new Vector3(1.5f, 0f, 0f), ObjectKind.treasureKey);
            TreasureChest chest = Interactable<TreasureChest>("Chest", new Vector3(-2f, 0.5f, 0f), "actionStart", ActionTag.toOpen);
            GameObject prize = Go("Prize", null, -2f, 0.5f, 0f);
            Add<SphereCollider>(prize).isTrigger = true;
            // Locked, so Jump without the key only plays lockedMessage.
            Set(chest, "isLocked", true, "anim", Add<Animator>(chest.gameObject), "lockObject", Go("Lock", chest.transform), "trigger", chest.GetComponent<Collider>(),
                "cameraPoint", New<CameraPoint>("ChestShot", null), "coverCollider", Go("Cover", chest.transform), "animationDelay", 0.5f, "prizeDelay", 0.5f,
                "returnDelay", 0.5f, "lockedMessage", Talk("page01"), "coinsPad", Go("CoinsPad", chest.transform), "holder", Go("Holder", chest.transform).transform,
                "prizeObj", prize, "shaftsObject", Go("Shafts", chest.transform), "fxOpen", New<ParticleSystem>("OpenFx", chest.transform),
                "fxUnlock", New<ParticleSystem>("UnlockFx", chest.transform));
        });
        Engine.Step();
        GameObject key = Named("Key"), prize = Named("Prize");

        WalkTo(-2f);
        Press("Jump");
        Assert.Equal(SpeakerOf("page01"), Speaker());
        Next();
        Assert.Null(Speaker());
        // After the message the lock is still on.
        Assert.True(Named("Lock").activeSelf);

        WalkTo(0.7f);
        Grab();
        Assert.Equal("Hand", key.transform.parent.name);
        WalkTo(-2f);
        Press("Jump");
        // With the key carried in, Jump uses it up, removes the lock and turns the prize's
        // collider off until the prize is given.
        Assert.False(key.activeSelf);
        Assert.False(Named("Lock").activeSelf);
        Assert.False(prize.GetComponent<Collider>().enabled);
        // 1.6 s is more than the three 0.5 s delays (animation, prize and return) put together.
        Seconds(1.6f);
        Assert.Contains("open", Named("Chest").GetComponent<Animator>().firedTriggers);
        Assert.True(Named("CoinsPad").activeSelf);
        // The prize ends with no parent and its collider back on, and play resumes.
        Assert.Null(prize.transform.parent);
        Assert.True(prize.GetComponent<Collider>().enabled);
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J27_LotteryTakesFiftyForABetAndPaysByTheDigitsMatched()
    {
        // Kept as an action so the same vulture can be built again in Level02.
        System.Action vulture = () =>
        {
            VultureLottery v = Interactable<VultureLottery>("Vulture", new Vector3(-2f, 0.5f, 0f), "actionStart", ActionTag.toTalk,
                "noGameWelcome", Talk("page01", Line(), Line()), "noEnoughMoney", Talk("page02"), "withGameWelcome", Talk("page03"), "goodLuck", Talk("page04"),
                "checkResults", Talk("page05"), "congratsDialogue", Talk("page06", Line(), Line()), "wowDialogue", Talk("page07", Line(), Line()),
                "residualGift", Talk("page08"), "cameraPointStart", New<CameraPoint>("TalkShot", null), "cameraPointFinish", New<CameraPoint>("NoteShot", null));
            Add<Animator>(v.gameObject);
            GameObject bet = Go("BetPanel", null, active: false), confirm = Go("ConfirmPanel", bet.transform), results = Go("ResultsPanel", null, active: false);
            Add<Animator>(bet);
            Add<Animator>(confirm);
            Add<Animator>(results);
            Add<UILottery>(Go("Lottery", null), "panelBet", bet, "panelConfirm", confirm, "highlight", Go("Highlight", bet.transform).transform,
                "symbolsContainer", Slots("Symbol", bet), "symbolsList", new List<Sprite> { new Sprite(), new Sprite(), new Sprite(), new Sprite() },
                "panelResults", results, "congratsText", New<Text>("Congrats", results.transform), "resultsContainer", Slots("Result", results), "betContainer", Slots("Bet", results));
        };
        // 60 coins, so the player has 10 left after the 50 bet cost.
        LoadLevel(vulture, new GameData { spks = 60 });
        Engine.Step();

        // Yes to the offer, then the bet: up on the hundreds, right, up on the tens.
        WalkTo(-2f);
        Press("Jump");
        Assert.Equal(SpeakerOf("page01"), Speaker());
        Next();
        // Two Next calls pass the welcome's extra lines and accept the offer; the 50 coins are
        // taken at once.
        Next();
        Assert.Equal(10, GameMaster.main.Coins);
        Assert.True(Named("BetPanel").activeSelf);
        Seconds(0.6f);
        foreach (string axis in new[] { "Vertical", "Horizontal", "Vertical" })
        {
            Input.SetAxis(axis, 1f);
            Engine.Step();
            Input.SetAxis(axis, 0f);
            Engine.Step();
        }
        // Jump picks the bet, and 0.6 s later a second Jump confirms it.
        Press("Jump");
        Seconds(0.6f);
        Press("Jump");
        GameData saved = Saved();
        Assert.True(saved.hasbet);
        // The save holds the bet 110, the coins left and the level where the bet was placed.
        Assert.Equal(110, saved.betnum);
        Assert.Equal(10, saved.spks);
        Assert.Equal(new List<int> { LevelScene.LevelId }, saved.betIds);
        Assert.Equal(SpeakerOf("page04"), Speaker());
        Next();

        // The next level's vulture draws, shows the results and pays on Jump.
        Engine.RegisterScene("Level02", () => { LevelScene.Build(); Set(Engine.All<GameMaster>(true)[0], "levelId", 2); vulture(); });
        Engine.LoadScene("Level02");
        Engine.Step();
        WalkTo(-2f);
        Press("Jump");
        Assert.Equal(SpeakerOf("page05"), Speaker());
        Next();
        Assert.True(Named("ResultsPanel").activeSelf);
        // Showing the results clears the bet from the save.
        Assert.False(Saved().hasbet);
        int hits = 0;
        // A bet digit counts as a hit when its slot is coloured green.
        for (int i = 0; i < 3; i++) if (Named("Bet" + i).GetComponent<Image>().color == Color.green) hits++;
        Assert.InRange(hits, 1, 3);
        Seconds(0.6f);
        Press("Jump");
        // Payout by hits: 1 pays 50, 2 pay 200 and 3 pay 1000, on top of the 10 left; 2 hits give
        // 210, and the save matches.
        Assert.Equal(10 + new[] { 0, 50, 200, 1000 }[hits], GameMaster.main.Coins);
        Assert.Equal(GameMaster.main.Coins, Saved().spks);
        // Three hits get the wow dialogue; fewer get the congratulations.
        Assert.Equal(SpeakerOf(hits == 3 ? "page07" : "page06"), Speaker());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J27_ScarecrowTalkFollowsThePumpkinsFound()
    {
        LoadLevel(() =>
        {
            Scarecrow crow = Interactable<Scarecrow>("Scarecrow", new Vector3(-2f, 0.5f, 0f), "actionStart", ActionTag.toTalk);
            Add<Animator>(crow.gameObject);
            GameObject patch = Go("Patch", null, -5f, 0.5f, 0f);
            // The patch is a 2 by 1 by 4 trigger at x -5 that accepts only pumpkins.
            Add<BoxCollider>(patch, "size", new Vector3(2f, 1f, 4f)).isTrigger = true;
            FruitsCounter counter = Add<FruitsCounter>(patch, "acceptedObjects", ObjectKind.pumpkin, "counter", New<Text>("PumpkinsCounter", null),
                "onActivateEvent", On(crow.FoundAllPumpkins));
            GameObject pumpkins = Go("Pumpkins", null);
            foreach (float x in new[] { -7f, -8f })
            {
                // Pumpkins at x -7 and -8, tagged Fruits and grouped under Pumpkins so they can be
                // hidden together.
                GameObject p = Carryable("Pumpkin", new Vector3(x, 0f, 0f), ObjectKind.pumpkin).gameObject;
                p.tag = "Fruits";
                p.transform.SetParent(pumpkins.transform, true);
            }
            Set(crow, "prizeToReveal", Go("Prize", crow.transform), "prizingPosition", Go("PrizeSpot", null, -2f, 0f, 1f).transform, "pumpkinsToHide", pumpkins,
                "pumpkinsToFind", 2, "head_scarecrow", Go("HeadStraw", crow.transform), "head_pumpkin", Go("HeadPumpkin", crow.transform), "counter", counter,
                "dialogue_call", Talk("page01"), "dialogue_partial", Talk("page02"), "dialogue_foundAll", Talk("page03"), "dialogue_finished", Talk("page04"),
                "dialogue_finished_pumpkinHead", Talk("page05"), "dialogue_skin", Talk("page06"), "dialogue_usingSkin", Talk("page07"),
                "cam_talking", New<CameraPoint>("TalkShot", null), "cam_finishQuest", Shot(), "cam_showTile", New<CameraPoint>("TileShot", null), "cam_prizingSkin", Shot());
        });
        Engine.Step();
        GameObject pumpkin1 = Named("Pumpkins").transform.GetChild(0).gameObject, pumpkin2 = Named("Pumpkins").transform.GetChild(1).gameObject;

        WalkTo(-2f);
        Press("Jump");
        Assert.Equal(SpeakerOf("page01"), Speaker());
        Next();

        // Each pumpkin is carried to the patch; the scarecrow's talk follows the count.
        WalkTo(-6.2f);
        Grab();
        Assert.Equal("Hand", pumpkin1.transform.parent.name);
        WalkTo(-5f);
        Drop();
        Seconds(0.5f);
        // The counter shows two digits.
        Assert.Equal("01", Named("PumpkinsCounter").GetComponent<Text>().text);
        WalkTo(-2f);
        Press("Jump");
        // With one of two found, the scarecrow gives the partial line.
        Assert.Equal(SpeakerOf("page02"), Speaker());
        Next();

        WalkTo(-7.2f);
        Grab();
        WalkTo(-5f);
        Drop();
        // The second drop reaches the count: the found-all line starts without a Jump, bit 18 of
        // gamebools_01 is saved, and the pumpkin can no longer be grabbed.
        Seconds(3f);
        Assert.Equal(SpeakerOf("page03"), Speaker());
        Assert.NotEqual(0u, Saved().gamebools_01 & (1u << 18));
        Assert.False(pumpkin2.GetComponent<GrabbableTruffle>().IsAvailable());
        Next();
        WalkTo(-2f);
        Press("Jump");
        Assert.Equal(SpeakerOf("page04"), Speaker());
        Next();

        // Next time the scarecrow wears the pumpkin head and gives its skin.
        Engine.LoadScene(LevelScene.Name);
        Engine.Step(2);
        // After the reload the saved quest state shows: pumpkin head and prize on, straw head and
        // pumpkins off.
        Assert.True(Named("HeadPumpkin").activeSelf && Named("Prize").activeSelf);
        Assert.False(Named("HeadStraw").activeSelf || Named("Pumpkins").activeSelf);
        WalkTo(-2f);
        Press("Jump");
        Assert.Equal(SpeakerOf("page06"), Speaker());
        Next();
        // A few steps after the skin line, the pumpkin-head skin is in the save.
        Engine.Step(4);
        Assert.Equal((uint)SkinID.pumpkinHead, Saved().skins);
        Seconds(2.6f);
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Empty(Engine.Errors);
    }

    // The chest's key is a truffle of its kind: a harvested one that falls hard on the player spreads
    // its smell, but the slow-down and the bounce are for what it hits besides the player.
    [Fact]
    public void J15_HarvestedTruffleFallingOnThePlayerDoesNotBounce()
    {
        LoadLevel(() => Carryable("Truffle", new Vector3(1.5f, 0f, 0f), ObjectKind.truffle));
        Engine.Step();
        GameObject truffle = Named("Truffle");
        WalkTo(0.7f);
        Grab();
        Drop();

        // Placed 3 units above the player so that it falls on them.
        truffle.transform.position = Player.transform.position + Vector3.up * 3f;
        Rigidbody rb = truffle.GetComponent<Rigidbody>();
        // Runs until the kick sound plays, or for at most 120 steps.
        StepUntil(() => FMODUnity.RuntimeManager.Played.Exists(p => p.path == "event:/GrabbableTruffle/sfx_Kick"), 120);
        Assert.True(truffle.transform.Find("Smell").GetComponent<ParticleSystem>().isPlaying);
        // It rests above y 1.4 with no velocity, so it neither bounced off nor fell past the
        // player.
        Assert.Equal(Vector3.zero, rb.velocity);
        Assert.True(truffle.transform.position.y > 1.4f);
        Assert.Empty(Engine.Errors);
    }

    // Carried through a checkpoint and put down, a reload brings the truffle back to rest on the
    // ground, and free to lift after a reload mid-throw; once its smell is spreading, a restore ends
    // the smell and its lifetime with it.
    [Fact]
    public void J15_TruffleReloadsOnTheGroundFreeToLiftAndRestoreEndsItsSmell()
    {
        int destroyed = 0;
        // destroyed counts the truffle's destroy event, so the end of its lifetime can be checked.
        LoadLevel(() => Set(Carryable("Truffle", new Vector3(1.5f, 0f, 0f), ObjectKind.truffle), "onDestroyEvent", On(() => destroyed++)));
        Engine.Step();
        GrabbableTruffle truffle = Engine.All<GrabbableTruffle>()[0];
        WalkTo(0.7f);
        Grab();
        // Carried right until the checkpoint is taken, then put down.
        Walk(1f, 0f, () => CheckpointManager.main.lastCheckpoint.name == "Checkpoint");
        Drop();

        CheckpointManager.main.Load();
        Seconds(2f);
        // Two seconds after the reload it rests at y 0.25, to two decimals.
        Assert.Equal(0.25f, truffle.transform.position.y, 2);

        // Reloaded in the middle of a throw, it can be lifted again.
        WalkTo(7f);
        WalkTo(6.3f);
        Grab();
        Seconds(1f);
        // Holding left for 10 steps and then pressing Action throws it, so the player is in the
        // throwing state when the reload comes.
        Input.SetAxis("Horizontal", -1f);
        Engine.Step(10);
        Press("Action");
        Input.ReleaseAll();
        Assert.Same(Player.throwingState, Player.currentState);
        CheckpointManager.main.Load();
        Seconds(2f);
        WalkTo(7f);
        WalkTo(6.3f);
        Grab();
        // Grab works after the reload, so the interrupted throw left nothing holding the truffle.
        Assert.Equal("Hand", truffle.transform.parent.name);
        Engine.Step();
        Drop();

        ParticleSystem smell = truffle.transform.Find("Smell").GetComponent<ParticleSystem>();
        // Pressing it starts the smell, and Restore stops it.
        truffle.Press(Player);
        Assert.True(smell.isPlaying);
        truffle.Restore();
        Assert.False(smell.isPlaying);
        // The count before waiting: 11 s pass without the destroy event firing again, so the
        // restore ended the lifetime as well.
        int ended = destroyed;
        Seconds(11f);
        Assert.Equal(ended, destroyed);
        Assert.Empty(Engine.Errors);
    }

    static List<Image> Slots(string name, GameObject parent)
    {
        // Three slots, name0 to name2, one for each digit of a bet.
        return new List<Image> { New<Image>(name + 0, parent.transform), New<Image>(name + 1, parent.transform), New<Image>(name + 2, parent.transform) };
    }
}
