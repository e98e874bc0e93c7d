/*
 * Runs the secondary playable character as a state machine. Update runs the current state, turns
 * the body toward the accumulated force and switches to the no-stamina state when stamina runs
 * out. It also refreshes the stamina UI and kills the character after it sinks too far into water.
 * FixedUpdate runs the state's physics step and then advances the SeventhController. Movement
 * builds a damped force vector from camera-relative input, and flapping spends stamina that
 * regains only after a delay. Swapping with the main player moves camera, health and stamina UI
 * between them, and checkpoint and freeze events from CheckpointManager and GameMaster reset or
 * pin the state.
 */
using UnityEngine;

public partial class PlayerPru : StateMachine<PlayerPru>, IKillable, IRestorable {
    #region ~•~ Camera ~•~

    [Header("•Camera Control")]
    [SerializeField]
    internal CameraPoint cam;
    [SerializeField]
    private Gradient      staminaGrad;

    #endregion

    #region ~•~ User Interface ~•~

    [Header("•UI Configuration")]
    [SerializeField]
    internal PlayerPruCanvas pruCanvas;
    
    #endregion

    #region ~•~ SFX ~•~

    /// <summary>
    /// Created in Start, started and stopped by the flying state, and stopped and released in
    /// OnDestroy.
    /// </summary>
    internal FMOD.Studio.EventInstance e_sfxWind;
    /// <summary>
    /// Started when the no-stamina state first touches ground and faded out when that state exits.
    /// </summary>
    internal FMOD.Studio.EventInstance e_sfxTiredBreathing;
    #endregion

    #region ~•~ FXs ~•~

    [Header("•FXs")]
    [SerializeField]
    internal ParticleSystem fxFeathers;
    [SerializeField]
    internal ParticleSystem fxFeathersGliding;
    [SerializeField]
    internal ParticleSystem fxLanding;
    [SerializeField]
    private  GameObject     swapEffectPrefab;

    #endregion

    #region ~•~ Events ~•~

    [Header("•Events")]
    [SerializeField]
    private UnityEngine.Events.UnityEvent onActivateUniqueEvent;
    [SerializeField]
    private UnityEngine.Events.UnityEvent onActivateEvent;
    #endregion

    #region ~•~ In spector variables ~•~

    //Main components
    [Space(32f)]
    [Header("•Private vars (Debug)")]
    [SerializeField]
    internal SeventhController    sc;
    [SerializeField]
    internal PlayerDamageFlicker  flick;
    //Input handlers
    [SerializeField]
    internal float                inputMag;
    //Durable Variables (Collectable Priotity)
    [SerializeField]
    internal float                nextDamage;
    [SerializeField]
    internal float                m_flapRecover;
    [SerializeField]
    private  float                startWaterLevel;
    [SerializeField]
    private  bool                 isShowingTimer;
    //Runtime Variables
    [SerializeField]
    internal bool                 noStaminaPenalty;
    [SerializeField]
    internal bool                 isPlaying;
    [SerializeField]
    private  bool                 isAvailable;
    [SerializeField]
    private  bool                 canSwap;
    [SerializeField]
    private  bool                 onWater;
    [SerializeField]
    internal bool                 isFlaping;
    [SerializeField]
    private  bool                 playerIsFreeze;
    [SerializeField]
    private  bool                 wasTriggered;
    //Cameras (Pru and ThirPers camera)
    [SerializeField]
    private  Transform            mainCameraTransform;
    [SerializeField]
    internal Animator             anim;
    //Movement
    [SerializeField]
    internal Vector3              force;
    [SerializeField]
    private  Vector3              moveDir;
    //Camera Attributes (Following and DeadView)
    [SerializeField]
    internal CameraView           myCameraView;
    //Storaged Data
    [SerializeField]
    internal SavedData            savedData;
    [SerializeField]
    internal SwapPlayerEffect     swapEffect;

    #endregion

    #region ~•~ Public Attributes ~•~

