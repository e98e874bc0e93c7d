/*
 * Cutscene tests build intro sequences in a world scene and play them by hand, sending the
 * animation events a timeline or animator would send, then check the player state, sounds,
 * analytics events and saved flags each step leaves. The intro is made by a helper so that the
 * same rig can be rebuilt after a level reload, which shows that its saved flag keeps it from
 * running a second time.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class CutsceneTests : WorldTest
{
    // The intro as the level holds it; its end wires the finish.
    static (GameObject sleeping, Game_CutsceneIntro cutscene) Intro()
    {
        // The sleeping player is built inactive; the intro switches it on when it starts playing.
        GameObject go = Go("Intro", null), sleeping = Go("SleepingPlayer", go.transform, active: false);
        Add<Animator>(sleeping);
        Game_CutsceneIntro cutscene = New<Game_CutsceneIntro>("Cutscene", go.transform);
        // The emitter's event path is what the StartTheme check looks for among the played sounds.
        Add<StudioEventEmitter>(cutscene.gameObject).Event = "event:/Intro";
        GameIntro intro = Add<GameIntro>(go, "cutsceneIntro", cutscene, "sleepingPlayerPrefab", sleeping, "startCamera", New<CameraPoint>("StartShot", go.transform),
            "endCamera", New<CameraPoint>("EndShot", go.transform), "awakeCamera", New<CameraPoint>("AwakeShot", go.transform),
            "dialogueRoot", Talk("intro", "wake"));
        // The dialogue's end calls FinishIntro, which closing the dialogue in the test relies on
        // to wake the player and save the flag.
        Set(intro, "onDialogueEndEvent", On(intro.FinishIntro));
        return (sleeping, cutscene);
    }

    [Fact]
    public void J35_IntroRunsOnceAndSetsItsFlag()
    {
        (GameObject sleeping, Game_CutsceneIntro cutscene) intro = default;
        Engine.Build(() => intro = Intro());
        Engine.Step(2);
        Assert.True(intro.sleeping.activeSelf);
        // The cutscene's animation starts its theme and ends it, then the dialogue runs.
        intro.cutscene.SendMessage("StartTheme");
        Assert.Contains(RuntimeManager.Played, p => p.path == "event:/Intro");
        intro.cutscene.SendMessage("Finish");
        CloseDialogue();
        Assert.Contains("awake", intro.sleeping.GetComponent<Animator>().firedTriggers);
        Assert.False(intro.sleeping.activeSelf);
        // The lowest bit of the saved gamebools_01 is the one checked as the intro's flag.
        Assert.NotEqual(0u, Saved().gamebools_01 & 1u);

        // After the reload the rebuilt intro finds its flag and leaves both the sleeping player
        // and the cutscene off.
        Engine.LoadScene(LevelScene.Name);
        Engine.Build(() => intro = Intro());
        Engine.Step(2);
        Assert.False(intro.sleeping.activeSelf);
        Assert.False(intro.cutscene.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J35_BraceletAndEnemyIntrosRunTheirSteps()
    {
        int found = 0, introduced = 0;
        FindBraceletMove bracelet = null;
        IntroEnemy enemy = null;
        GameObject table = null, prize = null, bombs = null;
        Engine.Build(() =>
        {
            // The bracelet's finish event counts into found, which must be exactly 1 after
            // FinishMove.
            bracelet = Add<FindBraceletMove>(Go("Bracelet", null), "onFinishMoveEvent", On(() => found++));
            Set(bracelet, "fx_bracelet", New<ParticleSystem>("Fx", bracelet.transform));
            GameObject go = Go("EnemyIntro", null, 6f, 0f, 0f);
            Add<Animator>(go);
            table = Go("Table", go.transform, 0f, 1f, 0f);
            Add<BoxCollider>(table);
            // The table is kinematic, so it stays put until the intro drops it; the prize waits
            // inactive at the same x.
            Add<Rigidbody>(table).isKinematic = true;
            prize = Go("TablePrize", null, 6f, 0f, 0f, active: false);
            bombs = Go("Bombs", go.transform);
            enemy = Add<IntroEnemy>(go, "chesstableToDrop", table, "chesstableCollectible", prize, "bombs", bombs, "onFinishIntroEvent", On(() => introduced++),
                "startVFX", New<ParticleSystem>("Start", go.transform), "runningVFX", New<ParticleSystem>("Running", go.transform));
        });
        Engine.Step(2);
        // The bracelet's pickup starts the move and its animation ends it.
        bracelet.StartMove();
        Assert.True(Player.anim.GetBool("bracelet"));
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        bracelet.FinishMove();
        Assert.False(Player.anim.GetBool("bracelet"));
        Assert.Equal(_GameState.play, GameMaster.main.state);
        Assert.Equal(1, found);

        // The enemy intro's timeline calls each step in turn.
        Assert.False(bombs.activeSelf);
        // The steps are called in the timeline's order: talking starts the boss motif, then come
        // the engine, the bombs, the barrier, the escape and the chess release.
        enemy.StartTalkingAnimation();
        FMOD.Studio.EventInstance motif = RuntimeManager.Instances.Find(i => i.path == "event:/IntroEnemy/sfx_BossMotif");
        Assert.True(motif.playing);
        enemy.SendMessage("StartEngine");
        enemy.SendMessage("ReleaseBombs");
        enemy.ExplodeBarrier();
        enemy.StartEscapeAnimation();
        enemy.ReleaseChess();
        // By the end the analytics event is sent, the bombs are shown, the motif has stopped, the
        // escape trigger has fired and bit 64 of gamebools_01 is saved.
        Assert.Contains(Analytics.events, e => e.name == "enemy01_intro");
        Assert.True(bombs.activeSelf);
        Assert.False(motif.playing);
        Assert.Contains("escape", enemy.GetComponent<Animator>().firedTriggers);
        Assert.NotEqual(0u, Saved().gamebools_01 & 64u);
        // 125 steps later the dropped table is gone, the prize is shown and the finish event has
        // fired once.
        Engine.Step(125);
        Assert.False(table.activeSelf);
        Assert.True(prize.activeSelf);
        Assert.Equal(1, introduced);
        Assert.Empty(Engine.Errors);
    }
}
