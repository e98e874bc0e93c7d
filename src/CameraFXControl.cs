/*
 * Reacts to colliders tagged "Water". Entering raises an event and plays the particle effect.
 * Exiting raises an event and fades the drops effect's "_Amount" along dropsCurve for about two
 * seconds before disabling it. After a game over the fade is skipped once: the drops are cleared
 * at once and the flag is reset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class CameraFXControl : MonoBehaviour
{
    #region Fields

    [SerializeField] private UnityEvent onUnderwaterEnterEvent;
    [SerializeField] private UnityEvent onUnderwaterExitEvent;
    [SerializeField] private CameraEffectWaterDrops drops;
    [SerializeField] private AnimationCurve dropsCurve = new AnimationCurve(new Keyframe(0f,1f), new Keyframe(1f,0f));

    [SerializeField] private ParticleSystem fx_waterEnter;

    private bool comingFromGameover = false;
    private Coroutine co;
    #endregion

    #region Functions

    private void Start()
    {
        GameMaster.GameOverDelegate += OnGameOver;
    }
    private void OnDestroy()
    {
        GameMaster.GameOverDelegate -= OnGameOver;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Water"))
            return;

        Debug.Log("Camera enters in water");
        onUnderwaterEnterEvent.Invoke();
        fx_waterEnter.Play();
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Water"))
            return;

        Debug.Log("Camera exits water: " + GameMaster.main.state);
        onUnderwaterExitEvent.Invoke();

        // Any fade still running is stopped, so only one coroutine writes "_Amount".
        if (co != null)
            StopCoroutine(co);

        // The flag is set by the game-over delegate and used up by the next exit from the water.
        if (comingFromGameover)
        {
            comingFromGameover = false;
            drops.mat.SetFloat("_Amount", 0f);
            drops.enabled = false;
            return;
        }

        co = StartCoroutine(WaterOnLensFX());
    }

    IEnumerator WaterOnLensFX()
    {
        drops.enabled = true;

        float t = 0f;

        while (t < 1f)
        {
            drops.mat.SetFloat("_Amount", dropsCurve.Evaluate(t));

            // Dividing by 2 makes t reach 1 after about two seconds of frames, so the curve is
            // sampled across 0..1.
            t += Time.deltaTime / 2f;
            yield return null;
        }

        drops.enabled = false;
    }

    private void OnGameOver()
    {
        comingFromGameover = true;
    }
    #endregion
}
