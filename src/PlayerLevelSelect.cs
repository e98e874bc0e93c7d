/*
 * Controls the map avatar as a three-state machine. Update, LateUpdate and FixedUpdate forward to
 * the current state except during a transition, then run ground and trail checks. Idle and running
 * switch on GetInputMagnitude against deadZone, and running moves the Rigidbody each physics step
 * relative to the camera. The static state ignores input and is entered through
 * LevelSelectManager.PrizingPlayer; input magnitude also reads zero outside the manager's play
 * state.
 */
using UnityEngine;

public class PlayerLevelSelect : StateMachine<PlayerLevelSelect>
{
    [Header("Ground Checker")]
    public bool isGrounded;
    public LayerMask groundLayer;

    [Header("FX Particles Configuration")]
    public ParticleSystem fxRunningTrail;
    public ParticleSystem fxWaterTrail;
    public ParticleSystem fxWaterPuddle;
    [HideInInspector] public Animator anim;
    [HideInInspector] public Rigidbody rb;
    /// <summary>
    /// When set, Move returns early, leaving position, rotation and the animator unchanged.
    /// </summary>
    [HideInInspector] public bool isBusy;
    [Header("Player Configuration")]
    public float normalSpeed = 2.7F;
    public float minSqrVelTrail = 1.0F;
    /// <summary>
    /// Compared with squared input magnitude, so 0.02 is about 0.14 of stick travel.
    /// </summary>
    public float deadZone = 0.02F;
    /// <summary>
    /// Both the radius and the length of the ground sphere cast.
    /// </summary>
    public float distToGround = 0.15F;

    private Vector3 moveVector;
    /// <summary>
    /// Next time CheckTrailFX may raycast.
    /// </summary>
    private float lastUpdate;

    /// <summary>
    /// Trail the running state plays on enter and stops on exit; CheckTrailFX swaps it between the
    /// running and water trails.
    /// </summary>
    [HideInInspector] public ParticleSystem currentTrail;
    [HideInInspector] public bool fxWaterTrailIsPlaying;

    /// <summary>
    /// staticState takes no input, so the avatar stays still while the player is being rewarded.
    /// </summary>
    internal PlayerSelectIdleState idleState = new PlayerSelectIdleState();
    internal PlayerSelectRunningState runningState = new PlayerSelectRunningState();
    internal PlayerSelectStaticState staticState = new PlayerSelectStaticState();

    void Start()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();

        // Set before any state is entered, since the running state plays currentTrail.
        currentTrail = fxRunningTrail;

