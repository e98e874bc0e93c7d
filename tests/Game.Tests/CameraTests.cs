using UnityEngine;
using Xunit;
using static Play;
using static ScenePieces;
using static Scenes;

public class CameraTests : GameTest
{
    [Fact]
    public void J39_CameraFollowsZonesShotsShakeAndCutoff()
    {
        LoadLevel();
        Transform player = Player.transform;

        // A shot started with a callback: the camera blends onto the point, which keeps the focus on
        // the player, and ending it calls back and returns the camera.
        CameraPointTargetTo shot = null;
        Engine.Build(() => shot = New<CameraPointTargetTo>("Shot", null));
        shot.transform.position = player.position + new Vector3(2f, 3f, -4f);
        bool called = false;
        Engine.Step();
        shot.StartShot(() => called = true);
        Engine.Step(50);
        Transform cam = Camera.main.transform;
        Assert.Equal(shot.transform.position, cam.position);
        Assert.Equal(Vector3.Distance(shot.transform.position, player.position + Vector3.up),
            CameraSystemManager.main.activeProfile.depthOfField.settings.focusDistance, 3);
        shot.EndShot();
        Assert.True(called);
        Engine.Step(50);
        Assert.Equal(CameraSystemManager.main.defaultPoint.transform.position, cam.position);

        // A shake beside the player moves the camera, then it settles where it was.
        Set(CameraShake.main, "mediumShake", new Shake { duration = 0.5f, amplitude = 2f, speed = 10f },
            "distanceInfluence", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
        CameraShake.main.MediumShake(player);
        Engine.Step(10);
        Assert.NotEqual(Vector3.zero, cam.localPosition);
        Engine.Step(30);
        Assert.Equal(Vector3.zero, cam.localPosition);

        // The cutoff fades out to 1 and stays on, then fades back in to 0 and switches off.
        CameraEffectCutoff cutoff = cam.GetComponent<CameraEffectCutoff>();
        cutoff.CutOut();
        Engine.Step(36);
        Assert.InRange(cutoff.mat.GetFloat("_Cutoff"), 0.4f, 0.6f);
        Engine.Step(40);
        Assert.Equal(1f, cutoff.mat.GetFloat("_Cutoff"));
        Assert.True(cutoff.enabled);
        cutoff.CutIn(0f);
        Engine.Step(80);
        Assert.Equal(0f, cutoff.mat.GetFloat("_Cutoff"));
        Assert.False(cutoff.enabled);

        // A camera zone where the player stands turns the camera and pulls it back.
        Engine.Build(() =>
        {
            Add<CameraChangerTrigger>(TriggerBox("CameraZone", Vector3.zero, new Vector3(2f, 2f, 2f), center: Vector3.up), "horizontalAngleView", 45f, "changeDistance", true, "cameraDistance", 16f);
        });
        CameraView view = CameraView.main;
        Engine.Step(20);
        Assert.Equal(45f, view.transform.rotation.eulerAngles.x, 2);
        Assert.Equal(16f, view.GetCamDistance);

        // Walking out of the zone, left: the camera follows and the zone's angle and distance go back.
        HoldStick(-1f, 60);
        Engine.Step(30);
        Assert.True(player.position.x < -2f);
        Assert.InRange(view.transform.position.x, player.position.x, -0.3f);
        Assert.Equal(20f, view.transform.rotation.eulerAngles.x, 2);
        Assert.Equal(12f, view.GetCamDistance);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J39_ShotsHandTheirCallbackOnOnceAndEndWhenTheirLastPlayerLeaves()
    {
        LoadLevel();
        CameraPoint first = null, second = null, zoneShot = null;
        CameraPointTimed broken = null, next = null;
        GameObject zone = null;
        Collider pru = null;
        Engine.Build(() =>
        {
            broken = Shot();
            next = Shot();
            second = New<CameraPoint>("Second", null);
            first = New<CameraPoint>("First", null, "nextCamera", second);
            zoneShot = New<CameraPoint>("ZoneShot", null);
            zone = TriggerBox("ShotZone", new Vector3(50f, 0f, 50f), new Vector3(2f, 2f, 2f));
            Add<CameraPointTrigger>(zone, "cameraPoint", zoneShot);
            GameObject sec = Go("Pru", null, 50f, 0f, 50f);
            sec.tag = "SecPlayer";
            pru = Add<BoxCollider>(sec);
        });
        Engine.Step(2);

        // A chain started with a callback calls it once at its end; started again plainly, it does not.
        int called = 0;
        first.StartShot(() => called++);
        first.EndShot();
        second.EndShot();
        Assert.Equal(1, called);
        first.StartShot();
        first.EndShot();
        second.EndShot();
        Assert.Equal(1, called);

        // A freezing timed shot broken off early does not end the freeze of the next one.
        broken.StartShot();
        Engine.Step(30);
        broken.EndShot(true);
        Assert.Equal(_GameState.play, GameMaster.main.state);
        next.StartShot();
        Engine.Step(140);
        Assert.Equal(_GameState.cutscene, GameMaster.main.state);
        Assert.Same(next, CameraSystemManager.main.GetActiveCamera());
        Engine.Step(20);
        Assert.Equal(_GameState.play, GameMaster.main.state);

        // A zone's shot runs while either player is inside, and ends when the last one leaves.
        Collider player = Player.GetComponent<CharacterController>();
        zone.SendMessage("OnTriggerEnter", player);
        zone.SendMessage("OnTriggerEnter", pru);
        zone.SendMessage("OnTriggerExit", player);
        Assert.Same(zoneShot, CameraSystemManager.main.GetActiveCamera());
        zone.SendMessage("OnTriggerExit", pru);
        Assert.Same(CameraSystemManager.main.defaultPoint, CameraSystemManager.main.GetActiveCamera());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J39_ZonesGiveBackEachPlayersOwnViewAndTheLastFadeHolds()
    {
        LoadLevel();
        GameObject zone = null;
        CameraView pruView = null;
        Collider pru = null;
        Engine.Build(() =>
        {
            GameObject rig = Go("PruCameraView", null, 50f, 0.5f, 50f);
            rig.tag = "SecPlayerCameraView";
            rig.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
            Go("Holder", rig.transform, 0f, 0f, -12f);
            GameObject sec = Go("Pru", null, 50f, 0f, 50f);
            sec.tag = "SecPlayer";
            pruView = Add<CameraView>(rig, "isMain", false, "target", sec.transform);
            zone = TriggerBox("CameraZone", new Vector3(50f, 0f, 50f), new Vector3(2f, 2f, 2f));
            Add<CameraChangerTrigger>(zone, "horizontalAngleView", 45f);
            pru = Add<BoxCollider>(sec);
        });
        Engine.Step(2);

        // Both players in the zone: each camera turns, and each goes back to its own angle.
        Collider player = Player.GetComponent<CharacterController>();
        zone.SendMessage("OnTriggerEnter", player);
        zone.SendMessage("OnTriggerEnter", pru);
        Assert.Equal(45f, CameraView.main.targetAngles.x);
        Assert.Equal(45f, pruView.targetAngles.x);
        zone.SendMessage("OnTriggerExit", player);
        Assert.Equal(20f, CameraView.main.targetAngles.x, 2);
        zone.SendMessage("OnTriggerExit", pru);
        Assert.Equal(35f, pruView.targetAngles.x, 2);

        // A retry fades out after a delay and the checkpoint fades back in at once: the fade in holds.
        CameraEffectCutoff cutoff = Camera.main.GetComponent<CameraEffectCutoff>();
        cutoff.CutOut(1.5f);
        cutoff.CutIn(0.4f);
        Engine.Step(200);
        Assert.Equal(0f, cutoff.mat.GetFloat("_Cutoff"));
        Assert.False(cutoff.enabled);
        Assert.Empty(Engine.Errors);
    }
}
