/*
 * One tile of a floor puzzle run by QBertMaster. Stepping on it lowers a pad and either toggles
 * the tile or, for a push button, holds it on while occupied. The tile reports to the master
 * through a running counter in which an off tile counts -1 and an on tile 0. Registration and
 * resets add 0 or -1, and each later change adds +1 or -1 through UpdateState. Once the master
 * finishes the puzzle, the pad still moves and plays sounds, but the state stays fixed until
 * ResetFloor.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class QBertFloor : MonoBehaviour, IQBertFloor, IParentTrigger
{
    [Header("•Behaviour")]
    [SerializeField] private bool startsOn = false;
    [SerializeField] private bool isPushButton = false;

    [Header("•Events")]
    [SerializeField] private UnityEvent onActivateEvent = default;
    [SerializeField] private UnityEvent onDeactivateEvent = default;

    [Header("•Prefab Configs")]
    [SerializeField] private GameObject floorOn = default;
    [SerializeField] private GameObject floorOff = default;

    [Header("•Pad")]
    [SerializeField] private Transform pad = default;
    [SerializeField] private float delay = .2f;
    [SerializeField] private Vector2 padYOffset = new Vector2(.02f, -.04f);
    [SerializeField] private float moveTime = .2f;

    [Header("•Visual Effects")]
    [SerializeField] private ParticleSystem fxActivation = default;

    [Header("•Sound Effects")]
    [EventRef]
    [SerializeField] private string sfx_On = string.Empty;
    [EventRef]
    [SerializeField] private string sfx_Off = string.Empty;
    [EventRef]
    [SerializeField] private string sfx_Activate = string.Empty;

    private bool active;
    /// <summary>
    /// Time before which further state changes are ignored; every accepted change sets it delay
    /// seconds ahead.
    /// </summary>
    private float lastActivation;

    // Internal
    [HideInInspector] public int innerId = -1;

    [HideInInspector] public QBertMaster master;
    [HideInInspector] public bool finished;

    Coroutine co;
    bool playerHover;

    private void Start()
    {
        // States init
        active = startsOn;
    }

    public void UpdateState()
    {
        // State Update
        if (master != null) master.AddActive(active ? 1 : -1);
        floorOn.SetActive(active);
        floorOff.SetActive(!active);

        if (active)
        {
            onActivateEvent.Invoke();
            fxActivation.Play();
            RuntimeManager.PlayOneShot(sfx_Activate, transform.position);
        }
        else
        {
            onDeactivateEvent.Invoke();
        }
    }

    #region Functions by Master
    public void SetMaster(QBertMaster _master)
    {
        master = _master;
        // State Update
        floorOn.SetActive(startsOn);
        floorOff.SetActive(!startsOn);
        // Registration counts an off tile as -1; the master only accumulates this until its own
        // Start has gathered every tile.
        master.AddActive(startsOn ? 0 : -1);
    }
    public void Finish()
    {
        finished = true;
    }
    public void ResetFloor(bool _state)
    {
        // Reset children
        finished = false;
        active = _state;

        floorOn.SetActive(active);
        floorOff.SetActive(!active);

        // Called after the master has zeroed its counter, so this rebuilds the count the same way
        // registration does, without state events.
        master.AddActive(active ? 0 : -1);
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

        // t advances by deltaTime/moveTime, so the move takes about moveTime seconds. It usually
        // overshoots 1, so the final assignment snaps the pad to the exact target.
        while (t < 1.0f)
        {
            pad.localPosition = Vector3.Lerp(oldPos, newPos, Mathf.SmoothStep(0f, 1f, t));
            t += Time.deltaTime / moveTime;
            yield return null;
        }

        pad.localPosition = newPos;
    }

    private void ToggleState()
    {
        // Debounce: with delay 0.2, a toggle at time 10 blocks any other change until 10.2.
        if (lastActivation > Time.time) return;
        lastActivation = Time.time + delay;

        // Change state
        active = !active;
        // State Update
        UpdateState();
    }
    private void SetState(bool state)
    {
        if (lastActivation > Time.time) return;
        // Push buttons ignore requests for the state they already hold, so no count change or
        // event repeats.
        if (active == state) return;
        lastActivation = Time.time + delay;

        // Change state to true
        active = state;
        // State Update
        UpdateState();
    }

    /// <summary>
    /// Changes the state and visuals only; the master's counter is not adjusted.
    /// </summary>
    public void SetFloorActive(bool value)
    {
        active = value;

        floorOn.SetActive(active);
        floorOff.SetActive(!active);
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
        // padYOffset.y is the lowered local height and padYOffset.x the raised one.
        co = StartCoroutine(MovePad(padYOffset.y));
        RuntimeManager.PlayOneShot(sfx_On, transform.position);

        // Check for next state
        if (finished) return;

        if (isPushButton)
            SetState(true);
        else
            ToggleState();
    }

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

        // Check for next state
        if (finished) return;

        // Only push buttons react to leaving; toggle tiles keep their new state.
        if (isPushButton)
            SetState(false);
    }
    #endregion
}
