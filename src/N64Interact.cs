/*
 * A console-and-TV prop where the Jump button, read in InputManager, toggles between playing and
 * leaving, each direction running a timed sequence. Starting snaps the player to
 * playerActionPosition with root motion and the intro camera; TimedActions then links the gamepad
 * to the hand and, 1.5 seconds later, offers the end prompt and turns the TV on. Ending turns the
 * TV off, plays the outro camera, unlinks the gamepad to its stored pose and, 0.5 seconds later,
 * EndAnimation frees the player. One random index picked at Start chooses both the video clip and
 * the background sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using FMODUnity;
using FMOD.Studio;

public class N64Interact : ButtonInteractable {
    [Header ("•General Settings")]
    [SerializeField]
    private Transform playerActionPosition;
    [SerializeField]
    GameObject gamepad;
    [SerializeField]
    float linkGamepadDelay;
    [SerializeField]
    float unlinkGamepadDelay;

    [Header ("•TV Settings")]
    [SerializeField]
    VideoPlayer videoPlayer;
    [SerializeField]
    Material tvScreenMaterial;
    [SerializeField]
    System.Collections.Generic.List<VideoClip> videos;

    [SerializeField, EventRef]
    string tvGameBG;

    [SerializeField, EventRef]
    string tvTurnOn, tvTurnOff;

    [Header("•Cameras")]
    [SerializeField]
    CameraPoint introCameraPoint;
    [SerializeField]
    CameraPoint outroCameraPoint;

    /// <summary>
    /// playingAnimation is set by StartAnimation and cleared only by EndAnimation, so trigger
    /// events are ignored from sitting down until the outro finishes.
    /// </summary>
    bool isActive = false, playingAnimation = false;
    /// <summary>
    /// Handle to the running TimedActions coroutine, stopped before a new one starts so intro and
    /// outro never run together.
    /// </summary>
    Coroutine _co;

    Vector3 gamepadOriginPos;
    Quaternion gamepadOriginRot;

    EventInstance e_tvBackground;
    /// <summary>
    /// One background sound instance is made per TV and stopped and released on destroy; started and stopped as
    /// the TV toggles.
    /// </summary>
    ParameterInstance p_tvGame;

    // Start is called before the first frame update
    void Start () {
        // Stores the gamepad's resting local pose so LinkGamepad(false) can put it back.
        gamepadOriginPos = gamepad.transform.localPosition;
        gamepadOriginRot = gamepad.transform.localRotation;
        tvScreenMaterial.SetColor ("_EmissionColor", Color.black);

        e_tvBackground = RuntimeManager.CreateInstance(tvGameBG);
        e_tvBackground.getParameter("tvGame", out p_tvGame);

        // Random.Range with ints excludes the upper bound, so with 3 clips r is 0, 1 or 2, and the
        // same value goes to the tvGame parameter; videos must hold at least one clip.
        int r = Random.Range(0, videos.Count);
        videoPlayer.clip = videos[r];

        p_tvGame.setValue((float)r);
    }

    private void OnDestroy() {
        e_tvBackground.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        e_tvBackground.release();
    }

    protected override void OnTriggerEnter (Collider other) {
        if (playingAnimation)
            return;

        if (Singleton<GameMaster>.main.player.isGrabbing) {
            return;
        }

        base.OnTriggerEnter (other);
    }

    protected override void OnTriggerExit (Collider other) {
        if (playingAnimation)
            return;

        // Overrides without calling the base: only a player leaving an active prompt is handled,
        // which stops the pending co coroutine, releases any locked action button and removes the
        // start prompt.
        if (!other.CompareTag ("Player") | !active) {
            return;
        }
        active = false;

        if (co != null)
            StopCoroutine (co);

        if (lockActionButton) {
            Singleton<ContextControl>.main.UnhideActionButton ();
            Singleton<GameMaster>.main.LockActionButton = false;
        }

        Singleton<ContextControl>.main.Remove (actionStart, button);

    }

    protected override void InputManager () {
        if (Input.GetButtonDown ("Jump")) {
            if (!isActive) {
                ButtonStartInteraction ();
            } else {
                ButtonEndInteraction ();
            }
        }
    }

    public override void ButtonStartInteraction () {
        // Pushes lastAction 2 seconds ahead; ending pushes it 1 second.
        lastAction = Time.time + 2;
        isActive = true;

        StartAnimation ();

        Singleton<ContextControl>.main.Remove (actionStart, button);
        onStartInteractionEvent.Invoke ();

    }
    public override void ButtonEndInteraction () {
        lastAction = Time.time + 1;
        isActive = false;
        Singleton<ContextControl>.main.Remove (actionEnd, button);
        onEndInteractionEvent.Invoke ();
        Singleton<GameMaster>.main.player.anim.SetTrigger ("stop_play_n64");
        // Ends whichever camera shot is active before the outro shot starts.
        CameraSystemManager.main.GetActiveCamera ().EndShot (true);
        outroCameraPoint.StartShot ();
        if (co != null)
            StopCoroutine (co);
        if (_co != null)
            StopCoroutine (_co);
        _co = StartCoroutine (TimedActions (false));

    }
    public void StartAnimation () {

        Singleton<GameMaster>.main.StaticPlayer = true;
        introCameraPoint.StartShot ();
        Singleton<GameMaster>.main.player.anim.applyRootMotion = true;
        Singleton<GameMaster>.main.player.transform.position = playerActionPosition.position;
        Singleton<GameMaster>.main.player.transform.rotation = playerActionPosition.rotation;
        Singleton<GameMaster>.main.player.anim.SetTrigger ("start_play_n64");

        playingAnimation = true;
        if (_co != null)
            StopCoroutine (_co);
        _co = StartCoroutine (TimedActions (true));

        Utils.ReportCustomEvent("start_play_n64");
    }

    public void EndAnimation () {
        Singleton<GameMaster>.main.player.anim.applyRootMotion = false;
        Singleton<GameMaster>.main.StaticPlayer = false;
        outroCameraPoint.EndShot (false);
        playingAnimation = false;
    }

    public void LinkGamepad (bool value) {
        if (value)
            Singleton<GameMaster>.main.player.LinkObjectToHand (gamepad.transform, Vector3.zero, Quaternion.Euler (Vector3.right * -90));
        else
            Singleton<GameMaster>.main.player.UnlinkObjectToHand (gamepad.transform, transform, gamepadOriginPos, gamepadOriginRot);

    }

    System.Collections.IEnumerator TimedActions (bool isIntro) {

        if (isIntro) {
            yield return new WaitForSeconds (linkGamepadDelay);
            LinkGamepad (true);
            yield return new WaitForSeconds (1.5f);

            // The end prompt appears only once the gamepad is in hand, linkGamepadDelay + 1.5
            // seconds after the start.
            Singleton<ContextControl>.main.Add (actionEnd, 3, button);
            SetTV (true);
        } else {
            SetTV (false);
            yield return new WaitForSeconds (unlinkGamepadDelay);
            LinkGamepad (false);
            yield return new WaitForSeconds (.5f);
            EndAnimation ();
        }
    }

    public void SetTV (bool value) {
        if (value) {
            // Emission above 1 (white times 1.5) makes the screen glow; black turns it dark.
            tvScreenMaterial.SetColor ("_EmissionColor", Color.white * 1.5f);
            videoPlayer.Play ();

            e_tvBackground.start();

            RuntimeManager.PlayOneShot(tvTurnOn);
        } else {
            tvScreenMaterial.SetColor ("_EmissionColor", Color.black);
            videoPlayer.Stop ();

            // ALLOWFADEOUT lets the background sound fade out, unlike the immediate stop in
            // OnDestroy; the instance is kept for the next start.
            e_tvBackground.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            RuntimeManager.PlayOneShot(tvTurnOff);

        }
    }
}
