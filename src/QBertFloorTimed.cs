/*
 * Timed puzzle tile. Stepping on an off tile turns it on and starts a countdown, and when the
 * countdown runs out the tile switches itself off again. Its share of QBertMaster's counter is -1
 * while off and 0 while on, so every timed tile must be lit within overlapping windows for the
 * count to reach 0. The countdown drives the _Factor shader value and, optionally, a shared UI
 * fill. Leaving the tile only raises the pad. A game over quietly returns the tile to off and
 * removes its contribution.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class QBertFloorTimed : MonoBehaviour, IQBertFloor, IParentTrigger
{
    [Header("Prefab Configs")]
    [SerializeField] private GameObject floorOn = default;
    [SerializeField] private GameObject floorOff = default;
    [SerializeField] private Renderer rend = default;

    [Header("Pad")]
    [SerializeField] private Transform pad = default;
    [SerializeField] private float delay = .2f;
    [SerializeField] private Vector2 padYOffset = new Vector2(.02f, -.04f);
    [SerializeField] private float moveTime = .2f;
    [SerializeField] private bool showUiTimer = default;

    [Header("Visual Effects")]
    [SerializeField] private ParticleSystem fxActivation = default;
    [SerializeField] private ParticleSystem fxDeactivation = default;

    [Header("Events")]
    [SerializeField] private UnityEvent onActivateEvent = default;
    [SerializeField] private UnityEvent onDeactivateEvent = default;


    [Header("Timer")]
    [SerializeField] private float timer = 4f;
    [SerializeField] private float initDelay = .7f;

    [Header("Sound Effects")]
    [EventRef]
    [SerializeField] private string sfx_On = string.Empty;
    [EventRef]
    [SerializeField] private string sfx_Off = string.Empty;
    [EventRef]
    [SerializeField] private string sfx_Activate = string.Empty;
    [EventRef]
    [SerializeField] private string sfx_Deactivate = string.Empty;

    private bool active;
    private float lastActivation;

    // Internal
    [HideInInspector] public QBertMaster master;
    [HideInInspector] public bool finished;

    /// <summary>
    /// Remaining countdown as a fraction. It starts above 1 to include initDelay and expires at 0.
    /// </summary>
    float innerTime;

    Coroutine co;
    bool playerHover;

    private void Start()
    {
        active = false;

        GameMaster.GameOverDelegate += GameOverReset;
    }

    private void OnDestroy()
    {
        GameMaster.GameOverDelegate -= GameOverReset;
    }

    private void GameOverReset()
    {
        // Only an active tile has added +1, so only then is it taken back, restoring the -1
        // baseline.
        if (active && master != null) master.AddActive(-1);

        // Back to init configs
        active = false;
        innerTime = 0f;

        floorOn.SetActive(false);
        floorOff.SetActive(true);

        if (showUiTimer) UIButtonTimer.mainFill = 0f;
    }

    void Update()
    {
        if (!active || finished) return;

        // Leave if timer ends
        if (innerTime <= 0f)
        {
            // Expiry goes through ResetFloor, so the off effects, sound, event and -1 count all
            // run once.
            active = false;
            ResetFloor(false);
            return;
        }

        // Else decrease time
        innerTime -= Time.deltaTime / timer;
        rend.material.SetFloat("_Factor", Mathf.Lerp(0.05f, 1f, innerTime));
        if (showUiTimer) UIButtonTimer.mainFill = innerTime;
    }

    public void UpdateState()
    {
        // State Update
        if (active)
        {
            fxActivation.Play();
            RuntimeManager.PlayOneShot(sfx_Activate, transform.position);
            onActivateEvent.Invoke();
        }
        else
        {
            fxDeactivation.Play();
            RuntimeManager.PlayOneShot(sfx_Deactivate, transform.position);
            onDeactivateEvent.Invoke();
        }
        floorOn.SetActive(active);
        floorOff.SetActive(!active);

        if (master != null) master.AddActive(active ? 1 : -1);
    }

    #region Functions by Master
    public void SetMaster(QBertMaster _master)
    {
        master = _master;

        floorOn.SetActive(active);
        floorOff.SetActive(!active);
        // Timed tiles always register as off (-1), with state events suppressed.
        master.AddActive(-1, false);
    }
    /// <summary>
    /// Update stops once finished, so the countdown freezes and the material takes its full, solved
    /// look.
    /// </summary>
    public void Finish()
    {
        finished = true;

        fxActivation.Play();
        rend.material.SetFloat("_Factor", 1f);
        rend.material.SetFloat("_Solved", 1f);
        if (showUiTimer) UIButtonTimer.mainFill = 0f;
    }
    /// <summary>
    /// The requested state is ignored and the tile always returns to off. UpdateState then
    /// subtracts 1, which matches registration after the master has zeroed its counter. Unlike
    /// QBertFloor, this also plays the off effects and raises the deactivation event.
    /// </summary>
    public void ResetFloor(bool _state)
    {
        finished = false;
        active = false;

        UpdateState();
    }
    public bool GetState()
    {
        return active;
    }
    #endregion

    private IEnumerator MovePad(float toPos)
    {
        // Move pad
        var oldPos = pad.localPosition;
        var newPos = oldPos;
        newPos.y = toPos;

        var t = 0.0f;

        while (t < 1.0f)
        {
            pad.localPosition = Vector3.Lerp(oldPos, newPos, Mathf.SmoothStep(0f, 1f, t));
            t += Time.deltaTime / moveTime;
            yield return null;
        }

        pad.localPosition = newPos;
    }

    #region Collider Triggers
    public void OnChildTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player") && !other.CompareTag("PlayerCollider") && !other.CompareTag("SecPlayer") && !other.CompareTag("BlackRaccoo") && !other.CompareTag("WhiteRaccoo"))
            return;

        // Check if hover state exists
        if (playerHover) return;
        playerHover = true;

        // Lower pad
        if (co != null) StopCoroutine(co);
        co = StartCoroutine(MovePad(padYOffset.y));
        RuntimeManager.PlayOneShot(sfx_On, transform.position);

        // Check if already active
        if (active || finished) return;

        // Check if interval time already passed
        if (lastActivation > Time.time) return;
        // A new activation is refused until delay seconds after the last one.
        lastActivation = Time.time + delay;

        // Activate and start timer
        active = true;
        UpdateState();
        // innerTime = 1 + initDelay/timer. For example, timer 4 and initDelay 0.7 give 1.175, a
        // window of 4.7 seconds.
        innerTime = 1f + initDelay / timer;
        rend.material.SetFloat("_Factor", 1f);

        if (showUiTimer) UIButtonTimer.ShowTimer();
    }

    /// <summary>
    /// Leaving does not stop the countdown; it only raises the pad.
    /// </summary>
    public void OnChildTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player") && !other.CompareTag("PlayerCollider") && !other.CompareTag("SecPlayer") && !other.CompareTag("BlackRaccoo") && !other.CompareTag("WhiteRaccoo"))
            return;

        // Check if hover state exists
        if (!playerHover) return;
        playerHover = false;

        // Raise pad
        if (co != null) StopCoroutine(co);
        co = StartCoroutine(MovePad(padYOffset.x));
        RuntimeManager.PlayOneShot(sfx_Off, transform.position);
    }
    #endregion
}