    //Health 
    [Header("•Health")]
    [SerializeField]
    internal int           health = 3;
    [SerializeField]
    internal float         maxWaterLevel = 0.7f;
    //Flying and Move Attributes
    [Header("•Flying and Move")]
    [SerializeField]
    private float          moveAccel = 1f;
    [SerializeField]
    private float          flyingForce = 18f;
    [SerializeField]
    internal float         forwardPush = 1f;
    /// <summary>
    /// The three damp values multiply force or input every physics step; grounded force keeps 95%
    /// per step, so motion dies out faster than in the air at 98%.
    /// </summary>
    [SerializeField]
    private float          groundedForceDamp = 0.95f;
    [SerializeField]
    private float          flyingForceDamp = 0.98f;
    [SerializeField]
    private float          groundedAccelDamp = 0.3f;
    //Stamina
    [Header("•Stamina")]
    [SerializeField]
    private float          staminaGroundedRecover = 0.7f;
    [SerializeField]
    private float          staminaFlyingRecover = 0.35f;
    [SerializeField]
    private float          staminaDizzyRecover = 0.55f;
    [SerializeField]
    private float          staminaPerFlap = 0.25f;
    [SerializeField]
    private float          staminaRecoverDelay = 0.4f;
    //SFXs
    [Header("•Sounds")]
    [FMODUnity.EventRef]        
    [SerializeField]
    internal string        sfxFlap = string.Empty;
    [FMODUnity.EventRef]        
    [SerializeField]
    internal string        sfxWind = string.Empty;
    [FMODUnity.EventRef]   
    [SerializeField]
    internal string        sfxLand = string.Empty;
    [FMODUnity.EventRef]  
    [SerializeField]
    internal string        sfxSwap = string.Empty;
    [FMODUnity.EventRef]     
    [SerializeField]
    internal string        sfxUISwapIcon = string.Empty;
    [FMODUnity.EventRef]
    [SerializeField]
    internal string        sfxGetTired = string.Empty;
    [FMODUnity.EventRef]       
    [SerializeField]
    internal string        sfxTiredBreathing = string.Empty;
    [FMODUnity.EventRef]  
    [SerializeField]
    internal string        sfxDamage = string.Empty;
    //Others
    [Header("•Others")]
    [SerializeField]
    private AnimationCurve walkingSpeedCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
    [SerializeField]
    internal float         m_realStamina = 1f;
    [SerializeField]
    internal float         m_visualStamina = 1f;

    #endregion

    #region ~•~ Player States ~•~

    /// <summary>
    /// Each state is one instance registered in Start, and the code compares currentState against
    /// these fields by reference to decide transitions.
    /// </summary>
    internal PruInactiveState inactiveState = new PruInactiveState();
    internal PruIdleState     idleState     = new PruIdleState();
    internal PruWalkingState  walkingState  = new PruWalkingState();
    internal PruFlyingState   flyingState   = new PruFlyingState();
    internal PruNoStaminaState noStaminaState = new PruNoStaminaState();
    internal PruDamageState   damageState   = new PruDamageState();
    internal PruDeadState     deadState     = new PruDeadState();
    internal PruStaticState   staticState   = new PruStaticState();

    #endregion

    #region ~•~ Initializers ~•~

    private void Start() {
        // Resets the shared stamina fill so the bar starts full.
        UIPruStamina.mainFill = 1f;
        //SFXs
        this.e_sfxWind = FMODUnity.RuntimeManager.CreateInstance(this.sfxWind);
        this.e_sfxTiredBreathing = FMODUnity.RuntimeManager.CreateInstance(this.sfxTiredBreathing);
        //Main components
        this.sc                = this.GetComponent<SeventhController>();
        this.mainCameraTransform = Camera.main.transform;
        this.anim              = this.GetComponent<Animator>();
        this.myCameraView      = GameObject.FindGameObjectWithTag("SecPlayerCameraView").GetComponent<CameraView>();
        this.flick             = this.GetComponent<PlayerDamageFlicker>();
        //State Machine
        this.SetupStates(this, new State<PlayerPru>[] { this.inactiveState, this.idleState, this.walkingState,
            this.flyingState, this.noStaminaState, this.damageState, this.deadState, this.staticState });
        // Pru starts inactive; control begins with the main player.
        this.ChangeState(this.inactiveState);
        //Another Initialize
        if (this.pruCanvas == null) {
            Debug.LogError("PruPlayer: You need to configure Pru Canvas");
        }
        // These subscriptions are undone in OnDestroy; keep both lists matched when adding
        // handlers.
        CheckpointManager.main.OnReload_Durable += this.Restore;
        CheckpointManager.main.CheckForActives += SaveCheckpointData;
        GameMaster.OnFreezePlayer += this.FreezePru;
        GameMaster.OnUnfreezePlayer += this.UnfreezePru;
        GameMaster.GameOverDelegate += OnGameOver;
        // An initial snapshot means a reload before any checkpoint returns Pru to its starting
        // place and flags.
        this.SaveCheckpointData();

        // The swap effect is created under this object's parent at the parent's origin, not as a
        // child, so deactivating Pru leaves it active.
        GameObject temp = Instantiate(swapEffectPrefab, transform.parent);
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localRotation = Quaternion.identity;
        swapEffect = temp.GetComponent<SwapPlayerEffect>();

        // Registered in the shared player list; DisableAndHide removes it again.
        SharedManager.players.Add(transform);
        sc.OnLandCallback += this.OnLandCallback;
    }

