/*
 * Runs a clone character through a state machine: it waits inactive until a static spawn delegate
 * fires, then jumps to the given spot, resets its physics and animation, and counts down a
 * lifetime shown on a screen-space UI element until it dies. Start picks the black or white
 * delegate and UI object from isMirrored, and OnDestroy unhooks every event Start hooked. Each
 * frame the current state is updated only while not paused, in play and not mid-transition, and
 * then ground, water and lifetime checks run. Game-wide events (freeze, game over, vanish,
 * checkpoint save and reload) switch states or restore saved data. States call back into the
 * public helpers for moving, swimming, diving, grabbing, throwing, pressing and interacting.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

public class RaccooCloneMaster : StateMachine<RaccooCloneMaster>, IKillable
{
    /// <summary>
    /// Same signature as SpawnClone, so the static delegates below can invoke it directly; lifeTime
    /// is in seconds.
    /// </summary>
    public delegate void MyDelegate(Vector3 position, float lifeTime);
    /// <summary>
    /// Static, so any script can spawn a clone by invoking it; Start adds SpawnClone to only one of
    /// the two, chosen by isMirrored.
    /// </summary>
    public static MyDelegate OnActivateBlackClone;
    public static MyDelegate OnActivateWhiteClone;

    /// <summary>
    /// Flags mask: ApplyDamage ignores any damage whose kind shares no bit with it.
    /// </summary>
    [EnumFlag("•Receive Damage From")] public ObjectKind receiveDamageFrom;

    [Header("•GameObject Configuration")]
    [SerializeField] internal GameObject playerObject;
    [SerializeField] internal GameObject baseMesh;

    [Header("•Colliders")]
    [SerializeField] internal GameObject standingColliderObj;
    [SerializeField] internal GameObject grabbingColliderObj;
    [SerializeField] internal GameObject divingColliderObj;

    [Header("•Player Configuration")]
    [SerializeField] internal bool isMirrored;
    [SerializeField] internal bool isGrabbing;
    [SerializeField] internal LayerMask enemyLayer;
    [SerializeField] internal GameObject playerShadow;

    [Header("•Ground Checker")]
    [SerializeField] internal bool isGrounded;
    [SerializeField] internal LayerMask groundLayer;
    /// <summary>
    /// A non-trigger collider on one of these layers makes a landing bounce, except during ground
    /// pound (see OnLandCallback).
    /// </summary>
    [SerializeField] internal LayerMask bouncingLandLayer;
    [SerializeField] internal LayerMask waterLayer;
    [SerializeField] internal Vector3 surfaceNormal;
    [SerializeField] internal LayerMask groundPoundLayer;

    [Header("•FX Particles Configuration")]
    [SerializeField] internal ParticleSystem fxRunningTrail;
    [SerializeField] internal ParticleSystem fxGroundPound;
    [SerializeField] internal ParticleSystem fxUnderwaterBubbles;
    [SerializeField] internal ParticleSystem fxWaterPuddle;
    [SerializeField] internal ParticleSystem fxJump;
    [SerializeField] internal ParticleSystem fxLand;
    [SerializeField] internal ParticleSystem fxInvisibleFloor;
    [SerializeField] internal ParticleSystem fxPoundTrail;
    [SerializeField] internal ParticleSystem fxDissolve;
    [SerializeField] internal ParticleSystem fxAwake;

    [Header("•UI Configuration")]
    [SerializeField] internal Transform ui_LifeTransform;
    [SerializeField] internal UICloneLifeTime ui_LifeTime;

    /// <summary>
    /// Fetched in Start from the same GameObject; calls that arrive before Start find these null.
    /// </summary>
    internal SeventhController sc;
    internal CharacterController cc;
    internal Animator anim;

    internal bool isJumping;
    /// <summary>
    /// While true, Move, Swim and Dive do nothing and GroundChecker won't move idle or running into
    /// falling.
    /// </summary>
    internal bool isBusy;
    internal Vector3 receivePrizePosition;
    internal float animSpeed;
    /// <summary>
    /// ApplyDamage ignores every call while Time.time is below this value.
    /// </summary>
    internal float nextDamage;

    internal StepSounds stepSounds;

    Vector3 moveVector;
    Coroutine co;
    Camera mainCamera;

    [SerializeField] internal float normalSpeed = 4.25f;
    [SerializeField] internal float grabbingSpeed = 2.5f;
    [SerializeField] internal float actionInterval = 0.4f;
    [SerializeField] internal float jumpPower = 7.8f;
    [SerializeField] internal float jumpCounterForce = 30;
    [SerializeField] internal float jumpingMultiplier = 2.5f;
    [SerializeField] internal float fallingMultiplier = 2.2f;
    [SerializeField] internal float damageInvicibleTime = 1.4f;
    [SerializeField] internal float deadZone = 0.02f;
    [SerializeField] internal float groundCastOrigin = 0.3f;
    [SerializeField] internal float groundCastRadiusIn = 0.08f;
    [SerializeField] internal float groundCastMaxDistanceIn = 0.25f;
    [SerializeField] internal float groundCastRadiusOut = 0.18f;
    [SerializeField] internal float groundCastMaxDistanceOut = 0.22f;
    /// <summary>
    /// Only the y component is read, as the bounce value for the controller's vertical gravity
    /// acceleration.
    /// </summary>
    [SerializeField] internal Vector3 rebootForce = new Vector3(0, 7, 0);

    [Header("•Grab Configuration")]
    [SerializeField] internal float grabRadius = 0.75f;
    /// <summary>
    /// Minimum dot product between forward and the direction to a grabbable; 0.1 allows objects up
    /// to about 84 degrees off forward.
    /// </summary>
    [SerializeField] internal float grabMinSight = 0.1f;
    [SerializeField] float throwPower = 12f;
    /// <summary>
    /// Both the length of the wall ray in GetDropDistance and the distance the clone is pushed back
    /// to from the hit point.
    /// </summary>
    [SerializeField] float dropDistance = 0.64f;
    [SerializeField] Transform grabAnchor;
    [HideInInspector] public IGrabbable grabbedObj;

    [Header("•Ground Pound Configuration")]
    [SerializeField] internal float groundPoundSpeed = 37f;
    [SerializeField] internal float groundPoundRadius = 0.25f;
    [SerializeField] internal float castRadius = 0.4f;

    [Header("•Underwater Configuration")]
    [SerializeField] internal float waterDamp = 15f;
    [SerializeField] internal float waterPushBack = 80f;
    [SerializeField] internal float floatOffset = 0.25f;
    [SerializeField] internal float floatMaxHeight = 0.75f;
    /// <summary>
    /// How far the clone's origin may sink below waterLevel before WaterLevelChecker kills it.
    /// </summary>
    [SerializeField] float minWaterLevel = 0.65f;
    [SerializeField] float swinSpeed = 1.4f;
    [SerializeField] float diveSpeed = 1.6f;
    /// <summary>
    /// Taken from the y position of the water trigger's transform on enter.
    /// </summary>
    [HideInInspector] public float waterLevel;
    [HideInInspector] public bool inWater;

    [Space(16)]
    [Header("FMOD Sounds")]
    [EventRef, SerializeField] string sfx_playerJump = string.Empty;
    [EventRef, SerializeField] string sfx_playerThrow = string.Empty;
    [EventRef, SerializeField] string sfx_playerGroundPound = string.Empty;
    [EventRef, SerializeField] string sfx_cloneBreak = string.Empty;

    [SerializeField] internal bool isActive = true;

    /// <summary>
    /// Lifetime length in seconds; myLifeTime is the fraction left (1 down to 0), and spawnTime is
    /// when draining may begin.
    /// </summary>
    float myLifeTimeDuration;
    float myLifeTime;
    float spawnTime;

    // Estados
    internal SavedState savedData = new SavedState();
    internal RaccooCloneInactiveState inactiveState = new RaccooCloneInactiveState();
    internal RaccooCloneIdleState idleState = new RaccooCloneIdleState();
    internal RaccooCloneRunningState runningState = new RaccooCloneRunningState();
    internal RaccooCloneJumpingState jumpingState = new RaccooCloneJumpingState();
    internal RaccooCloneGrabIdleState grabIdleState = new RaccooCloneGrabIdleState();
    internal RaccooCloneGrabRunningState grabRunningState = new RaccooCloneGrabRunningState();
    internal RaccooCloneGrabFallingState grabFallingState = new RaccooCloneGrabFallingState();
    internal RaccooCloneFallingState fallingState = new RaccooCloneFallingState();
    internal RaccooCloneThrowingState throwingState = new RaccooCloneThrowingState();
    internal RaccooCloneDroppingState droppingState = new RaccooCloneDroppingState();
    internal RaccooCloneGroundSlamState grounPoundState = new RaccooCloneGroundSlamState();
    internal RaccooCloneDeadState deadState = new RaccooCloneDeadState();
    internal RaccooCloneStaticState staticState = new RaccooCloneStaticState();


    public void SpawnClone(Vector3 spawnPosition, float _lifeTime)
    {
        // No spawn once the game is over or finished.
        if (Singleton<GameMaster>.main.state == _GameState.gameover || Singleton<GameMaster>.main.state == _GameState.finished) return;

        // Stops an earlier spawn still in progress so two coroutines don't both move the clone.
        if (co != null) StopCoroutine(co);

        // Reset this clone if was spawned another one while active
        if (grabbedObj != null)
        {
            // A held object is thrown upward with power 5 and marked available again so it can be
            // grabbed anew.
            grabbedObj.Drop(Vector3.up, 5);
            grabbedObj.SetAvailable(true);
            grabbedObj = null;
        }
        co = StartCoroutine(IESpawnClone(spawnPosition));
        // Lifetime restarts full; with a lifetime of 10, draining starts after the 1.2 s grace
        // below and reaches zero about 11.2 s after spawning, if the clone is never static.
        myLifeTimeDuration = _lifeTime;
        myLifeTime = 1;
        ui_LifeTime.mainFill = 1;
        ui_LifeTime.SetFlick(false);
        ui_LifeTime.UpdateValue();

        // A small time isn't ignorable when respawning the clone (to not respawn already dyied)
        spawnTime = Time.time + 1.2f;
    }

    IEnumerator IESpawnClone(Vector3 spawnPosition)
    {
        // Started by name, so it runs the same BusyInterval coroutine and blocks movement for one
        // second.
        StartCoroutine("BusyInterval", 1f);
        // Kinematic while the transform is set directly over the next two frames.
        sc.isKinematic = true;
        // The dissolve plays at the old spot only when the clone was alive there.
        if (currentState != deadState && currentState != inactiveState) fxDissolve.Play();

        // One frame before the move and one after it, before the awake effect plays and physics
        // returns.
        yield return null;
        transform.position = spawnPosition;
        yield return null;
        fxAwake.Play();
        sc.isKinematic = false;

        // Clears leftover motion and animation so the clone starts still in its default pose.
        ResetControllerVelocities();
        sc.DampInertia(0f);
        anim.SetFloat("speed", 0);
        anim.Rebind();

        if (debug) Debug.Log("TODO: clone entry animation");

        // Return Colliders
        SetDefaultColliders();
        // Collision detection is turned back on here along with the standing collider.
        cc.detectCollisions = true;

        // Turn everything back on
        baseMesh.SetActive(true);

        // Idle is entered before the clone becomes a camera target.
        ChangeState(idleState);
        if (Singleton<CameraView>.main != null) Singleton<CameraView>.main.AddCameraTarget(transform);

        // Added once, so the dead state's single removal takes the clone off the list.
        if (!SharedManager.players.Contains(transform)) SharedManager.players.Add(transform);

        yield break;
    }

    /// <summary>
    /// Registration order matters for OnDestroy, which removes the same handlers; a scene without
    /// the tagged UI object throws here, because FindGameObjectWithTag returns null.
    /// </summary>
    private void Start()
    {
        sc = GetComponent<SeventhController>();
        cc = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        stepSounds = GetComponent<StepSounds>();
        mainCamera = Camera.main;

        // UI
        ui_LifeTransform = isMirrored ? GameObject.FindGameObjectWithTag("BlackRaccooUILifeTime").transform : GameObject.FindGameObjectWithTag("WhiteRaccooUILifeTime").transform;
        ui_LifeTime = ui_LifeTransform.GetComponent<UICloneLifeTime>();

        // Setup estados da maquina
        SetupStates(this, new State<RaccooCloneMaster>[] {
            inactiveState, idleState, runningState,
            jumpingState, grabIdleState, grabRunningState,
            grabFallingState, fallingState, throwingState,
            droppingState, grounPoundState, deadState, staticState});

        // Starts inactive; only a spawn delegate brings it into play.
        ChangeState(inactiveState);

        // CheckForActives snapshots the clone; OnReload_Durable restores that snapshot.
        CheckpointManager.main.CheckForActives += SaveCheckpointData;
        CheckpointManager.main.OnReload_Durable += LoadCheckpointData;

        sc.OnLandCallback += OnLandCallback;

        // Game over and vanish-all use the same handler, which kills the clone unless it is
        // inactive.
        GameMaster.GameOverDelegate += OnMainPlayerDie;
        GameMaster.OnFreezePlayer += OnFreezePlayer;
        GameMaster.OnUnfreezePlayer += OnUnfreezePlayer;

        GameMaster.VanishAllEnemies += OnMainPlayerDie;

        // Guardar delegates
        if (isMirrored) OnActivateBlackClone += SpawnClone;
        else OnActivateWhiteClone += SpawnClone;
    }

    /// <summary>
    /// Removes the handler from both spawn delegates; removing one that was never added is a no-op
    /// in C#.
    /// </summary>
    private void OnDestroy()
    {
        // Retirar delegates
        CheckpointManager.main.CheckForActives -= SaveCheckpointData;
        CheckpointManager.main.OnReload_Durable -= LoadCheckpointData;

        sc.OnLandCallback -= OnLandCallback;

        GameMaster.GameOverDelegate -= OnMainPlayerDie;
        GameMaster.OnFreezePlayer -= OnFreezePlayer;
        GameMaster.OnUnfreezePlayer -= OnUnfreezePlayer;

        GameMaster.VanishAllEnemies -= OnMainPlayerDie;

        OnActivateBlackClone -= SpawnClone;
        OnActivateWhiteClone -= SpawnClone;
    }

    /// <summary>
    /// State logic runs only in play, but ground, water and lifetime checks run in any unpaused
    /// game state.
    /// </summary>
    private void Update()
    {
        if (Singleton<GameMaster>.main.isPaused) return;

        if (!inTransition && Singleton<GameMaster>.main.state == _GameState.play) currentState.UpdateState();

        // Outras verificações:
        GroundChecker();
        WaterLevelChecker();

        // Lifetime drains and is drawn only while the clone is alive.
        if (currentState != deadState && currentState != inactiveState) SetUiLifeTime();
    }

    private void LateUpdate()
    {
        // Unlike Update, nothing runs here outside the play state.
        if (Singleton<GameMaster>.main.isPaused || Singleton<GameMaster>.main.state != _GameState.play) return;

        if (!inTransition) currentState.LateUpdateState();

    }

    private void FixedUpdate()
    {
        // The controller's own updates run on every unpaused fixed step, after the state's
        // FixedUpdateState, even outside play.
        if (Singleton<GameMaster>.main.isPaused) return;

        if (!inTransition && Singleton<GameMaster>.main.state == _GameState.play) currentState.FixedUpdateState();

        sc.SC_Update();
        sc.SC_FixedUpdate();
    }

    private void OnTriggerEnter(Collider other)
    {
        // The current state sees the trigger before the water and dead-zone handling below.
        currentState.OnTriggerEnter(other);

        if (other.CompareTag("Water"))
        {
            // The water trigger's transform height is taken as the surface level.
            waterLevel = other.transform.position.y;
            inWater = true;

            fxWaterPuddle.Play();
            fxRunningTrail.Stop();

        }
        else if (other.CompareTag("DeadZone"))
        {
            // Already dead, so deadState isn't entered again.
            if (currentState == deadState) return;

            DeadFall();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        currentState.OnTriggerExit(other);

        if (other.CompareTag("Water"))
        {
            inWater = false;

            fxWaterPuddle.Stop();
            // The trail comes back only if the clone is still running when it leaves the water.
            if (currentState == runningState) fxRunningTrail.Play();
        }
    }

    private void GroundChecker()
    {
        // Losing ground moves idle or running to falling, but not while busy; grab idle or grab
        // running moves to grab falling even while busy.
        bool tempIsGrounded = sc.isGrounded;
        surfaceNormal = sc.surfaceNormal;

        // Caindo
        if (!tempIsGrounded && (currentState == idleState || currentState == runningState) && !isBusy) ChangeState(fallingState);

        // Caindo (grab)
        else if (!tempIsGrounded && (currentState == grabIdleState || currentState == grabRunningState))
            ChangeState(grabFallingState);

        isGrounded = tempIsGrounded;
    }

    private void OnLandCallback(RaycastHit _hit)
    {

        // A dead clone neither bounces nor notifies receivers.
        if (currentState == deadState) return;

        // Layer mask test: for layer 8, 1 << 8 is 256, and a nonzero AND with the mask means that
        // layer is in it.
        if (currentState != grounPoundState && !_hit.collider.isTrigger && ((1 << _hit.collider.gameObject.layer) & bouncingLandLayer) != 0)
        {
            sc.accel_gravity.y = rebootForce.y;
            anim.SetTrigger("jump");
        }

        // The receiver is told about the landing even when the same landing also bounced.
        IReceiveJumpCallback receiver = _hit.transform.GetComponent<IReceiveJumpCallback>();
        if (receiver != null)
        {
            receiver.OnReceiveJump(transform, this);
        }
    }

    private void WaterLevelChecker()
    {

        // Frozen or dead clones skip the water checks.
        if (!inWater || currentState == staticState || currentState == deadState) return;

        // Positive when the origin is below the surface: surface at y 2 and clone at y 1.3 gives
        // 0.7.
        float waterDistance = waterLevel - transform.position.y;

        // The puddle effect follows the surface, 0.02 above it, while the clone is less than 5
        // units below it, including above the surface.
        if (waterDistance < 5)
        {
            Vector3 auxWaterPos = fxWaterPuddle.transform.position;
            auxWaterPos.y = waterLevel + 0.02f;
            fxWaterPuddle.transform.position = auxWaterPos;
        }

        // With the default 0.65, the 0.7 above is deep enough to kill.
        if (waterDistance > minWaterLevel)
        {
            ChangeState(deadState);
        }

    }

    private void SetUiLifeTime()
    {

        // Checked before the update below, so death comes on the frame after the value reaches
        // zero or less.
        if (myLifeTime <= 0)
        {
            ChangeState(deadState);
            return;
        }

        ui_LifeTime.mainFill = myLifeTime;

        // Flicker is only switched on here; SpawnClone is what turns it off.
        if (ui_LifeTime.mainFill < 0.3f) ui_LifeTime.SetFlick(true);

        // Places the UI at the screen position one unit above the clone.
        Vector2 screenPos = mainCamera.WorldToScreenPoint(transform.position + Vector3.up);
        ui_LifeTransform.position = screenPos;

        // No drain during the spawn grace period or while frozen.
        if (spawnTime > Time.time || currentState == staticState) return;

        // Drains a fraction per frame: a duration of 10 and a frame of 0.02 s takes 0.002 off.
        myLifeTime -= Time.deltaTime / myLifeTimeDuration;
    }

    /// <summary>
    /// Frozen clones wait in the static state unless they are inactive or dead.
    /// </summary>
    private void OnFreezePlayer()
    {
        if (currentState != inactiveState && currentState != deadState)
            ChangeState(staticState);
    }

    private void OnUnfreezePlayer()
    {
        // A dead or inactive clone stays so. These three states are only valid in the middle of an
        // action, so unfreezing returns to idle instead of resuming them.
        if (currentState == inactiveState || currentState == deadState)
            return;
        if (lastState == jumpingState || lastState == droppingState || lastState == throwingState)
            ChangeState(idleState);
        else
            ChangeState(lastState);
    }

    /// <summary>
    /// Entered from dead-zone triggers.
    /// </summary>
    private void DeadFall()
    {
        if (debug) Debug.Log("[RaccooCloneMaster] Clone has died");

        ChangeState(deadState);
    }

    /// <summary>
    /// Clears the three velocity sources the controller keeps.
    /// </summary>
    public void ResetControllerVelocities()
    {
        sc.accel_gravity = Vector3.zero;
        sc.externalForces = Vector3.zero;
        sc.inertia = Vector3.zero;
    }

    /// <summary>
    /// Uses the controller's jumpPower, not this class's: a value of 10 gives an external force of
    /// -2 on y.
    /// </summary>
    public void ForceWaterSurfaceDown()
    {
        // Empurra o prota para baixo fora da agua
        sc.externalForces.y = -sc.jumpPower * 0.2f;
    }

    public Vector3 GetMoveVector()
    {
        // Mirroring flips both axes, so the clone moves opposite to the input.
        float x = Input.GetAxis("Horizontal") * (isMirrored ? -1 : 1);
        float z = Input.GetAxis("Vertical") * (isMirrored ? -1 : 1);

        // Camera forward flattened to the ground plane, so stick up moves away from the camera
        // whatever its pitch.
        Vector3 camF = mainCamera.transform.forward;

        camF.y = 0;
        camF.Normalize();

        Quaternion targetRotation = Quaternion.LookRotation(camF, Vector3.up);

        Vector3 dir = (targetRotation * new Vector3(x, 0, z));
        // Keeps diagonals from being faster: input (1,1) has length 1.41 and is cut to 1.
        dir = Vector3.ClampMagnitude(dir, 1);

        return dir;
    }

    public float GetInputMagnitude()
    {
        float x = Input.GetAxis("Horizontal") * (isMirrored ? -1 : 1);
        float z = Input.GetAxis("Vertical") * (isMirrored ? -1 : 1);

        // Squared length, not length: half-tilt input of 0.5 gives 0.25; mirroring doesn't change
        // it.
        float squareInput = (x * x + z * z);
        squareInput = Mathf.Clamp01(squareInput);

        return squareInput;
    }

    /// <summary>
    /// Only the standing collider stays on; the grabbing and diving colliders go off.
    /// </summary>
    internal void SetDefaultColliders()
    {
        cc.enabled = true;
        standingColliderObj.SetActive(true);
        grabbingColliderObj.SetActive(false);
        divingColliderObj.SetActive(false);
    }

    void SaveCheckpointData()
    {
        if (debug) Debug.Log("[RaccooCloneMaster] Save Checkpoint.");

        // Records the grabbed object too, so a reload can put it back in the clone's hands.
        savedData.SetState(currentState, lastState, transform.position, transform.rotation, grabbedObj);
    }

    void LoadCheckpointData()
    {
        if (debug) Debug.Log("[RaccooCloneMaster] Loading Checkpoint.");

        // Kinematic while the transform is set directly, then back to dynamic with inertia
        // cleared.
        sc.isKinematic = true;

        transform.position = savedData.position;
        transform.rotation = savedData.rotation;

        // Holding something overrides the saved state: the object is marked taken again and the
        // clone goes to grab idle.
        if (savedData.grabbedObj != null)
        {
            grabbedObj = savedData.grabbedObj;
            grabbedObj.SetAvailable(false);
            ChangeState(grabIdleState);
        }
        else ChangeState(savedData.currentState);

        // Set after ChangeState so the saved value is the one that remains.
        lastState = savedData.lastState;

        sc.isKinematic = false;
        sc.DampInertia(0f);
    }

    /// <summary>
    /// Plain snapshot used by SaveCheckpointData and LoadCheckpointData.
    /// </summary>
    internal struct SavedState
    {
        internal State<RaccooCloneMaster> currentState;
        internal State<RaccooCloneMaster> lastState;
        internal Vector3 position;
        internal Quaternion rotation;
        internal IGrabbable grabbedObj;

        public void SetState(State<RaccooCloneMaster> _curState, State<RaccooCloneMaster> _lastState, Vector3 _position, Quaternion _rotation, IGrabbable _grabbedObj)
        {
            currentState = _curState;
            lastState = _lastState;
            position = _position;
            rotation = _rotation;
            grabbedObj = _grabbedObj;
        }

        public void GetState(out State<RaccooCloneMaster> _curState, out State<RaccooCloneMaster> _lastState, out Vector3 _position, out Quaternion _rotation, out IGrabbable _grabbedObj)
        {
            _curState = currentState;
            _lastState = lastState;
            _position = position;
            _rotation = rotation;
            _grabbedObj = grabbedObj;
        }
    }

    /// <summary>
    /// Like spawning but in place: it doesn't move the clone, refill its lifetime or touch the
    /// players list, and it stays busy for 1.6 s.
    /// </summary>
    public void Revive()
    {
        baseMesh.SetActive(true);
        SetDefaultColliders();
        fxAwake.Play();

        StartCoroutine(BusyInterval(1.6f));

        if (Singleton<CameraView>.main != null) Singleton<CameraView>.main.AddCameraTarget(transform);

        ChangeState(idleState);

        anim.Rebind();

        // Clears held input so it doesn't carry into the revived clone.
        Input.ResetInputAxes();
    }

    /// <summary>
    /// An inactive clone stays inactive; every other state goes to dead.
    /// </summary>
    private void OnMainPlayerDie()
    {
        if (currentState != inactiveState)
            ChangeState(deadState);
    }

    public void IntervalAfterPause()
    {
        StartCoroutine(PauseInterval());
    }

    /// <summary>
    /// Busy for a single frame, so movement input is skipped on the frame after a pause.
    /// </summary>
    private IEnumerator PauseInterval()
    {
        isBusy = true;
        yield return null;
        isBusy = false;
    }

    public void Move()
    {
        // Also sets animSpeed, which Swim and Dive don't touch.
        if (isBusy) return;

        moveVector = GetMoveVector();
        animSpeed = GetInputMagnitude();
        // Per-frame step is direction times speed times deltaTime: full input at 4.25 with a 0.02
        // s frame moves 0.085 units.
        float currentSpeed = isGrabbing ? grabbingSpeed : normalSpeed;

        // Play Animation
        anim.SetFloat("speed", animSpeed);

        // Walking
        sc.Move(moveVector * currentSpeed * Time.deltaTime);

        // Rotation
        if (moveVector.sqrMagnitude > 0)
        {
            // Turns only when there is input, so an idle clone keeps its facing.
            sc.Rotate(Quaternion.LookRotation(moveVector));
        }
    }

    public void Swim()
    {
        if (isBusy) return;

        moveVector = GetMoveVector();
        // Kept local, so the animSpeed field isn't updated while swimming.
        float inputVel = GetInputMagnitude();
        anim.SetFloat("speed", inputVel);

        // Walking
        sc.Move(moveVector * swinSpeed * Time.deltaTime);

        // Rotation
        if (moveVector.sqrMagnitude > 0)
            sc.Rotate(Quaternion.LookRotation(moveVector));

    }

    public void Dive()
    {
        if (isBusy) return;

        moveVector = GetMoveVector();
        // A local that hides the animSpeed field.
        float animSpeed = GetInputMagnitude();
        // Holding Action or Jump plays the swim animation at full speed even without stick input.
        animSpeed += (Input.GetButton("Action") || Input.GetButton("Jump")) ? 1 : 0;
        anim.SetFloat("speed", Mathf.Clamp01(animSpeed));

        // Olhar para a direção
        if (moveVector.sqrMagnitude > 0)
            sc.Rotate(Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(moveVector), 0.1f));

        // FORCA Y
        if (Input.GetButton("Action")) moveVector.y--;
        // Action pushes down and Jump up; holding both cancels out.
        if (Input.GetButton("Jump"))   moveVector.y++;

        // Clamped after the vertical part is added: (1,0,0) plus up becomes about (0.71, 0.71, 0).
        moveVector = Vector3.ClampMagnitude(moveVector, 1);
        // Applied as a force rather than a direct move, so diving motion builds up and carries
        // over.
        sc.AddForce(moveVector * diveSpeed * Time.deltaTime);

        // Visuais de deslocamento horizontais
        if (sc.externalForces.sqrMagnitude > 0.001f)
        {
            // Tilts the model by the elevation angle of the current external force: a normalized y
            // of 0.5 gives 30 degrees.
            float normal = sc.externalForces.normalized.y;
            normal = Mathf.Asin(normal) * (180f / Mathf.PI);
            playerObject.transform.localRotation = Quaternion.AngleAxis(normal, Vector3.left);
        }
    }

    #region THROW / DROP
    public void TryToGrab()
    {
        // A successful cast has already marked the object unavailable; on no hit, the state stays
        // the same.
        grabbedObj = CastForGrabbables();

        if (grabbedObj != null) ChangeState(grabIdleState);
    }

    public void ParentGrabbedObj()
    {
        if (grabbedObj == null) return;
        // The grabbing collider stays on until SetDefaultColliders turns it off.
        grabbedObj.Grab(grabAnchor);
        grabbingColliderObj.SetActive(true);
    }

    public void TrowGrabbedObj()
    {
        if (grabbedObj != null)
        {
            // Thrown along forward with a small upward part, at throwPower.
            grabbedObj.Drop(transform.forward + Vector3.up * 0.15f, throwPower);
            grabbedObj.SetAvailable(true);
            grabbedObj = null;
        }

        // Goes to idle even when nothing was held.
        ChangeState(idleState);
    }

    public void DropGrabbedObj()
    {
        if (grabbedObj != null)
        {
            // Zero direction and power: the object is released where it is.
            grabbedObj.Drop(Vector3.zero, 0f);
            grabbedObj.SetAvailable(true);
            grabbedObj = null;
        }

        ChangeState(idleState);
    }

    public void VanishGrabbedObj()
    {
        // The object vanishes instead of being released, and its availability isn't reset.
        grabbedObj.Vanish();
        grabbedObj = null;

        ChangeState(idleState);
    }

    public void MechInteract()
    {
        if (debug) Debug.Log("[RaccooCloneMaster] MechInteract()");
        // Released with power 0.1 and not marked available again; StaticPlayer is a game-wide flag
        // on GameMaster.
        grabbedObj.Drop(Vector3.zero, 0.1f);
        grabbedObj = null;

        // ESTATICO
        Singleton<GameMaster>.main.StaticPlayer = true;
    }

    public IEnumerator GetDropDistance()
    {
        RaycastHit hit;

        // Ray from 0.2 above the origin; without a hit within dropDistance the clone isn't moved.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, transform.forward, out hit, dropDistance))
        {
            float timeCount = 0f;
            Vector3 p0 = transform.position;
            // Target stands dropDistance back from the hit at the same height: a wall 0.4 ahead
            // with 0.64 moves the clone 0.24 back.
            Vector3 p1 = hit.point - transform.forward * dropDistance;
            p1.y = p0.y;

            while (timeCount < 1f)
            {
                transform.position = Vector3.Lerp(p0, p1, timeCount);
                // Reaches 1 in about 0.08 s whatever the frame rate.
                timeCount += Time.deltaTime / 0.08f;
                yield return null;
            }

            // The loop stops just short of 1, so the clone is snapped to the exact target.
            transform.position = p1;
        }
    }

    public void LinkObjectToHand(Transform obj, Vector3 _localPosition, Quaternion _localRotation)
    {
        // The local pose is set after parenting, so it is relative to the hand anchor.
        obj.SetParent(grabAnchor);
        obj.localPosition = _localPosition;
        obj.localRotation = _localRotation;
    }

    public void UnlinkObjectToHand(Transform obj, Transform newParent, Vector3 _returnPosition, Quaternion _returnRotation)
    {
        // The return pose is relative to newParent.
        obj.SetParent(newParent);
        obj.localPosition = _returnPosition;
        obj.localRotation = _returnRotation;
    }

    #endregion

    #region DAMAGE CALCULATION

    /// <summary>
    /// Info de dano pelo caminho
    /// </summary>
    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {

        // Damage is ignored during the invincibility window.
        if (Time.time < nextDamage) return;

        // Damage counts only in the play or secPlayer game states.
        if (Singleton<GameMaster>.main.state != _GameState.play && Singleton<GameMaster>.main.state != _GameState.secPlayer) return;

        // Kind must share at least one flag with receiveDamageFrom.
        if ((receiveDamageFrom & kind) <= 0) return;

        // Any accepted damage kills the clone outright; the amount is only logged.
        ChangeState(deadState);

        if (debug)
        {
            Debug.DrawRay(transform.position, damageDir.normalized, Color.yellow, 10);
            Debug.Log("[RaccooCloneMaster] Received Damage: " + damage);
        }
    }


    #endregion

    #region SOUND/FX

    public void PlayJump()
    {
        // One-shot FMOD event from the inspector path, played at the clone's position.
        RuntimeManager.PlayOneShot(sfx_playerJump, transform.position);
    }

    public void PlayBreak()
    {
        RuntimeManager.PlayOneShot(sfx_cloneBreak, transform.position);
    }

    public void PlayThrow()
    {
        RuntimeManager.PlayOneShot(sfx_playerThrow, transform.position);
    }

    public void PlayGroundPoundSfx()
    {
        RuntimeManager.PlayOneShot(sfx_playerGroundPound, transform.position);
    }

    public void SetShadow(int value)
    {
        // Zero hides the shadow; any other value shows it.
        if (value == 0)
            playerShadow.SetActive(false);
        else
            playerShadow.SetActive(true);
    }
    #endregion

    public void CastForPressables(Vector3 castPos)
    {
        // Every IPressable in the sphere is pressed, not just the first one found.
        Collider[] detected = Physics.OverlapSphere(castPos, castRadius);

        if (debug)
        {
            Debug.DrawRay(castPos, Vector3.down * castRadius, Color.magenta, 10);
            Debug.DrawRay(castPos, Vector3.right * castRadius, Color.magenta, 10);
        }

        if (detected.Length < 1)
        {
            return;
        }

        IPressable pressable = null;
        foreach (var item in detected)
        {
            pressable = item.GetComponent<IPressable>();
            if (pressable != null)
            {
                pressable.Press(this);
            }
        }
    }

    /// <summary>
    /// Metodo pra detectar se tem algo pra ser pego
    /// </summary>
    IGrabbable CastForGrabbables()
    {
        // Sphere centred 0.25 above the origin; the first available grabbable in front of the
        // clone, in OverlapSphere's order, wins.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position + new Vector3(0, 0.25f, 0), grabRadius);
        if (hitColliders.Length <= 0) return null;

        IGrabbable holder = null;

        foreach (var item in hitColliders)
        {
            holder = item.GetComponent<IGrabbable>();
            if (holder != null && holder.IsAvailable())
            {
                // Includes the height difference, so an object well above or below the clone gives
                // a lower dot product.
                Vector3 wayToObj = (item.transform.position - transform.position).normalized;

                if (Vector3.Dot(transform.forward, wayToObj) > grabMinSight)
                {
                    // Marked taken at once, so no other caller can grab it.
                    holder.SetAvailable(false);
                    return holder;
                }
            }
        }

        return null;
    }

    public IInteractable CastForInteractables()
    {
        // First IInteractable in range, with no facing check, unlike grabbing.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, grabRadius);
        if (hitColliders.Length <= 0) return null;

        IInteractable interactable = null;

        foreach (var item in hitColliders)
        {
            interactable = item.GetComponent<IInteractable>();

            if (interactable != null)
            {
                Vector3 tempPos = item.transform.position;
                tempPos.y = transform.position.y;

                Vector3 dir = (tempPos - transform.position);
                dir.y = 0;
                dir.Normalize();

                // Snaps the clone 0.6 units from the object on the ground plane, facing it: object
                // at x 2 and clone at x 0 puts the clone at x 1.4.
                transform.position = tempPos - dir * 0.6f;
                transform.rotation = Quaternion.LookRotation(dir);

                // The controller skips inertia this frame so the snapped pose isn't carried off.
                sc.IgnoreInertiaThisFrame();

                return interactable;
            }
        }

        return null;
    }

    /// <summary>
    /// Intervals don't stack: whichever coroutine ends first sets isBusy back to false.
    /// </summary>
    IEnumerator BusyInterval(float t)
    {
        isBusy = true;
        yield return new WaitForSeconds(t);
        isBusy = false;
    }
}
