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
}
