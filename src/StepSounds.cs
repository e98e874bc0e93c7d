/*
 * Drives a player's footstep audio through one looping FMOD event whose parameters are set from
 * game state. Start creates the instance, attaches it to this object and looks up its parameters.
 * LateUpdate raycasts down at most every 80 ms to classify the surface from the hit collider's
 * tag, and PlayStep turns that stored kind into a numeric groundKind value and raises doStep.
 * Trigger enter and exit toggle the water and bush parameters, PlaySwim fires throttled one-shot
 * swim or dive sounds, and OnDestroy stops and releases the instance.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class StepSounds : MonoBehaviour
{
    [Header("Footsteps Configuration")] [SerializeField]
    private LayerMask groundLayer;

    // create an enum to determine the ground kind
    public enum groundKind
    {
        general,
        grass,
        water,
        wood,
        iron,
        snow,
        rock,
        dirt
    }

    /// <summary>
    /// Written both by LateUpdate's raycast and by SetKind, so whichever runs last decides the
    /// sound PlayStep picks.
    /// </summary>
    private groundKind kind;


    public enum swimKind
    {
        none,
        idle,
        moving,
        diving
    }

    [SerializeField] private swimKind _swimKind = swimKind.none;


    #region FMOD Fields

    [Space(16)] [Header("FMOD Sounds")] [SerializeField] [EventRef]
    private string sfx_playerFootsteps;

    /// <summary>
    /// Created in Start; PlayStep and the trigger callbacks use these handles, so they rely on
    /// Start having run.
    /// </summary>
    private EventInstance e_footsteps;
    private ParameterInstance p_groundkind;
    private ParameterInstance p_water;
    private ParameterInstance p_bush;
    private ParameterInstance p_doStep;

    #endregion

    [Header("Swim and Dive")] [SerializeField] [EventRef]
    private string sfx_playerSwimMove;

    [SerializeField] [EventRef] private string sfx_playerSwimIdle;
    [SerializeField] [EventRef] private string sfx_playerDiveMove;

    private void Start()
    {
        e_footsteps = RuntimeManager.CreateInstance(sfx_playerFootsteps);

        // The strings must match the parameter names in the FMOD event for these lookups to fill
        // the handles.
        e_footsteps.getParameter("doStep", out p_doStep);
        e_footsteps.getParameter("groundKind", out p_groundkind);
        e_footsteps.getParameter("water", out p_water);
        e_footsteps.getParameter("bush", out p_bush);
        var rb = GetComponent<Rigidbody>();
        RuntimeManager.AttachInstanceToGameObject(e_footsteps, transform, rb);
        e_footsteps.start();
    }

    /// <summary>
    /// Both hold future Time.time deadlines: lastStep throttles PlaySwim and lastUpdate throttles
    /// the raycast.
    /// </summary>
    private float lastStep, lastUpdate;


    private void OnDestroy()
    {
        // Stopped before release so the looping event ends at once rather than on its own.
        e_footsteps.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        e_footsteps.release();
    }

    public void PlayStep()
    {
        if (sfx_playerFootsteps == string.Empty)
            return;

        // Kinds without their own case here, such as snow, fall to the default and send 0.
        switch (kind)
        {
            case groundKind.grass:
                p_groundkind.setValue(1); // Grass
                break;
            case groundKind.wood:
                p_groundkind.setValue(2); // Wood
                break;
            case groundKind.dirt:
                p_groundkind.setValue(3); // Dirt
                break;
            case groundKind.iron:
                p_groundkind.setValue(4); // Iron
                break;
            case groundKind.rock:
                p_groundkind.setValue(5); // Rock
                break;
            default:
                p_groundkind.setValue(0); // general
                break;
        }

        p_doStep.setValue(1);
    }

    public void SetKind(groundKind g_kind)
    {
        kind = g_kind;
    }

    public void SetSwimKind(swimKind s_kind)
    {
        _swimKind = s_kind;
    }

    private void LateUpdate()
    {
        if (lastUpdate > Time.time)
            return;

        // The ray starts one unit above the pivot and runs 1.2, so it reaches 0.2 below it and
        // also hits triggers; on a miss the previous kind is kept.
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out var hit, 1.2f, groundLayer,
                QueryTriggerInteraction.Collide))
        {
            if (hit.collider.CompareTag("Grass"))
                kind = groundKind.grass;
            else if (hit.collider.CompareTag("Wood"))
                kind = groundKind.wood;
            else if (hit.collider.CompareTag("Iron"))
                kind = groundKind.iron;
            else if (hit.collider.CompareTag("Snow"))
                kind = groundKind.snow;
            else if (hit.collider.CompareTag("Sand"))
                kind = groundKind.rock;
            else if (hit.collider.CompareTag("Dirt"))
                kind = groundKind.dirt;
            else
                kind = groundKind.general;
        }

        // 80 / 1000f is 0.08 s, so the surface is reclassified at most about 12 times a second.
        lastUpdate = Time.time + 80 / 1000f;
    }

    private void PlaySwim(int value)
    {
        // Example: a call at t = 1.0 sets lastStep to 1.4, so calls up to and including t = 1.4
        // are ignored.
        if (Time.time <= lastStep)
            return;

        switch (_swimKind)
        {
            case swimKind.idle:
                // A value of 0 picks the idle sound and any other value picks the move sound; for
                // none and moving nothing plays, yet lastStep still advances.
                RuntimeManager.PlayOneShot(value == 0 ? sfx_playerSwimIdle : sfx_playerSwimMove);
                break;
            case swimKind.diving:
                RuntimeManager.PlayOneShot(sfx_playerDiveMove);
                break;
        }

        lastStep = Time.time + .4f; // change it to your step interval
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Water"))
        {
            p_water.setValue(1);
        }

        if (other.CompareTag("Bush"))
        {
            p_bush.setValue(1);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Exiting a tagged trigger sets the parameter back to 0, undoing what OnTriggerEnter set.
        if (other.CompareTag("Water"))
        {
            p_water.setValue(0);
        }

        if (other.CompareTag("Bush"))
        {
            p_bush.setValue(0);
        }
    }
}