    /// <summary>
    /// Called by Unity on destruction and also directly by DisableAndHide, to drop event handlers
    /// and release the two FMOD instances.
    /// </summary>
    private void OnDestroy() {
        CheckpointManager.main.OnReload_Durable -= this.Restore;
       CheckpointManager.main.CheckForActives -= SaveCheckpointData;
        GameMaster.OnFreezePlayer -= this.FreezePru;
        GameMaster.OnUnfreezePlayer -= this.UnfreezePru;
        GameMaster.GameOverDelegate -= OnGameOver;
        sc.OnLandCallback -= this.OnLandCallback;
        this.e_sfxWind.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        this.e_sfxWind.release();
        this.e_sfxTiredBreathing.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        this.e_sfxTiredBreathing.release();
    }

    #endregion

    #region ~•~ Updaters ~•~

    private void Update() {
        // While paused nothing runs, including stamina regeneration and the water check.
        if (GameMaster.main.isPaused) return;
        // Once dead, swapping, state updates, facing and stamina all stop until a state change
        // from outside.
        if (this.currentState == this.deadState) {
            return;
        }
        SwapListener();
        // States are not ticked while the machine is mid-transition.
        if (!inTransition) 
            currentState.UpdateState();
        //rotate scale to force
        if (force.sqrMagnitude > 0.000001f) {
            sc.Rotate(force.normalized);
        }
        //Check for dizzy state
        if (!this.noStaminaPenalty && this.m_realStamina <= 0f) {
            this.noStaminaPenalty = true;
            this.m_realStamina = 0;
            if (this.currentState != this.inactiveState) {
                this.ChangeState(this.noStaminaState);
            }
        }
        //Stamina Behavior
        this.UpdateUIStamina();

        //Checking for out of water
        if (!this.onWater) return;
        // Death comes from depth relative to the entry height, not from absolute height.
        if (this.startWaterLevel - this.transform.position.y > this.maxWaterLevel) {
            this.onWater = false;
            this.ChangeState(this.deadState);
        }
    }

    private void FixedUpdate() {
        if (GameMaster.main.isPaused) return;
        if (!inTransition) 
            currentState.FixedUpdateState();
        //do SeventhController Move
        sc.SC_Update();
    }

    //Treats the stamina graphic visual behaviour 
    private void UpdateUIStamina() {
        // Eases 20% of the gap per frame, e.g. visual 0.5 toward real 1 becomes 0.6.
        this.m_visualStamina = Mathf.Lerp(this.m_visualStamina, this.m_realStamina, 0.2f);
        UIPruStamina.mainFill = this.m_visualStamina;
        if (this.isShowingTimer || this.noStaminaPenalty) {
            // Full visual refill hides the timer; if the penalty was on, it also ends, pops the
            // bar and returns an active Pru to idle.
            if (this.m_visualStamina >= 0.99f) {
                this.isShowingTimer = false;
                UIPruStamina.HideTimer.Invoke();
                if (this.noStaminaPenalty) {
                    this.pruCanvas.staminaBar.PopUp();
                    this.noStaminaPenalty = false;
                    if (this.currentState != this.inactiveState) {
                        this.ChangeState(this.idleState);
                    }
                }
            }
        }
        // The timer appears as soon as stamina is below full, but never while Pru is inactive.
        if (!this.isShowingTimer) {
            if (this.m_realStamina < 1f && this.currentState != this.inactiveState) {
                this.isShowingTimer = true;
                UIPruStamina.ShowTimer.Invoke();
            }
        }
        // Regeneration waits for m_flapRecover; during the penalty it is zero in the air,
        // otherwise grounded at 0.7/s refills from 0 in about 1.4 seconds.
        if (this.m_flapRecover < Time.time) {
            this.m_realStamina += this.noStaminaPenalty ? 
                (this.sc.isGrounded ? this.staminaDizzyRecover * Time.deltaTime : 0f)
                :(this.sc.isGrounded ? this.staminaGroundedRecover * Time.deltaTime : this.staminaFlyingRecover * Time.deltaTime);
        }
        // The lower bound lets one flap overdraw by at most its own cost, e.g. 0.1 minus 0.25
        // gives -0.15, which then triggers the penalty in Update.
        this.m_realStamina = Mathf.Clamp(this.m_realStamina, -this.staminaPerFlap, 1f);

        //Change color with gradient
        this.pruCanvas.staminaBar.counter.color = this.staminaGrad.Evaluate(this.m_realStamina);
    }