        // Registers the three states with this owner, then starts in idle.
        SetupStates(this, new State<PlayerLevelSelect>[] { idleState, runningState, staticState });
        ChangeState(idleState);
    }

    void Update()
    {
        if (!inTransition)
        {
            currentState.UpdateState();
        }

        // Runs every frame, even during a transition.
        GroundChecker();
    }

    void LateUpdate()
    {
        if (!inTransition)
        {
            currentState.LateUpdateState();
        }

        CheckTrailFX();
    }

    void FixedUpdate()
    {
        if (!inTransition)
        {
            currentState.FixedUpdateState();
        }
    }

    /// <summary>
    /// Called from the running state's FixedUpdateState, where Time.deltaTime returns the fixed
    /// step; e.g. normalSpeed 2.7 at 0.02 s moves 0.054 per step at full input.
    /// </summary>
    public void Move()
    {
        if (isBusy)
        {
            return;
        }

        moveVector = GetMoveVector();

        float inputMag = GetInputMagnitude();

        //Animator
        anim.SetFloat("speed", inputMag);

        //Movement

        rb.MovePosition(transform.position + moveVector * normalSpeed * Time.deltaTime);

        // Rotation changes only with nonzero input, since LookRotation of a zero vector gives no
        // heading.
        if (moveVector.sqrMagnitude > 0.0f)
        {
            rb.MoveRotation(Quaternion.LookRotation(moveVector, Vector3.up));
        }
    }

    /// <summary>
    /// Flattens the camera's forward onto the ground plane and rotates the stick vector by it, so
    /// pushing up runs away from the camera; diagonal input (1,1) is clamped from about 1.41 to
    /// length 1.
    /// </summary>
    public Vector3 GetMoveVector()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        Vector3 camForward = Camera.main.transform.forward;
        camForward.y = 0.0F;
        camForward.Normalize();

        Quaternion camRotation = Quaternion.LookRotation(camForward, Vector3.up);

        Vector3 newVector = camRotation * new Vector3(horizontal, 0, vertical);
        newVector = Vector3.ClampMagnitude(newVector, 1.0F);

        return newVector;
    }

    /// <summary>
    /// Returns squared stick length clamped to 0..1, e.g. (0.6, 0.6) gives 0.72 rather than 0.85.
    /// Outside the manager's play state it returns 0, which drops running back to idle and zeroes
    /// the animator speed.
    /// </summary>
    public float GetInputMagnitude()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        float magnitude = horizontal * horizontal + vertical * vertical;

        magnitude = Mathf.Clamp01(magnitude);

        return LevelSelectManager.main.state == LevelSelectManager._State.play ?
                magnitude : 0.0F;
    }

    /// <summary>
    /// Casts a sphere of radius distToGround down from 0.25 above the pivot over distToGround,
    /// counting only non-trigger hits on groundLayer.
    /// </summary>
    private void GroundChecker()
    {
        RaycastHit hit;
        Vector3 pOrigin = transform.position + Vector3.up * 0.25f;

        isGrounded =
            Physics.SphereCast(pOrigin, distToGround, Vector3.down,
                                out hit, distToGround, groundLayer, QueryTriggerInteraction.Ignore);
    }

    /// <summary>
    /// Swaps effects only when the surface changes between water and other ground; triggers on
    /// groundLayer count here, unlike in GroundChecker, and no hit leaves the effects unchanged.
    /// </summary>
    private void CheckTrailFX()
    {
        if (lastUpdate > Time.time)
        {
            return;
        }

        RaycastHit hit;

        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 1.2F, groundLayer, QueryTriggerInteraction.Collide))
        {
            if (hit.collider.CompareTag("Water"))
            {
                if (!fxWaterTrailIsPlaying)
                {
                    fxWaterTrail.Play();
                    fxWaterPuddle.Play();
                    fxRunningTrail.Stop();

                    // The running state's enter and exit now play and stop the water trail
                    // instead.
                    currentTrail = fxWaterTrail;

                    fxWaterTrailIsPlaying = true;
                }
            }
            else
            {
                if (fxWaterTrailIsPlaying)
                {
                    fxWaterTrail.Stop();
                    fxWaterPuddle.Stop();
                    fxRunningTrail.Play();

                    currentTrail = fxRunningTrail;

                    fxWaterTrailIsPlaying = false;
                }
            }
        }

        // Next check 0.08 s later, so about 12 raycasts a second.
        lastUpdate = Time.time + 0.08F;
    }
}

/// <summary>
/// Leaves for running once input exceeds deadZone.
/// </summary>
public class PlayerSelectIdleState : State<PlayerLevelSelect>
{
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);
    }

    public override void UpdateState()
    {
        if (owner.GetInputMagnitude() > owner.deadZone)
        {
            owner.ChangeState(owner.runningState);
            return;
        }

        if (Input.GetButtonDown("Jump"))
        {
        }

        if (Input.GetButtonDown("Action"))
        {
        }
    }
}

/// <summary>
/// Plays the current trail while running, moves each physics step, and returns to idle below
/// deadZone.
/// </summary>
public class PlayerSelectRunningState : State<PlayerLevelSelect>
{

    public override void EnterState()
    {
        owner.currentTrail.Play();
    }

    public override void ExitState(State<PlayerLevelSelect> nextState)
    {
        owner.currentTrail.Stop();
    }

    public override void UpdateState()
    {
        if (owner.GetInputMagnitude() < owner.deadZone)
        {
            owner.ChangeState(owner.idleState);
            return;
        }

        if (Input.GetButtonDown("Jump"))
        {
        }

        if (Input.GetButtonDown("Action"))
        {
        }
    }

    public override void FixedUpdateState()
    {
        owner.Move();
    }
}

/// <summary>
/// Holds the avatar still with zero animator speed and an empty update, so only an explicit
/// ChangeState leaves it.
/// </summary>
public class PlayerSelectStaticState : State<PlayerLevelSelect>
{
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0.0f);
    }

    public override void UpdateState()
    {
    }

}
