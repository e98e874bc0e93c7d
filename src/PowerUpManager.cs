/*
 * Applies picked-up power-ups. Double jump sets the player's flag and schedules its removal.
 * Vision runs a chain of coroutines: it widens the shared InvisibleSurfaceControl radius and fades
 * in a lens image, shrinks the radius over the duration, then fades both out and raises
 * OnVisionEnd. OnVisionStart and OnVisionEnd are static, so invisible surfaces subscribe without
 * holding a reference to this component. The looped FMOD instance is created in Start and released
 * in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class PowerUpManager : MonoBehaviour
{
    public bool canDoubleJump => doubleJump;

    [Header("•UI Configuration")]
    [SerializeField] PowerUpContainer powerUpContainer;
    [SerializeField] AudioMixerSnapshot snap_Normal;
    [SerializeField] AudioMixerSnapshot snap_PowerUp_On;

    public Image visionLens;

    [FMODUnity.EventRef]
    [SerializeField] string powerup_InvisibleLoopSfx;


    [Header("•Vision Configuration")]
    public float invisibleSurfaceMaxRadius = 2.2f;
    public float invisibleSurfaceMinRadius = 1.5f;
    public float invisibleFadeTime = 1f;
    public float invisibleDuration = 10f;

    [Header("•DoubleJump Configuration")]
    public float doubleJumpDuration = 10f;

    public bool doubleJump = false;

    /// <summary>
    /// co_fade and co_dim hold the running vision coroutines, so a new start or a cancel can stop
    /// them before anything else drives the radius.
    /// </summary>
    Coroutine co_fade, co_dim, co_sfx;

    public delegate void MyDelegate();
    public static MyDelegate OnVisionStart;
    public static MyDelegate OnVisionEnd;

    FMOD.Studio.EventInstance e_visionLoop;



    private void Start()
    {
        e_visionLoop = FMODUnity.RuntimeManager.CreateInstance(powerup_InvisibleLoopSfx);
    }

    private void OnDestroy()
    {
        e_visionLoop.release();
    }

    public void UsePowerUp(PowerUp _powerUp, GameObject _owner, float value)
    {
        switch (_powerUp.powerUpKind)
        {
            case (PowerUpKind.doubleJump):
                {
                    Debug.Log("PowerUpManager: Double Jump PowerUp");
                    DoubleJumpOn();
                    powerUpContainer.StartPowerUpTimer(_powerUp, doubleJumpDuration);
                    break;
                }

            case (PowerUpKind.iceShoes):
                {
                    Debug.Log("PowerUpManager: Iceshoes PowerUp");
                    break;
                }

            case (PowerUpKind.invincibility):
                {
                    break;
                }

            case (PowerUpKind.vision):
                {
                    // The pickup's value becomes the vision duration, which also sets how long
                    // VisionDim takes to shrink the radius.
                    invisibleDuration = value;
                    VisionStart();
                    powerUpContainer.StartPowerUpTimer(_powerUp, invisibleDuration);
                    break;
                }

            default: break;
        }
    }

    public void VisionStart()
    {
        if (co_dim != null)
            StopCoroutine(co_dim);

        if (co_fade != null)
            StopCoroutine(co_fade);

        // The fade starts from the current radius, so a pickup during an active vision continues
        // from where the surfaces are instead of jumping to zero.
        co_fade = StartCoroutine(VisionFade(1));

        // Adding Vision PowerUp sfx
        GameMaster.main.sfx.PlayPowerUpVision();

        // Adding trigger worm sfx
        e_visionLoop.start();

        #region GameOverListener
        // Removing first keeps at most one CancelVision subscription when vision restarts.
        GameMaster.GameOverDelegate -= CancelVision;
        GameMaster.GameOverDelegate += CancelVision;
        #endregion

        if (OnVisionStart != null)
            OnVisionStart();
    }

    void VisionEnd()
    {
        // Stops only the particle effect and the loop sound; the radius and lens are left to the
        // fade-out or to CancelVision.
        GameMaster.main.player.fxInvisibleFloor.Stop();

        // clamping trigger worm sfx
        e_visionLoop.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        #region GameOverListener
        GameMaster.GameOverDelegate -= CancelVision;
        #endregion
    }

    /// <summary>
    /// Ends vision at once: stops both coroutines, clears the radius and lens alpha, and hides the
    /// timer UI. It also runs on game over through GameOverDelegate.
    /// </summary>
    public void CancelVision()
    {
        if (co_dim != null)
            StopCoroutine(co_dim);

        if (co_fade != null)
            StopCoroutine(co_fade);

        VisionEnd();

        if (OnVisionEnd != null)
            OnVisionEnd();

        InvisibleSurfaceControl.radius = 0;
        Color _c = visionLens.color; _c.a = 0; visionLens.color = _c;

        powerUpContainer.Hide();
    }

    /// <summary>
    /// to is 1 for fade-in and 0 for fade-out. The radius eases from its current value to to times
    /// the max radius, and lens alpha goes linearly from 1 - to to to, both over invisibleFadeTime.
    /// At 60 fps and 1 s, t rises 1/60 per frame, so the fade takes about 60 frames.
    /// </summary>
    IEnumerator VisionFade(float to)
    {
        float t = 0;
        float r = invisibleSurfaceMaxRadius;
        float from = InvisibleSurfaceControl.radius;
        float delay = invisibleFadeTime;
        Color lensColor = visionLens.color;
        float a0 = 1 - to;

        while (t < 1)
        {
            InvisibleSurfaceControl.radius = Mathf.Lerp(from, to * r, Mathf.SmoothStep(0, 1, t));
            lensColor.a = Mathf.Lerp(a0, to, t);
            visionLens.color = lensColor;
            t += Time.deltaTime / delay;
            yield return null;
        }

        // The last loop pass used a t below 1, so the end values are written exactly here.
        InvisibleSurfaceControl.radius = to * r;
        lensColor.a = to;
        visionLens.color = lensColor;

        if (to > 0)
        {
            if (co_dim != null)
                StopCoroutine(co_dim);

            co_dim = StartCoroutine(VisionDim());
        }
        else
        {
            if (OnVisionEnd != null)
                OnVisionEnd();
        }
    }

    /// <summary>
    /// Shrinks the radius linearly from its current value to the min radius over invisibleDuration,
    /// e.g. 2.2 to 1.5 across 10 s, then starts the fade-out.
    /// </summary>
    IEnumerator VisionDim()
    {
        float from = InvisibleSurfaceControl.radius;
        float r = invisibleSurfaceMinRadius;
        float delay = invisibleDuration;
        float t = 0;

        // FX Worm
        GameMaster.main.player.fxInvisibleFloor.Play();

        while (t < 1)
        {
            InvisibleSurfaceControl.radius = Mathf.Lerp(from, r, t);
            t += Time.deltaTime / delay;
            yield return null;
        }

        if (co_fade != null)
            StopCoroutine(co_fade);

        co_fade = StartCoroutine(VisionFade(0));

        VisionEnd();
    }

    IEnumerator RestorePowerUp(IRestorable _owner, float duration)
    {
        yield return new WaitForSeconds(duration);
        _owner.Restore();
    }

    public void DoubleJumpOn()
    {
        GameMaster.main.player.canDoubleJump = true;
        // The timer uses doubleJumpDuration; a second pickup restarts it instead of adding a call.
        CancelInvoke("DoubleJumpOff");
        Invoke("DoubleJumpOff",doubleJumpDuration);
    }

    public void DoubleJumpOff()
    {
        GameMaster.main.player.canDoubleJump = false;
    }
}