    //Treats the behaviour of the secondaryplayer
    internal void SwapListener() {
        // The swap button is ignored unless swapping is both allowed and available, and while
        // frozen.
        if (!this.canSwap || !this.isAvailable) return;
        if (Input.GetButtonDown("BButton") && !this.playerIsFreeze) {
            //Substitute as primary player
            this.TogglePlaying();
           
        }
    }

    internal void CanFly() {
        // One flap per button press; isFlaping stays true until the button is released or the
        // flying state exits, and a flap needs positive stamina and no penalty.
        if (!this.isFlaping && Input.GetButtonDown("Jump") && !this.noStaminaPenalty) {
            if (this.m_realStamina > 0f) {
                this.isFlaping = true;
                Flap(this.moveDir);
            }
        }
        if (Input.GetButtonUp("Jump")) {
            this.isFlaping = false;
        }
    }

    //Move behaviour
    internal void Move() {
        this.moveDir = this.GetMoveVector();
        // The dot of move and force directions maps from -1..1 to 0..1, so 0 means moving straight
        // against the current motion.
        float dirLookDot = Vector3.Dot(this.moveDir.normalized, this.force.normalized);
        this.anim.SetFloat("backwards", (dirLookDot + 1) * 0.5f);
        // Move runs from FixedUpdateState, where Time.deltaTime is the fixed step; grounded input
        // is cut to groundedAccelDamp before damping.
        moveDir = Time.deltaTime * moveAccel * this.moveDir;
        this.force += moveDir * (sc.isGrounded ? groundedAccelDamp : 1f);
        this.force *= sc.isGrounded ? groundedForceDamp : flyingForceDamp;
        sc.Move(force);
    }

    internal void Glide() {
        // Called every physics step by the flying, no-stamina and damage states, passing
        // flyingForce scaled by the step to the controller's gravity.
        sc.AddGravityAccel(this.flyingForce * Time.deltaTime);
    }

    private void Flap(Vector3 dir) {
        //Movement
        this.force += Time.deltaTime * this.forwardPush * this.transform.forward;
        this.m_realStamina -= this.staminaPerFlap;
        sc.Jump();
        //Particles and Animation
        this.anim.SetTrigger("flap");
        this.fxFeathers.Play();
        //Sound
        FMODUnity.RuntimeManager.PlayOneShot(this.sfxFlap, this.transform.position);
        // Regeneration pauses for staminaRecoverDelay seconds after each flap.
        this.m_flapRecover = Time.time + this.staminaRecoverDelay;
    }

    //Get Keyboard information and generate a move direction (FORCE)
    internal Vector3 GetMoveVector() {
        //getting keyboard
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");
        // Squared magnitude, so a diagonal stick or key pair can reach 2 before the curve lookup.
        float mag = x * x + z * z;
        //setting animation
        this.anim.SetFloat("speed", this.walkingSpeedCurve.Evaluate(mag));
        //process keyboard to force direction vector
        Vector3 s = this.mainCameraTransform.forward;
        s.y = 0;
        s.Normalize();
        Quaternion look = Quaternion.LookRotation(s, Vector3.up);
        Vector3 newDir = look * new Vector3(x, 0, z);
        //return
        newDir = Vector3.ClampMagnitude(newDir, 1f);
        return newDir;
    }

