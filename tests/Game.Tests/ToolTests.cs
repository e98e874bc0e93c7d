/*
 * Tries small tools and decorations one at a time, most of them built into a scene with
 * Engine.Build. It covers the touch joystick and its button, rebinding the action key, and
 * spinning, bobbing, following and drifting objects. It also covers the radar's dots, fog clearing
 * around the player, a body pushed out of a wall, the frame-rate keys with the version label and
 * link button, and a level's analytics events. Each test steps the engine a set number of frames
 * and then reads the state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;
using static Scenes;

public class ToolTests : GameTest
{
    /// <summary>
    /// Every Finger touch has id 3 and height 100, so one finger is followed as only its x changes.
    /// </summary>
    static Touch Finger(float x, TouchPhase phase) { return new Touch { fingerId = 3, position = new Vector2(x, 100f), phase = phase }; }

    [Fact]
    public void J42_TouchStickGivesItsAxisAndButtons()
    {
        Joystick stick = null;
        GameObject buttonA = null;
        Engine.Build(() =>
        {
            Add<EventSystem>(Go("EventSystem", null));
            stick = New<Joystick>("Joystick", null);
            Add<JoystickTest>(stick.gameObject);
            buttonA = Go("A", stick.transform);
            Set(stick, "joystick", Go("Knob", stick.transform), "joystickBase", Add<CanvasGroup>(Go("Base", stick.transform)).gameObject,
                "buttons", new[] { new UIJoystickButton { buttonUI = Add<Button>(buttonA), buttonCode = "A" } });
        });

        // The session's first finger, dragged on the right half, leaves the stick alone.
        Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(1500f, 100f), phase = TouchPhase.Began } };
        Engine.Step();
        Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(1600f, 100f), phase = TouchPhase.Moved } };
        Engine.Step();
        Assert.Equal(0f, Joystick.GetAxis("Horizontal"));

        // A finger landing at x 100 on the left shows the stick's base.
        Input.touches = new[] { Finger(100f, TouchPhase.Began) };
        Engine.Step();
        Assert.True(stick.joystickBase.activeSelf);
        Input.touches = new[] { Finger(400f, TouchPhase.Moved) };
        Engine.Step();
        // 300 pixels right, clamped to the 100-pixel range.
        Assert.Equal(1f, Joystick.GetAxis("Horizontal"), 3);
        Assert.Equal(0f, Joystick.GetAxis("Vertical"), 3);

        ExecuteEvents.Execute(buttonA, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Engine.Step(2);
        // The pointer-down on A is logged exactly once over the two steps.
        Assert.Single(Debug.Lines, "BUTTON A PRESSED");

        Input.touches = new[] { Finger(400f, TouchPhase.Ended) };
        Engine.Step();
        Input.touches = new Touch[0];
        // The 61 steps are just over a second, since the spinner test shows one step is a sixtieth
        // of a second; then the axis is back to zero and the base hidden.
        Engine.Step(61);
        Assert.Equal(0f, Joystick.GetAxis("Horizontal"));
        Assert.False(stick.joystickBase.activeSelf);

        // A touch the system cancels lets go of the stick as an ended one does, and the next
        // touch takes it.
        Input.touches = new[] { Finger(100f, TouchPhase.Began) };
        Engine.Step();
        Input.touches = new[] { Finger(400f, TouchPhase.Moved) };
        Engine.Step();
        Input.touches = new[] { Finger(400f, TouchPhase.Canceled) };
        Engine.Step();
        Input.touches = new Touch[0];
        Engine.Step(61);
        Assert.Equal(0f, Joystick.GetAxis("Horizontal"));
        Input.touches = new[] { Finger(200f, TouchPhase.Began) };
        Engine.Step();
        Input.touches = new[] { Finger(150f, TouchPhase.Moved) };
        Engine.Step();
        // The new touch begins at 200 and moves to 150, which is 50 left over the 100-pixel range
        // and gives -0.5, so the stick centres on each new touch.
        Assert.Equal(-0.5f, Joystick.GetAxis("Horizontal"), 3);
    }

    [Fact]
    public void J42_ReboundActionKeyIsStoredAndUsed()
    {
        ControlInputMenu menu = null;
        Text label = null;
        Engine.Build(() =>
        {
            menu = New<ControlInputMenu>("Controls", null);
            label = New<Text>("Label", menu.transform);
            Set(menu, "menuPanel", Go("Panel", menu.transform), "buttonText", label);
        });
        Engine.Step();

        // A key pressed just before the assignment starts is not taken as its answer.
        Press(KeyCode.G);
        // G is pressed before StartAssignment, so only F, pressed after the assignment's first
        // step, becomes the answer.
        menu.StartAssignment("Action");
        Engine.Step();
        Assert.Equal("waiting key...", label.text);
        Press(KeyCode.F);
        Engine.Step();
        Assert.Equal("F", label.text);

        // A new run reads the stored key and answers to it.
        Engine.Reset();
        // The static key is cleared before the new run, so the F found later can only come from
        // storage.
        ControlInput.action = KeyCode.None;
        Engine.Build(() => New<ControlInputTest>("Test", null));
        Press(KeyCode.F);
        Assert.Equal(KeyCode.F, ControlInput.action);
        Assert.Contains("Action is pressed", Debug.Lines);
    }

    [Fact]
    public void J43_DecorationsMoveByTheirRulesAndTheRadarPlacesItsDots()
    {
        Transform spinner = null, bobber = null, follower = null, cloud = null, dots = null;
        Engine.Build(() =>
        {
            spinner = Add<Rotate>(Go("Spinner", null), "speed", 90f).transform;
            Add<Renderer>(spinner.gameObject);
            bobber = Add<SineMovement>(Go("Bobber", null, 0f, 2f)).transform;
            follower = New<SimpleFollower>("Follower", null, "target", Go("Target", null, 10f).transform).transform;
            cloud = Go("Cloud", null).transform;
            New<CloudsMovement>("Clouds", null, "clouds", new List<Transform> { cloud }, "speedVariance", new Vector2(6f, 6f), "limits", new Vector2(0f, 10f));

            dots = Go("Dots", null).transform;
            New<RadarUI>("Radar", null, "radarBase", dots.gameObject, "trackDotItem", Engine.Prefab("Dot"), "trackDotBase", Engine.Prefab("BaseDot"));
            Add<RadarRegister>(Go("Center", null, 1f, 0f, 1f), "isCenter", true);
            Add<RadarRegister>(Go("Near", null, 3f, 5f, 2f));
            Add<RadarRegister>(Go("Far", null, -20f, 0f, 1f));
        });

        Engine.Step(30);
        // Speed 90 over 30 steps of a sixtieth of a second gives 45 degrees, and the 120 steps in
        // all give 180.
        Assert.Equal(45f, spinner.rotation.eulerAngles.y, 2);
        // Half a second at frequency 1 is the top of the sine.
        Assert.Equal(2.25f, bobber.position.y, 3);
        // The follower eases toward its target at x 10: part way there after half a second, and
        // within a tenth of it after two seconds.
        Assert.InRange(follower.position.x, 5f, 9.9f);
        Engine.Step(90);
        Assert.Equal(180f, spinner.rotation.eulerAngles.y, 2);
        Assert.Equal(10f, follower.position.x, 1);

        // Each frame moves the cloud 6 units a second; past 10 it comes back in at 0.
        bool wrapped = false;
        // 120 steps at 0.1 units each cover 12 units, more than the span from 0 to 10, so at least
        // one wrap must happen.
        for (int i = 0; i < 120; i++)
        {
            float last = cloud.position.x;
            Engine.Step();
            // Only a wrap lowers x, and a wrap puts the cloud exactly at 0.
            if (cloud.position.x < last) { Assert.Equal(0f, cloud.position.x); wrapped = true; }
            else Assert.Equal(last + 0.1f, cloud.position.x, 3);
        }
        Assert.True(wrapped);

        // Ten UI units per world unit on the ground plane, clamped to a radius of 50.
        Assert.Equal(2, dots.childCount);
        // Near lies 2 right and 1 forward of Center, giving (20, 10), and its height of 5 is
        // ignored; Center itself gets no dot.
        Assert.Equal(new Vector3(20f, 10f, 0f), dots.GetChild(0).localPosition);
        // Far lies 21 left of Center, which is 210 UI units, so it is clamped to 50 in the same
        // direction.
        Assert.Equal(new Vector3(-50f, 0f, 0f), dots.GetChild(1).localPosition);
    }

    [Fact]
    public void J43_CurvedSineMovesAlongItsOwnAxisUnderATurnedParent()
    {
        Transform parent = null, bobber = null;
        Engine.Build(() =>
        {
            parent = Go("Turned", null, 0f, 2f, 0f).transform;
            parent.rotation = Quaternion.Euler(0f, 90f, 0f);
            // The direction is the bobber's local forward; after the parent's 90-degree turn, the
            // offset must stay parallel to bobber.forward in world space.
            bobber = Add<SineMoveWithCurve>(Go("Bobber", parent), "direction", Vector3.forward).transform;
        });
        Engine.Step(30);
        Vector3 moved = bobber.position - parent.position;
        Assert.True(moved.magnitude > 0.05f);
        Assert.Equal(0f, Vector3.Cross(moved, bobber.forward).magnitude, 3);
    }

    [Fact]
    public void J43_FogClearsAroundThePlayerOutToItsRadius()
    {
        MeshFilter fog = null;
        Collider player = null;
        Engine.Build(() =>
        {
            fog = New<MeshFilter>("Fog", null);
            fog.mesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(20f, 0f, 0f) } };
            Add<Renderer>(fog.gameObject);
            Add<FogDeformer>(fog.gameObject);
            player = New<CapsuleCollider>("Player", null);
            player.gameObject.tag = "Player";
        });
        Engine.Step();
        // The trigger entry is sent as a message, so FogDeformer receives the Player-tagged
        // collider without any physics step.
        fog.SendMessage("OnTriggerEnter", player);
        Engine.Step();

        // Radius 15: the vertex 10 units away is still in the cleared fog, the one 20 away is not.
        Color[] colors = fog.mesh.colors;
        // The vertex at the player's position gets the lowest red, 0.3; the one at 10 lies
        // between; the one at 20, past the radius, keeps 1.
        Assert.Equal(0.3f, colors[0].r, 3);
        Assert.InRange(colors[1].r, 0.31f, 0.9f);
        Assert.Equal(1f, colors[2].r);
    }

    [Fact]
    public void J43_ColliderReflectStopsAtAWalkableWall()
    {
        Transform body = null;
        Engine.Build(() =>
        {
            // Mask 1 holds layer 0 alone, and the body itself is put on layer 8, outside that
            // mask.
            body = Add<ColliderReflect>(Go("Body", null), "walkable", (LayerMask)1).transform;
            body.gameObject.layer = 8;
            Add<BoxCollider>(Go("Wall", null, 2f), "size", new Vector3(1f, 4f, 4f));
        });
        Engine.Step();

        // Five units a second into the wall at 1.5: the push-out takes back each frame's move.
        HoldStick(1f, 120);
        // Without the push-out, 120 steps at five units a second would carry the body 10 units.
        Assert.InRange(body.position.x, 0.9f, 1.2f);
    }

    [Fact]
    public void J44_FrameRateKeysVersionLabelAndUrlButton()
    {
        Text version = null;
        Button link = null;
        Engine.Build(() =>
        {
            New<FramerateControl>("Tools", null);
            version = New<Text>("Version", null);
            Add<VersionNumber>(version.gameObject);
            link = New<Button>("Link", null);
            UrlButton url = Add<UrlButton>(link.gameObject);
            link.onClick.AddListener(() => url.OpenURL("https://example.org/game"));
        });
        // Alpha4 and Alpha6 select 30 and 90 frames a second; vsync is off, because Unity follows
        // targetFrameRate only then.
        Press(KeyCode.Alpha4);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Press(KeyCode.Alpha6);
        Assert.Equal(90, Application.targetFrameRate);

        Assert.Equal("v" + CurrentBundle.version, version.text);
        link.Click();
        // The button's listener calls OpenURL, which records the address in Application.openedURL.
        Assert.Equal("https://example.org/game", Application.openedURL);
    }

    [Fact]
    public void J44_LevelEventsReachTheAnalytics()
    {
        LoadLevel();
        Engine.Step();
        Transform pause = Ui.Find("PausePanel");
        // Escape opens the pause panel before each of its buttons is clicked, and Restart reloads
        // the level before Quit is tried.
        Press(KeyCode.Escape);
        pause.Find("RestartButton").GetComponent<Button>().Click();
        Engine.Step();
        Press(KeyCode.Escape);
        pause.Find("QuitButton").GetComponent<Button>().Click();
        Ui.Find("ConfirmQuitPanel").Find("YesButton").GetComponent<Button>().Click();
        Engine.Step();
        // The events arrive in this order, and each name carries the level number 1.
        Assert.Equal(new[] { "start_level_1", "restart_level_1", "quit_level_1" }, Analytics.events.ConvertAll(e => e.name));
        Assert.Equal(LevelScene.MainMenu, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }
}
