/*
 * Runs one enemy's behaviour as a state machine. Start fetches the NavMeshAgent and optional
 * pattern components, registers the ten state objects, enters patrol and subscribes to game,
 * checkpoint and attraction events; OnDestroy undoes those subscriptions. Update and FixedUpdate
 * forward to the current state only while the game is in play or secPlayer, and the states read
 * this class's tuning fields and call CanSeeTarget, GetTargetSqrDistance and ChangeState.
 * CanSeeTarget picks and keeps activeTarget, which the distance checks and LateUpdate's head
 * aiming depend on. Damage entry points are throttled by lastDamage, and CheckDeath snapshots
 * position, rotation and health for RestoreEnemy to reapply on checkpoint reload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using FMODUnity;
using UnityEngine.Events;

/// <summary>
/// Each enemy owns its own state instances, so per-state fields such as the chase and alert timers
/// are never shared between enemies.
/// </summary>
public class EnemyMachine : StateMachine<EnemyMachine>, IKillable, IPressable, IAttractable, IReceiveJumpCallback, IRestorable
{
    #region INSPECTOR

    //Variables

    [Header("Enemy Area")]
    [SerializeField]
    internal Collider mainWalkableArea;

    /// <summary>
    /// After Awake this refers to a child of the enemy, either a fresh copy or the reparented scene
    /// object, kept hidden at half a unit above the origin until something activates it.
    /// </summary>
    [Header("Residual Object")]
    public GameObject residualObject;

    [Header("Head look to Player")]
    [SerializeField] private Transform headBone;
    /// <summary>
    /// Local bone axis that should point at the target; LateUpdate rotates Vector3.forward onto it
    /// so rigs whose head does not face +Z still aim correctly.
    /// </summary>
    [SerializeField] private Vector3 headBoneAxis;
    [SerializeField] private Transform chestBone;
    /// <summary>
    /// Mask for the sight raycast in CanSeeTarget; any collider on these layers between enemy and
    /// player blocks sight.
    /// </summary>
    [SerializeField] private LayerMask sightObstacleLayer;
    [SerializeField] internal bool breakChaseIfJumps;

    [Header("Combat Configuration")]
    [SerializeField]
    internal LayerMask attackLayer;
    public bool hurtOnTouch;
    public bool canDefend;

    [Header("Health Configuration")]
    [SerializeField]
    private int health = 1;
    /// <summary>
    /// Plain wrapper with no clamping; damage can take it below zero, which is why death checks use
    /// &lt;= 0.
    /// </summary>
    public int Health {
        get {
            return health;
        }
        set {
            health = value;
        }
    }
    public float vulnerableTime = 3f;
    public bool canBecomeInvincible = true;
    public bool canReceiveDamageWhenPatrol = true;

    [Header("Behaviour")]
    public float reactionTime = 0.2f;
    /// <summary>
    /// The chase and alert states ignore their transition checks until this many seconds after the
    /// last state change, so the enemy does not flip states every frame.
    /// </summary>
    public float decisionTime = 0.5f;
    public float dizzyTime = 5f;
    public bool instantiateResidualObj = true;

    [SerializeField]
    private float maxLookAngle = 70f;

    [SerializeField]
    private float headMoveSpeed = 12f;

    [Header("Damage State Configuration")]
    [EnumFlag("Receive Damage From")]
    public ObjectKind receiveDamageFrom;

    /// <summary>
    /// Only gates ground-slam damage; OnReceiveDamageFromIKillable does not read it.
    /// </summary>
    [HideInInspector]
    public bool isVulnerable;


    [Header("Patrol State Configuration")]
    public float patrolSpeed = 1.2f;
    public float patrolSpeedVariation = 0.2f;
    public float patrolMinDistance = 5f;
    [Tooltip("0 = 180 deg, 1 = 0 deg")]
    [Range(-1f, 1f)]
    public float patrolMinSight = 0.7f;
    /// <summary>
    /// Height above the enemy's pivot from which the sight ray starts.
    /// </summary>
    public float sightPointHeight = 1f;

    [Header("Chase State Configuration")]
    public float chaseSpeed = 2.2f;
    public float chaseSpeedVariation = 0.3f;
    public float chaseMaxDistance = 7f;
    /// <summary>
    /// Seconds a target stays remembered after its last confirmed sighting; each sighting pushes
    /// willForgetOn forward by this amount.
    /// </summary>
    public float chaseMaxIdleTime = 2f;
    [SerializeField] internal float breakChaseMaxDot = 0.86f;

    [Header("Alert State Configuration")]
    public float alertSpeed = 0.5f;
    /// <summary>
    /// Length of the alert state's coroutine before it returns the enemy to patrol.
    /// </summary>
    public float alertTime = 3f;

    [Header("Attract Configuration")]
    public bool canBeAttracted = true;
    [HideInInspector]
    public Transform attractObj;
    public bool isUnderAttract;

    /// <summary>
    /// Filled in Start by GetComponent and may be null; every state checks before calling them.
    /// </summary>
    [HideInInspector] public PatrolPattern patrolPattern;
    [HideInInspector] public ChasePattern chasePattern;
    [HideInInspector] public AlertPattern alertPattern;
    [HideInInspector] public AttackPattern attackPattern;

    [Header("Checkpoint Control")]
    public bool subscribeToCheckpoint = true;

    [Header("Animator")]
    public Animator anim;

    [Header("FX Configuration")]
    [SerializeField]
    private GameObject fxHitParticlePrefab;
    [SerializeField]
    private GameObject fxResidualParticlePrefab;
    [SerializeField]
    private GameObject fxDefendHitParticlePrefab;
    public GameObject fxDizzy;

    [Header("Sound Effects")]
    [EventRef]
    [SerializeField]
    protected string sfx_Vanish = string.Empty;
    [EventRef]
    [SerializeField]
    protected string sfx_Attack = string.Empty;

    /// <summary>
    /// Freeze forces this to false and Unfreeze restores the value captured in startCanAttack.
    /// </summary>
    public bool canAttack = true;
    public float attackDistance = 0.8f;
    public float attackRange = 1.5f;
    [Tooltip("0 = 180 deg, 1 = 0 deg")] [Range(-1f, 1f)]
    public float attackMinSight = 0.7f;
    public float attackRecoverTime = 1f;

    public float defendRecoverMinTime = 0.8f;
    public float defendStartDistance = 1.5f;
    public float defendEndDistance = 2f;

    public float recoverFromDamageTime = 1f;
    /// <summary>
    /// Minimum spacing in seconds between two accepted hits, through either ApplyDamage or Press.
    /// </summary>
    public float receiveDamageMinInterval = 0.5f;

    [Header("Die Configuration")]
    public float dieDelayTime = 2f;

    [Header("Events Configuration")]
    public ToggleEvent onToggleAttack;
    public UnityEvent onAttractedEnter;
    public UnityEvent onAttractedExit;
    public UnityEvent onDefenseEnter;
    public UnityEvent onDefenseExit;
    public UnityEvent onVulnerableEnter;
    public UnityEvent onVulnerableExit;
    public UnityEvent onDieEvent;
    public UnityEvent onDestroyEvent;
    public UnityEvent onRestoreEvent;
    #endregion

    #region PRIVATE VARIABLES

    [HideInInspector] public ParticleSystem fxHitParticle;
    [HideInInspector] public ParticleSystem fxResidualParticle;
    [HideInInspector] public ParticleSystem fxDefendHitParticle;
    [HideInInspector] public NavMeshAgent
        agent;

    /// <summary>
    /// EnemyWalkableArea triggers the enemy currently overlaps; only maintained when
    /// mainWalkableArea is set.
    /// </summary>
    [SerializeField]
    internal List<Collider> walkableAreaList = new List<Collider>();

    /// <summary>
    /// Holds the time until which further damage is ignored, not the time of the last hit.
    /// </summary>
    private float lastDamage;
    /// <summary>
    /// The patrol state skips all its checks while Time.time is below this value.
    /// </summary>
    internal float blindTime;
    internal Transform activeTarget;
    /// <summary>
    /// Round-robin cursor into SharedManager.players; each CanSeeTarget call tests one player.
    /// </summary>
    private int targetCheckIndex;
    public bool isDead;

    /// <summary>
    /// Snapshot of canAttack taken in Start, used to undo Freeze.
    /// </summary>
    private bool startCanAttack;

    private Vector3 checkpointPosition;
    private Quaternion checkpointRotation;
    private int checkpointHealth;

    internal Transform residualParent;
    internal Quaternion residualRotation;


    /// <summary>
    /// Fixed buffer for OverlapSphereNonAlloc, so at most 8 colliders are considered per attack.
    /// </summary>
    private Collider[] attackResult = new Collider[8];
    internal List<IKillable> ikillables = new List<IKillable>();
    #endregion

    /// <summary>
    /// Last smoothed aim direction in the enemy's local space, the starting point for the next
    /// frame's lerp.
    /// </summary>
    Vector3 lastHeadBoneForward = Vector3.forward;
    /// <summary>
    /// Time after which CanSeeTarget drops activeTarget if it has not been seen again.
    /// </summary>
    float willForgetOn;
    #region STATES
    public EnemyPatrolState patrolState = new EnemyPatrolState();
    public EnemyChaseState chaseState = new EnemyChaseState();
    public EnemyAlertState alertState = new EnemyAlertState();
    public EnemyAttackState attackState = new EnemyAttackState();
    public EnemyDefendState defendState = new EnemyDefendState();
    public EnemyAttractedState attractedState = new EnemyAttractedState();
    public EnemyVulnerableState vulnerableState = new EnemyVulnerableState();
    public EnemyDamageState damageState = new EnemyDamageState();
    public EnemyDeadState deadState = new EnemyDeadState();
    public EnemyDizzyState dizzyState = new EnemyDizzyState();
    #endregion

    /// <summary>
    /// Aim point lift so the head looks half a unit above the target's pivot.
    /// </summary>
    private Vector3 lookOffset = new Vector3(0f, 0.5f, 0f);

    #region FUNCTIONS

    /// <summary>
    /// Runs before Start, so the residual object is placed and hidden before any state or
    /// checkpoint logic can touch it.
    /// </summary>
    private void Awake()
    {
        //Cuidado: estou supondo que o obj do shader é filho do object
        if (residualObject != null) {

            if (instantiateResidualObj) {
                // Instantiate with a parent makes the copy a child; the field then points at the
                // copy, not the prefab.
                residualObject = Instantiate(residualObject, transform);
            }
            else 
            {
                //Se não quer instantiar, tem que ver se o residual já está no cenário e sem pai
                IResidual res = residualObject.GetComponent<IResidual>();
                if(res != null) {
                    res.ConfigureResidual();
                }

                // Records where a pre-placed residual object came from before it is reparented
                // under the enemy.
                residualParent = residualObject.transform.parent;
                residualRotation = residualObject.transform.rotation;
                residualObject.transform.SetParent(transform);
            }

            residualObject.transform.localPosition = Vector3.up * 0.5f;
            residualObject.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters: the agent must be fetched before the patterns' Setup and before ChangeState,
    /// because the patrol state's EnterState writes agent.speed. The three FX prefabs are
    /// instantiated unconditionally.
    /// </summary>
    public void Start()
    {
        fxResidualParticle = Instantiate(fxResidualParticlePrefab, transform).GetComponent<ParticleSystem>();
        fxHitParticle = Instantiate(fxHitParticlePrefab, transform).GetComponent<ParticleSystem>();
        fxDefendHitParticle = Instantiate(fxDefendHitParticlePrefab, transform).GetComponent<ParticleSystem>();

        agent = GetComponent<NavMeshAgent>();
        patrolPattern = GetComponent<PatrolPattern>();
        chasePattern = GetComponent<ChasePattern>();
        alertPattern = GetComponent<AlertPattern>();
        attackPattern = GetComponent<AttackPattern>();
        
        if (patrolPattern != null) patrolPattern.Setup(agent);
        if (chasePattern != null) chasePattern.Setup(agent);
        if (alertPattern != null) alertPattern.Setup(agent);
        if (attackPattern != null) attackPattern.Setup(agent);

        //Iniciar estados
        SetupStates(this, new State<EnemyMachine>[] { patrolState, chaseState, attackState, defendState, alertState, attractedState, vulnerableState, damageState, deadState, dizzyState });
        ChangeState(patrolState);

        // With canBecomeInvincible false the enemy starts vulnerable to ground slams; otherwise it
        // starts protected.
        isVulnerable = !canBecomeInvincible;
        onToggleAttack.Invoke(false);
        startCanAttack = canAttack;

        if (canBeAttracted) {
            SharedManager.attractables.Add(this);
        }

        if (subscribeToCheckpoint) {
            CheckpointManager.main.CheckForActives += CheckDeath;
        }

        // Random.value lies in [0,1], so the offset spans plus or minus half the variation;
        // chaseSpeed 2.2 with variation 0.3 ends between 2.05 and 2.35.
        chaseSpeed += (Random.value - 0.5f) * chaseSpeedVariation;
        patrolSpeed += (Random.value - 0.5f) * patrolSpeedVariation;
        // Static events outlive this object, so OnDestroy must remove these same handlers.
        GameMaster.OnFreezePlayer += Freeze;
        GameMaster.OnUnfreezePlayer += Unfreeze;
        GameMaster.VanishAllEnemies += Vanish;
    }

    /// <summary>
    /// Uses the same subscribeToCheckpoint flag as Start so it only unsubscribes what was
    /// subscribed; List.Remove on the attractables list just returns false if the enemy was never
    /// added.
    /// </summary>
    private void OnDestroy()
    {
        if (subscribeToCheckpoint) {
            CheckpointManager.main.CheckForActives -= CheckDeath;
        }

        GameMaster.OnFreezePlayer -= Freeze;
        GameMaster.OnUnfreezePlayer -= Unfreeze;
        GameMaster.VanishAllEnemies -= Vanish;
        SharedManager.attractables.Remove(this);
    }

    //O Update do enemy age como uma máquina de estados
    private void Update()
    {
        // Outside play and secPlayer the agent is told to stay put and the speed parameter zeroed
        // every frame, and no state logic runs.
        if (GameMaster.main.state != _GameState.play && GameMaster.main.state != _GameState.secPlayer)
        {
            agent.SetDestination(transform.position);
            anim.SetFloat("speed", 0f);
            return;
        }

        currentState.UpdateState();
    }

    /// <summary>
    /// Runs after animation so the head and chest overrides replace the animated pose for this
    /// frame. Aiming happens only while chasing a known target; otherwise the cached aim resets to
    /// straight ahead.
    /// </summary>
    private void LateUpdate()
    {
        if (activeTarget == null || headBone == null || currentState != chaseState) {
            lastHeadBoneForward = Vector3.forward;
            return;
        }

        // For the default 70 degrees these are about 0.342 and 0.940, the forward and sideways
        // components of the cone's edge.
        float minCosine = Mathf.Cos(maxLookAngle * Mathf.Deg2Rad);
        float minSin    = Mathf.Sin(maxLookAngle * Mathf.Deg2Rad);
        
        Vector3 target = (activeTarget.position - headBone.position) + lookOffset;
        target.Normalize();
        // Converts the world direction into the enemy's local space so the cone test is simply the
        // z component.
        Vector3 localTarget = Quaternion.Inverse(transform.rotation) * target;

        // Targets outside the cone are clamped to its edge on the same side, flattened to
        // horizontal: at 70 degrees a target behind-right becomes (0.940, 0, 0.342).
        if(localTarget.z < minCosine) {
            localTarget.z = minCosine;
            localTarget.x = localTarget.x > 0 ? minSin : -minSin;
            localTarget.y = 0;
        }
        
        // With headMoveSpeed 12 at 60 fps the factor is 0.2, covering a fifth of the remaining gap
        // each frame; Vector3.Lerp clamps the factor to 1 on very slow frames.
        localTarget = Vector3.Lerp(lastHeadBoneForward, localTarget, Time.deltaTime*headMoveSpeed);

        Quaternion headRotation = Quaternion.LookRotation(localTarget, transform.up);

        // Appends the bone-axis correction so the bone's own aiming axis, not its +Z, ends up on
        // the target.
        headRotation = headRotation * Quaternion.FromToRotation(Vector3.forward, headBoneAxis);

        if (chestBone != null) 
        {
            // Adds half of the head's rotation on top of the chest's animated rotation, spreading
            // the turn over both bones.
            chestBone.rotation = chestBone.rotation * Quaternion.Lerp(Quaternion.identity, headRotation, 0.5f);
        }

        // The head rotation was built in local space, so the enemy's rotation is applied to turn
        // it into world space.
        headBone.rotation = transform.rotation * headRotation;
        // Caches the aim before the axis correction; the next frame's lerp starts from here.
        lastHeadBoneForward = localTarget.normalized;
    }

    /// <summary>
    /// Same game-state gate as Update, but without halting the agent.
    /// </summary>
    private void FixedUpdate()
    {
        if (GameMaster.main.state != _GameState.play && GameMaster.main.state != _GameState.secPlayer)
        {
            return;
        }

        currentState.FixedUpdateState();
    }

    /// <summary>
    /// Tracks every walkable-area trigger entered; the Contains check keeps duplicates out of the
    /// list.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        //Se não tem area caminhável, nao faz nada
        if (mainWalkableArea == null)
            return;

        if (!other.CompareTag("EnemyWalkableArea"))
            return;

        if (!walkableAreaList.Contains(other))
            walkableAreaList.Add(other);
    }

    /// <summary>
    /// When the last walkable area is left, the enemy is blinded for 1.2 s so patrol cannot
    /// immediately resume chasing, then sent toward the main area. The destination is set after
    /// ChangeState because the chase and patrol exits reset the destination to the current
    /// position.
    /// </summary>
    protected virtual void OnTriggerExit(Collider other)
    {
        //Se não tem area caminhável, nao faz nada
        if (mainWalkableArea == null)
            return;

        if (!other.CompareTag("EnemyWalkableArea"))
            return;

        if (walkableAreaList.Contains(other))
            walkableAreaList.Remove(other);

        if (walkableAreaList.Count == 0)
        {
            blindTime = Time.time + 1.2f;
            ChangeState(patrolState);
            agent.SetDestination(mainWalkableArea.transform.position);
        }
    }

    /// <summary>
    /// Same return to the main area as OnTriggerExit, without the blind period.
    /// </summary>
    void BackToWalkableArea()
    {
        if (mainWalkableArea == null)
            return;

        ChangeState(patrolState);
        agent.SetDestination(mainWalkableArea.transform.position);
    }

    public void SetInvincibility(bool invincible)
    {
        // With canBecomeInvincible true this is always false; with it false,
        // SetInvincibility(false) makes the enemy vulnerable and SetInvincibility(true) does not.
        isVulnerable = !invincible && !canBecomeInvincible;
    }

    /// <summary>
    /// Calcula a posição do jogador comparado com o enemy.
    /// </summary>
    public float GetTargetSqrDistance()
    {
        // Infinity makes every "closer than" test fail and every "farther than" test pass, so a
        // missing target reads as out of range.
        if (activeTarget == null) return float.PositiveInfinity;

        return (activeTarget.position - transform.position).sqrMagnitude;
    }

    /// <summary>
    /// Tests one player per call, acquiring, keeping or switching the target, and returns whether a
    /// target is still held, which can stay true for up to chaseMaxIdleTime after sight is lost.
    /// </summary>
    public bool CanSeeTarget(float sight)
    {
        // A target no longer in the players list is dropped before anything else.
        if(activeTarget != null && !SharedManager.players.Contains(activeTarget)) {
            activeTarget = null; //Target invalido
        }

        if (SharedManager.players.Count <= 0) return false;

        // Post-increment advances the cursor; with two players successive calls test 0, 1, 0, 1,
        // and the reset also recovers if the list shrank.
        int id = targetCheckIndex++;
        if(id >= SharedManager.players.Count) {
            targetCheckIndex = id = 0;
        }

        Vector3 dir = SharedManager.players[id].position - transform.position;

        // The ray starts at eye height but uses the pivot-to-player direction and length; sight
        // counts as clear when nothing on sightObstacleLayer is hit.
        bool didSee = !Physics.Raycast(transform.position + Vector3.up * sightPointHeight, dir, dir.magnitude, sightObstacleLayer);

        dir.Normalize();
        
        if(debug) {
            // Green for a clear ray, yellow for a blocked ray to the current target while still
            // remembered, red otherwise.
            Debug.DrawRay(transform.position + Vector3.up * sightPointHeight, dir * patrolMinDistance, didSee ? Color.green : (activeTarget == SharedManager.players[id] && willForgetOn > Time.time) ? Color.yellow : Color.red);
        }

        if(didSee && Vector3.Dot(transform.forward, dir) > sight)
        {
            if(activeTarget == null) {
                activeTarget = SharedManager.players[id];
                if(chasePattern != null)
                    chasePattern.SetTarget(activeTarget);
                willForgetOn = Time.time + chaseMaxIdleTime;
                return true;
            }
            else if(activeTarget == SharedManager.players[id]) {
                willForgetOn = Time.time + chaseMaxIdleTime;
                return true;
            }
            else if((activeTarget.position - transform.position).sqrMagnitude > (dir = SharedManager.players[id].position - transform.position).sqrMagnitude) {
                activeTarget = SharedManager.players[id];
                if(chasePattern != null)
                    chasePattern.SetTarget(activeTarget);
                willForgetOn = Time.time + chaseMaxIdleTime;
                return true;
            }
        }

        // Reached when the tested player was not confirmed; the target survives until willForgetOn
        // passes.
        if(willForgetOn < Time.time) {
            activeTarget = null;
        }

        return activeTarget != null;
    }

    /// <summary>
    /// Retorana true se o jogador estiver acima e proximo o suficiente para entrar no estado de defesa.
    /// </summary>
    public bool PlayerIsAboveHead {
        // Same test the chase state performs inline: within defendStartDistance, defending
        // allowed, and the target more than 0.5 above the enemy's pivot.
        get {
            if (activeTarget == null) return false;
            
            Vector3 v = activeTarget.position - transform.position;

            float height = activeTarget.position.y - transform.position.y;

            return v.sqrMagnitude < defendStartDistance * defendStartDistance && 
                    canDefend &&
                    height > 0.5f;
        }
    }

    /// <summary>
    /// Collects IKillable components from colliders in attackRange, then hands them to
    /// OnAttackCallback, which does nothing here; the sound plays only when an event path is set.
    /// </summary>
    protected void Attack () {
        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, attackRange, attackResult, attackLayer);

        ikillables.Clear ();
        for (int i = 0; i < hitCount; i++) {
            IKillable killable = attackResult[i].GetComponent<IKillable> ();

            if (killable != null) {
                ikillables.Add (killable);
            }
        }

        OnAttackCallback();

        if (sfx_Attack.Equals(string.Empty) == false)
        {
            RuntimeManager.PlayOneShot(sfx_Attack, transform.position);
        }
    }

    /// <summary>
    /// Plays the vanish event with no empty-path check.
    /// </summary>
    public void PlayVanishSfx()
    {
        RuntimeManager.PlayOneShot(sfx_Vanish, transform.position);
    }

    #endregion

    #region INTERFACE IMPLEMENTATIONS

    /// <summary>
    /// The damage amount and direction are not used; an accepted hit always goes through
    /// OnReceiveDamageFromIKillable. A hit at t = 10 blocks all hits until t = 10.5 with the
    /// default interval.
    /// </summary>
    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {
        if (lastDamage > Time.time)
            return;

        OnReceiveDamageFromIKillable(kind);
        lastDamage = Time.time + receiveDamageMinInterval;
    }

    /// <summary>
    /// Shares lastDamage with ApplyDamage, so a slam right after a hit is ignored too.
    /// </summary>
    public void Press(IKillable attackOwner)
    {
        if (lastDamage > Time.time)
            return;

        OnReceiveDamageFromGroundSlam(attackOwner);
        lastDamage = Time.time + receiveDamageMinInterval;
    }

    /// <summary>
    /// Only a living, active enemy that is patrolling can be pulled into the attracted state.
    /// </summary>
    public void OnAttract(Transform obj)
    {
        if (!canBeAttracted)
            return;

        if (isDead || !this.gameObject.activeInHierarchy)
            return;

        if (currentState != patrolState)
            return;

        attractObj = obj;
        ChangeState(attractedState);
    }

    //Termina o attract e chama o alert, por padrão
    public void EndAttraction()
    {
        if (!canBeAttracted)
            return;

        if (isDead)
            return;

        if (currentState != attractedState)
            return;

        ChangeState(alertState);
    }

    public Vector3 GetPosition()
    {
        return this.transform.position;
    }

    /// <summary>
    /// A máquina reage de acordo com o tipo de dano que recebeu.
    /// </summary>
    public virtual void OnReceiveDamageFromIKillable(ObjectKind kind)
    {
        Debug.Log("Received Damage from IKillable"); 
        Health -= 1;

        if (Health <= 0)
        {
            ChangeState(deadState);
            return;
        }

        if (canBecomeInvincible)
        {
            ChangeState(vulnerableState);
        }
        else
        {
            ChangeState(damageState);
        }
    }

    /// <summary>
    /// A hurtOnTouch enemy counter-attacks the slammer and takes no damage; otherwise damage
    /// applies only while isVulnerable.
    /// </summary>
    public virtual void OnReceiveDamageFromGroundSlam(IKillable attackOwner)
    {
        if (hurtOnTouch) 
        {
            attackOwner.ApplyDamage(1, Vector3.zero, ObjectKind.counterAttack);
            return;
        }

        if (!isVulnerable)
            return;

        Health -= 1;

        if (Health <= 0)
        {
            ChangeState(deadState);
            return;
        }

        ChangeState(damageState);
    }

    /// <summary>
    /// Chamado quando a ação de ataque é respondida
    /// </summary>
    public virtual void OnAttackCallback() {}

    /// <summary>
    /// Freeze this enemy while player is in pause state
    /// </summary>
    public virtual void Freeze()
    {
        // Skips dead enemies and disabled agents, since setting isStopped on an inactive agent is
        // not allowed.
        if (isDead || !agent.isActiveAndEnabled)
            return;

        agent.isStopped = true;
        canAttack = false;
    }

    /// <summary>
    /// Unfreeze this enemy while player is in game state
    /// </summary>
    public virtual void Unfreeze()
    {
        if (isDead || !agent.isActiveAndEnabled)
            return;

        agent.isStopped = false;
        // Restores the Start value, so any change to canAttack made while frozen is discarded.
        canAttack = startCanAttack;
    }

    /// <summary>
    /// Vanish this enemy
    /// </summary>
    public virtual void Vanish()
    {
        // Routes vanishing through the dead state like a kill.
        ChangeState(deadState);
    }

    /// <summary>
    /// Reseta a posição e estado inicial do inimigo no checkpoint.
    /// </summary>
    public void CheckDeath()
    {

        if (isDead)
        {
            return;
        }

        CheckpointManager.main.OnReload_Temporary += RestoreEnemy;

        checkpointPosition = transform.position;
        checkpointRotation = transform.rotation;
        checkpointHealth = health;
    }

    public void Restore()
    {
        RestoreEnemy();
    }

    /// <summary>
    /// Reverses death: clears isDead, reapplies the checkpoint snapshot, re-enables animator,
    /// agent, collider and this component, rehides the residual object under the enemy and
    /// re-enters patrol.
    /// </summary>
    public void RestoreEnemy()
    {
        isDead = false;

        transform.position = checkpointPosition;
        transform.rotation = checkpointRotation;
        health = checkpointHealth;

        anim.enabled = true;
        // Rebind resets the Animator to its default pose, done only when its object is active.
        if (anim.gameObject.activeInHierarchy)
        {
            anim.SetBool("isDead", false);
            anim.Rebind();
        }
        agent.enabled = true;
        GetComponent<Collider>().enabled = true;
        enabled = true;

        if (residualObject != null)
        {
            IRestorable res = residualObject.GetComponent<IRestorable>();
            if (res != null) 
            {
                res.Restore();
            }

            if (residualObject.transform.parent != transform) 
            {
                residualObject.transform.SetParent(transform);
            }

            residualObject.transform.localPosition = Vector3.up * 0.5f;
            residualObject.SetActive(false);
        }

        onRestoreEvent.Invoke();
        ChangeState(patrolState);
    }

    /// <summary>
    /// Both parameters are ignored; any jump on the enemy plays the reaction and puts it on alert.
    /// </summary>
    public virtual void OnReceiveJump(Transform j_transform = null, IKillable j_killable = null)
    {
        anim.SetTrigger("receiveJump");
        ChangeState(alertState);
    }

    #endregion
}