    //This change the players
    private void TogglePlaying() {
        // GameMaster's SecondaryPlayer flag is kept equal to isPlaying here.
        this.isPlaying = !this.isPlaying;
        GameMaster.main.SecondaryPlayer = this.isPlaying;
        FMODUnity.RuntimeManager.PlayOneShot(sfxSwap, Vector3.zero);

        // Taking control restores the no-stamina state if the penalty is still running, so
        // swapping cannot skip it.
        if (this.isPlaying) {
            cam.StartShot();
            if (!this.noStaminaPenalty) {
                this.ChangeState(this.idleState);
            } else {
                this.ChangeState(this.noStaminaState);
            }
            pruCanvas.healthBar.remoteValue = this.health;
            pruCanvas.healthBar.UpdateValue();
            GameMaster.main.healthBar.HideImmediately();
        }
        else {
            cam.EndShot(false);
            this.ChangeState(this.inactiveState);
            pruCanvas.healthBar.HideImmediately();
            UIPruStamina.HideTimerImmediately.Invoke();
            this.isShowingTimer = false;
            GameMaster.main.healthBar.UpdateValue();
        }
        // The travel effect flies from the main player to Pru when taking control and back the
        // other way when giving it up, in 0.25 seconds.
        this.swapEffect.MoveFromTo(this.isPlaying ? GameMaster.main.player.transform : this.transform,
            this.isPlaying ? this.transform: GameMaster.main.player.transform,
            0.25f);
    }

    #endregion

    #region ~•~ Shared Behaviours ~•~

    private void OnTriggerEnter(Collider other) {
        // A dead zone kills at once and skips the water check.
        if (other.CompareTag("DeadZone")) {
            this.ChangeState(this.deadState);
            return;
        }
        // The entry height is recorded only on the first water trigger, so overlapping water
        // volumes keep the original level.
        if (other.CompareTag("Water") && !this.onWater) {
            this.startWaterLevel = this.transform.position.y;
            this.onWater = true;
        }       
    }

    //Only for control fake swim
    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Water") && this.onWater) {
            this.onWater = false;
        }
    }

    private void FreezePru() {
        this.playerIsFreeze = true;
        // The state changes only while the game is in secondary player mode; otherwise only the
        // flag changes, which still blocks swaps and damage.
        if (GameMaster.main.state == _GameState.secPlayer)
            this.ChangeState(this.staticState);
    }

    private void UnfreezePru() {
        this.playerIsFreeze = false;
        if (GameMaster.main.state == _GameState.secPlayer)
            this.ChangeState(this.idleState);
    }

    private void OnGameOver() {
        this.pruCanvas.swapIcon.Hide();
        if (this.isPlaying && this.currentState != this.deadState &&
            this.currentState != this.staticState) {
            this.ChangeState(this.staticState);
        }
    }

    /// <summary>
    /// Forwards each landing hit to an IReceiveJumpCallback on the landed-on object, if any.
    /// </summary>
    private void OnLandCallback(RaycastHit _hit) {
        IReceiveJumpCallback receiveJump = _hit.transform.GetComponent<IReceiveJumpCallback>();
        if (receiveJump != null) {
            receiveJump.OnReceiveJump(this.transform, this);
        }
    }
    #endregion

    #region ~•~ Public Methods ~•~
    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind) {
        //If player is frozen can't hit him.
        if (this.playerIsFreeze) return;
        // Hits during the invulnerability window after damage are dropped; the damage state itself
        // removes exactly one heart.
        if (this.nextDamage > Time.time) return;
        if (this.currentState != this.damageState && this.currentState != this.deadState) {
            this.ChangeState(this.damageState);
        }
    }

    public bool AddHealth(int value) {
        // Returns false without healing at full health; otherwise adds and clamps to 0..3, e.g. 2
        // plus 2 gives 3.
        if (this.health >= 3) {
            this.pruCanvas.healthBar.UpdateValue();
            GameMaster.main.sfx.PlayHealFull();
            return false;
        }    
        this.health += value;
        this.health = Mathf.Clamp(this.health, 0, 3);
        pruCanvas.healthBar.remoteValue = this.health;
        this.pruCanvas.healthBar.UpdateValue();
        GameMaster.main.sfx.PlayHeal();
        return true;
    }
    public void SetPlayerAsPru(bool value) {
        if (this.isPlaying != value) {
            this.TogglePlaying();
        }
    }

    public void ResetStamina() {
        // Ignored during the no-stamina state, so the penalty cannot be cut short this way.
        if (this.currentState == this.noStaminaState) return;
        this.m_realStamina = 1f;
        this.pruCanvas.fxStaminaCircle.SetActive(true);
        this.pruCanvas.staminaBar.UpdateValue();
    }

    public void SetSwap(bool value) {
        this.canSwap = value;
        // canSwap is stored even when unavailable, but the icon and greeting only react while
        // available.
        if (!this.isAvailable) return;
        if (this.canSwap) {
            this.pruCanvas.swapIcon.UpdateValue();
            FMODUnity.RuntimeManager.PlayOneShot(sfxUISwapIcon, Vector3.zero);
            this.SayHi();
        } else {
            this.pruCanvas.swapIcon.Hide();
        }
    }

    public void SetAvailable(bool value) {
        this.isAvailable = value;
        // Re-running SetSwap with the current value refreshes the swap icon for the new
        // availability.
        this.SetSwap(this.canSwap);
        if (value) {
            this.onActivateEvent.Invoke();
            if (!this.wasTriggered) {                    
                this.wasTriggered = true;
                this.onActivateUniqueEvent.Invoke();
            }
        } else {
            // Becoming unavailable while Pru is controlled hands control back to the main player.
            if (GameMaster.main.state == _GameState.secPlayer) {
                this.TogglePlaying();
            }
            if (this.canSwap) {
                this.pruCanvas.swapIcon.Hide();
            }
        }
    }

    public void SayHi() {
        if (this.currentState == this.idleState || this.currentState == this.inactiveState) {
            // The greeting trigger is skipped if the hi animation is already playing, so it is not
            // queued twice.
            if (!this.anim.GetCurrentAnimatorStateInfo(0).IsTag("hi")) {
                this.anim.SetTrigger("hi");
            }
        }
    }

    public void DisableAndHide() {
        // Unregisters and runs the OnDestroy cleanup before deactivating both the camera view and
        // this object.
        SharedManager.players.Remove(this.transform);
        OnDestroy();
        this.myCameraView.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
    #endregion

    #region ~•~ Checkpoint Methods ~•~

    /// <summary>
    /// Snapshot of the fields a checkpoint restores; stamina and water state are not part of it.
    /// </summary>
    [System.Serializable]
    internal struct SavedData {
        public bool s_canSwap;
        public bool s_isAvailable;
        public Vector3 s_position;
        public Quaternion s_rotation;
        public int s_health;
        public bool s_wasTriggered;
    }

    public void Restore() {
        this.LoadCheckpointData();
    }

    /// <summary>
    /// Runs at start and whenever CheckpointManager raises CheckForActives.
    /// </summary>
    private void SaveCheckpointData() {
        this.savedData.s_canSwap = this.canSwap;
        this.savedData.s_health = this.health;
        this.savedData.s_isAvailable = this.isAvailable;
        this.savedData.s_position = this.transform.position;
        this.savedData.s_rotation = this.transform.rotation;
        this.savedData.s_wasTriggered = wasTriggered;
    }

    private void LoadCheckpointData() {
        // Control always returns to the main player and the state goes inactive before the saved
        // fields are restored.
        this.isPlaying = false;
        GameMaster.main.SecondaryPlayer = false;
        this.cam.EndShot(false);
        CameraSystemManager.main.ForceFinalPosition();
        this.ChangeState(this.inactiveState);
        pruCanvas.healthBar.HideImmediately();
        UIPruStamina.HideTimerImmediately.Invoke();
        // Rebinding resets the animator so no trigger or pose from before the reload lingers.
        anim.Rebind();
        this.canSwap = this.savedData.s_canSwap;
        this.health = this.savedData.s_health;
        this.isAvailable = this.savedData.s_isAvailable;
        this.transform.position = this.savedData.s_position;
        this.transform.rotation = this.savedData.s_rotation;
        this.wasTriggered = this.savedData.s_wasTriggered;

        // The swap icon shows only while swapping is possible.
        if (this.canSwap && this.isAvailable) {
            this.pruCanvas.swapIcon.UpdateValue();
        } else {
            this.pruCanvas.swapIcon.Hide();
        }
    }
    #endregion
}
