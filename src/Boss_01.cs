/*
 * A boss driven by a state machine. Start caches components, pools five bombs, registers twelve
 * states and enters the static state; after that, Update, FixedUpdate and OnTriggerEnter forward
 * to whichever state is current. StartFight either plays the intro shot and dialogue, whose
 * callback begins the fight, or goes straight to running. The public and internal helpers here
 * cover chasing, choosing the next attack, throwing bombs and deflecting them. TakeDamage picks
 * the damage state while pre-health remains, then the vulnerable state while health remains, then
 * death. Checkpoint reload and game over reset or end the fight through delegates subscribed in
 * Start and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using FMOD.Studio;
using Random = UnityEngine.Random;

public class Boss_01 : StateMachine<Boss_01>, IKillable, IPressable, IRestorable
{

    [SerializeField] private GameObject mushroomPrefab;
    /// <summary>
    /// This is a bit mask. Damage and deflections are accepted only from kinds that share at least
    /// one bit with it.
    /// </summary>
    [EnumFlag] public ObjectKind receiveDamageFrom;

    public Transform throwPoint;
    public Transform arenaMidPoint;
    [Header("•Colliders")]
    [SerializeField] private Collider damageCollider;
    public Collider defaultCollider;
    public GameObject attackColliders;
    
    [Header("•Health")]
    public int startPreHealth = 5;
    [SerializeField] private int startHealth = 3;
    
    public float damageRecoveryTime = 3f;

    public float vulnerableRecoveryTime = 6f;
    
    [Header("•Behaviour")]
    
    [SerializeField] private Vector2 runSpeedVariation = new Vector2(2f, 2.6f);
    /// <summary>
    /// This is the fraction of the remaining turn toward the player applied on each ChasePlayer
    /// call.
    /// </summary>
    [Range(0,1f)] [SerializeField] private float turnFactor = .2f;
    public Vector2 chasingTimeVariation = new Vector2(3f, 5f);
    
    public float wanderTime = 2f;
    
    public float deflectTime = .8f;
    
    [Header("•Attack 01 - Claws")]
    public float attack01Distance = 3f;
    public float attack01Range = 3f;
    public float attack01Radius = 3f;
    /// <summary>
    /// This is the minimum dot product between the boss's facing and the flat player direction for
    /// ReachPlayer to count the player as seen. A value of 0.7 is about a 45-degree half-angle.
    /// </summary>
    [Range(1f,0f)] public float attack01Sight = .7f;
    public int attack01Damage = 1;
    public Vector2 attack01RecoveryTimeVariation = new Vector2(6f, 3f);

    [Header("•Attack 02 - Bombs")]
    public float attack02MinDistance = 3f;
    public float attack02MaxDistance = 15f;
    public float attack02PositionPrediction = 20f;
    public Vector2 attack02TimesVariation = new Vector2(3f, 6f);
    public Vector2 attack02IntervalVariation = new Vector2(2f, 1f);
    public float stepBackSize = 6f;
    public float throwAngle = 45f;

    [Space(32)]
    [Header("•Extra Attacks")]
    [SerializeField] internal bool useExtra;
    
    [Header("•Stomp Attack")]
    [SerializeField] internal Vector2 stompMoveTime = new Vector2(1.6f, 1.2f);
    [SerializeField] internal Vector2 stompEscapeTime = new Vector2(0.7f, 0.4f);
    [SerializeField] internal Vector2 stompAttacks = new Vector2(1, 3);
    [SerializeField] internal float stompRadius = 2;
    [SerializeField] internal float stompRecoveryTime = .2f;
    [SerializeField] internal GameObject shadow;

    [SerializeField] internal Vector2 rollAttacks = new Vector2(1, 3);
    [SerializeField] internal float rollMinDistance = 2;
    [SerializeField] internal float rollMoveSize = 8;
    [SerializeField] internal float rollRecoveryTime = 1;
    [SerializeField] internal Vector2 rollMoveTime = new Vector2(0.9f,0.7f);
    [SerializeField] internal AnimationCurve rollCurve = new AnimationCurve(new Keyframe(0,0),new Keyframe(1,1));
    [SerializeField] internal AnimationCurve rollSpeed = new AnimationCurve(new Keyframe(0,0),new Keyframe(1,1));
    [SerializeField] internal float rollSpeedMax = 12;
    [SerializeField] internal float rollSpeedMin = 2;
    [SerializeField] internal float rollTurnMax = 360;
    [SerializeField] internal float rollTurnMin = 60;
    [SerializeField] internal float rollChaseTime = 5;
    [SerializeField] internal float rollTurnDistance = 5;
    [Header("•Rolling Attack")]
    [SerializeField] internal GameObject rollingShellTrigger;
    [SerializeField] internal LayerMask groundLayer;

    /// <summary>
    /// NextAttack reads this when useExtra is on to pick the following state. It starts as none.
    /// </summary>
    [SerializeField] internal M_AttackState lastAttack = M_AttackState.none;
    
    // VFX
    [Header("•VFXs")] 
    [SerializeField] internal ParticleSystem fxAttack;
    [SerializeField] internal ParticleSystem fxJump;
    [SerializeField] internal ParticleSystem fxStomp;
    [SerializeField] internal List<ParticleSystem> fxStompCracks;
    [SerializeField] internal ParticleSystem fxRoll;
    [SerializeField] internal ParticleSystem fxDissolveLights;
    [SerializeField] internal ParticleSystem fxDissolveExplosion;
    [SerializeField] internal GameObject artObject;
    
    // FMOD
    [EventRef] public string sfx_Attack = string.Empty;
    [EventRef] public string sfx_Ouch = string.Empty;
    [EventRef] public string sfx_Talking = string.Empty;
    [EventRef] public string sfx_Yelling = string.Empty;
    [EventRef] public string sfx_Laugh = string.Empty;
    [EventRef] [SerializeField] internal string sfx_Deathtalking = string.Empty;
    [EventRef] [SerializeField] internal string sfx_chargingLight = string.Empty;
    [EventRef] [SerializeField] internal string sfx_Explosion = string.Empty;
    [Header("FMOD Sounds")]
    [EventRef] public string bgm_BossMusic;
    /// <summary>
    /// The music instance is created in Start, started and stopped by StartBossMusic and
    /// StopBossMusic, and released in OnDestroy.
    /// </summary>
    private EventInstance e_bossMusic;
    
    // Cameras
    [Header("•Cameras")] 
    [SerializeField] private CameraPoint cameraIntro;
    [SerializeField] private CameraPoint cameraDefeat;
    [SerializeField] private Transform cameraDefeatPivot;
    

    // Dialogues
    [Header("•Dialogues")]
    [SerializeField] private DialogueRoot dialogueIntro;
    [SerializeField] private DialogueRoot dialogueDefeat;
    
    // Events
    [Header("•Events")]
    public UnityEvent onStartFightEvent;
    public UnityEvent onEnterVulnerableEvent;
    public UnityEvent onExitVulnerableEvent;
    public UnityEvent onEnterDeathEvent;
    public UnityEvent afterBossDeathEvent;
    public UnityEvent onRestoreEvent;

    internal PlayerMaster player;

    public bool wasIntroduced = false;
    public bool isFighting = false;
    public bool defeated = false;

    /// <summary>
    /// This pool is filled once in Start and cycled by GetAmmo.
    /// </summary>
    private List<GameObject> ammo = new List<GameObject>();
    private Vector3 startPosition;
    private Quaternion startRotation;
    public int dynPreHealth;
    public int dynHealth;

    internal Rigidbody rb;
    internal Animator anim;
    /// <summary>
    /// The counter is incremented before each use, so the first throw takes index 1, not 0.
    /// </summary>
    private int ammoRow = 0;
    internal Vector3 targetPoint;
    /// <summary>
    /// DeflectMushroom sets this to the current time plus deflectTime.
    /// </summary>
    internal float lastDeflect;

    internal Boss01_StaticState staticState = new Boss01_StaticState();
    internal Boss01_IntroState introState = new Boss01_IntroState();
    internal Boss01_IdleState idleState = new Boss01_IdleState();
    internal Boss01_RunState runState = new Boss01_RunState();
    internal Boss01_Attack01 attack01State = new Boss01_Attack01();
    internal Boss01_Attack02 attack02State = new Boss01_Attack02();
    internal Boss01_DamageState damageState = new Boss01_DamageState();
    internal Boss01_VulnerableState vulnerableState = new Boss01_VulnerableState();
    internal Boss01_DeathState deathState = new Boss01_DeathState();
    internal Boss01_VictoryState victoryState = new Boss01_VictoryState();
    internal Boss01_Attack03 attack03State = new Boss01_Attack03();
    internal Boss01_Attack04 attack04State = new Boss01_Attack04();
    internal bool lastAttackSuccessed = false;

    // ------------
    void Start()
    {
        dynPreHealth = startPreHealth;
        dynHealth = startHealth;
        startPosition = transform.position;
        startRotation = transform.rotation;

        if (rollingShellTrigger != null) rollingShellTrigger.SetActive(false);
        if (shadow != null) shadow.SetActive(false);
        
        // A Player-tagged object carrying PlayerMaster must exist when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMaster>();
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();

        // Five bombs are created under this object's parent, hidden, and have canReborn cleared.
        // ThrowMushroom reuses them in turn.
        for (int i = 0; i < 5; i++)
        {
            var obj = Instantiate(mushroomPrefab, transform.parent);
            ammo.Add(obj);
            obj.gameObject.SetActive(false);
            obj.GetComponent<GrabbableTimeBomb>().canReborn = false;
        }
        
        // CheckBossDefeat hooks Restore to the next reload unless the boss is defeated.
        // GameOverCallback ends an ongoing fight.
        CheckpointManager.main.CheckForActives += CheckBossDefeat;
        GameMaster.GameOverDelegate += GameOverCallback;
        
        SetupStates(this, new State<Boss_01>[]
        {
            staticState, introState, idleState, runState, attack01State, attack02State,
            attack03State, attack04State, damageState, vulnerableState, deathState, victoryState
        });
        // The boss waits in the static state until StartFight is called.
        ChangeState(staticState
            );
        e_bossMusic = RuntimeManager.CreateInstance(bgm_BossMusic);
    }

    private void OnDestroy()
    {
        CheckpointManager.main.CheckForActives -= CheckBossDefeat;
        GameMaster.GameOverDelegate -= GameOverCallback;
        e_bossMusic.release();
    }

    // ------------
    void Update()
    {
        currentState.UpdateState();
    }

    void FixedUpdate()
    {
        currentState.FixedUpdateState();
    }

    void OnTriggerEnter(Collider other)
    {
        currentState.OnTriggerEnter(other);
    }
    
    // ------------
    public void DeflectMushroom(GrabbableTimeBomb obj)
    {
        // Bombs whose kind shares no bit with receiveDamageFrom pass through untouched.
        if ((obj.GetKind() & receiveDamageFrom) == 0) return;
        
        // This stamps the deflect time.
        lastDeflect = Time.time + deflectTime;
        
        var forceDir = obj.transform.position - transform.position;
        // The code picks the boss's right or left depending on which side the bomb is on, then
        // tilts it up. A side of (1,0,0) becomes (1,0.5,0).
        var side =  Vector3.Dot(transform.right,forceDir)>0 ? transform.right : -transform.right;
        side.y = .5f;
        
        Rigidbody rgBody = obj.GetComponent<Rigidbody>();
        rgBody.isKinematic = false;
        rgBody.useGravity = true;
        var speed = rgBody.velocity;
        var currentSpeed = speed.magnitude;
        speed = speed.normalized + side * 2f;
        // A fast bomb keeps its speed but is turned toward the side. For example, a velocity of
        // (0,0,-12) gives (0,0,-1)+(2,1,0) = (2,1,-1), which is rescaled to length 12. A bomb at
        // speed 10 or slower instead gets an impulse of side times 10 added to its motion.
        if (currentSpeed>10f)
        {
            speed = speed.normalized * currentSpeed;
            rgBody.velocity = speed;
        }
        else
        {
            speed = side*10f;
            rgBody.AddForce(speed, ForceMode.Impulse);
        }
        
        // A positive dot product means the bomb is on the boss's right, which plays deflect_l;
        // otherwise deflect_r plays.
        anim.SetTrigger(Vector3.Dot(transform.right,forceDir)>0 ? "deflect_l":"deflect_r");
        // new Vector3() is the world origin, so this sound plays there, not at the boss.
        RuntimeManager.PlayOneShot(sfx_Talking, new Vector3());
    }

    public void SetDamageCollider(bool value)
    {
        damageCollider.enabled = value;
    }

    public void SetBossAlreadyDefeated()
    {
        // This also unhooks Restore, so later reloads do not reset the boss.
        defeated = true;
        CheckpointManager.main.OnReload_Temporary -= Restore;
    }

    void CheckBossDefeat()
    {
        Debug.Log("Boss: CheckBossDefeat()");
        // Once defeated, no reload hook is added.
        if (defeated) return;
        CheckpointManager.main.OnReload_Temporary += Restore;
    }

    void GameOverCallback()
    {
        Debug.Log("Boss01: GameOverCallback()");
        // Game over only matters mid-fight; otherwise the boss stays in its current state.
        if (!isFighting) return;        
        
        ChangeState(victoryState);
    }

    public void StartFight()
    {
        // Calls made while a fight is running are ignored.
        if (isFighting) return;
        
        // The first call plays the intro camera and dialogue, with IntroCallback passed as the
        // dialogue callback. Later calls, for example after a reload, skip straight to running.
        if (!wasIntroduced)
        {
            cameraIntro.StartShot();
            DialogueManager.main.StartDialogue(dialogueIntro, IntroCallback);
            ChangeState(introState);
        }
        else
        {
            ChangeState(runState);
            isFighting = true;
            StartBossMusic();
            onStartFightEvent.Invoke();
            Singleton<GameMaster>.main.ShowScreenTitle(Lang.GetString("boss01_name").ToUpper(), 3.5f);
        }
        
        // The camera target is added on both paths. RestartBoss and the two ending coroutines
        // remove it.
        Singleton<CameraView>.main.AddCameraTarget(transform);
    }
    
    public void IntroCallback()
    {
        // Setting this flag makes later StartFight calls skip the intro.
        wasIntroduced = true;
        
        CameraSystemManager.main.GetActiveCamera().EndShot(true);
        
        ChangeState(runState);
        isFighting = true;
        
        StartBossMusic();
        onStartFightEvent.Invoke();
        Singleton<GameMaster>.main.ShowScreenTitle(Lang.GetString("boss01_name").ToUpper(), 3.5f);
    }
    
    void StartBossMusic()
    {
        Singleton<AudioManager>.main.SetBattleSnapshot(true);
        e_bossMusic.start();
    }

    void StopBossMusic()
    {
        e_bossMusic.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        Singleton<AudioManager>.main.SetBattleSnapshot(false);
    }


    void RestartBoss()
    {
        // The object is reactivated so the coroutine below can run. The later check still guards
        // the case where an inactive parent keeps it out of the hierarchy.
        if (!gameObject.activeInHierarchy) gameObject.SetActive(true);
        ChangeState(staticState);
        dynPreHealth = startPreHealth;
        dynHealth = startHealth;
        
        // The boss returns to the position and rotation recorded in Start.
        transform.position = startPosition;
        transform.rotation = startRotation;
        
        isFighting = false;
        Singleton<CameraView>.main.RemoveCameraTarget(transform);
        if (gameObject.activeInHierarchy) StartCoroutine(RestartBossIEnum());
        StopBossMusic();
    }

    IEnumerator RestartBossIEnum()
    {
        yield return null; // wait a frame so everything else will be already restored
        onRestoreEvent.Invoke();
    }

    public void ChasePlayer()
    {
        var playerDirection = player.transform.position-transform.position;
        playerDirection.y = 0;
        playerDirection.Normalize();
        
        // Speed goes from runSpeedVariation.y at zero pre-health to x at full pre-health. With the
        // defaults and 2 of 5 pre-health, t = 0.4 gives 2.6 + (2 - 2.6) * 0.4 = 2.36. The float
        // cast avoids integer division.
        var speed = Mathf.Lerp(runSpeedVariation.y,runSpeedVariation.x,(float)dynPreHealth/startPreHealth);
        // The step is scaled by fixedDeltaTime, so each call moves one physics step's worth.
        rb.MovePosition(transform.position+playerDirection*speed*Time.fixedDeltaTime);
        rb.MoveRotation(Quaternion.Lerp(rb.rotation,Quaternion.LookRotation(playerDirection),turnFactor));
        // The animator value is the speed relative to y, so 2.36 gives about 0.91.
        anim.SetFloat("speed",speed/runSpeedVariation.y);
    }

    public void ChooseAttack()
    {
        // if too far, then attack again
        if (GetPlayerSqrDistance() > attack01Range*attack01Range)
        {
            NextAttack();
        }
        // else guard
        else
        {
            ChangeState(idleState);
        }
    }

    internal void NextAttack()
    {
        // Without extras, every follow-up is the bomb attack.
        if (!useExtra)
        {
            ChangeState(attack02State);
        }
        else
        {
            // With extras, claws leads to attack03State, stomp to attack04State, roll to
            // attack02State, and bombs to runState. none matches no case, so no state change
            // happens.
            switch (lastAttack)
            {
                case M_AttackState.claws:
                    ChangeState(attack03State);
                    break;
                case M_AttackState.stomp:
                    ChangeState(attack04State);
                    break;
                case M_AttackState.roll:
                    ChangeState(attack02State);
                    break;
                case M_AttackState.bombs:
                    ChangeState(runState);
                    break;
            }
        }
    }

    public float GetPlayerSqrDistance()
    {
        return (player.transform.position - transform.position).sqrMagnitude;
    }

    public Vector3 GetPlayerFlatDirection()
    {
        var direction = player.transform.position - transform.position;
        direction.y = 0;
        direction.Normalize();
        return direction;
    }

    public bool ReachPlayer(float minDistance)
    {
        // PITAGORAS
        var direction = player.transform.position - transform.position;
        // Comparing squared lengths avoids a square root. The range test uses the full 3D
        // distance, height included.
        var inRange = direction.sqrMagnitude < minDistance*minDistance;
        // Within one unit, the player counts as reached regardless of facing.
        var reach = direction.sqrMagnitude < 1;

        direction.y = 0f;
        direction.Normalize();
        // The facing test uses the flattened direction against attack01Sight.
        var sees = Vector3.Dot(transform.forward, direction) > attack01Sight;

        return (sees && inRange) || reach;
    }

    public void Attack()
    {
        attack01State.attacked = true;
        //anim plays the attack animation, and after the sword move the damage are applied
    }
    
    public void JumpFX()
    {
        fxJump.Play();
    }

    public void ThrowMushroom()
    {
        var gravityAccel = Physics.gravity.y;
        var angleTan = Mathf.Tan(throwAngle * Mathf.Deg2Rad);
        var strait = targetPoint-throwPoint.position;
        strait.y = 0;
        
        var mush = GetAmmo();
        mush.SetActive(true);
        // Each throw reuses a pooled bomb, calling Restore on it before it is repositioned and
        // launched.
        mush.GetComponent<IRestorable>().Restore();
        Rigidbody rgBody = mush.GetComponent<Rigidbody>();
        rgBody.useGravity = true;
        mush.transform.position = throwPoint.position;

        Vector3 force;
        // Horizontal distance as yd and yhd as the height difference.
        var yd = strait.magnitude;
        var yhd = targetPoint.y - throwPoint.position.y;
        // vo is the horizontal launch speed and yo = vo times tan(throwAngle) is the vertical one.
        // Gravity is negative, so the root has a real value only while yhd < yd times tan. At 45
        // degrees with yd = 10 and yhd = 0, vo = sqrt(-9.81 * 100 / (2 * -10)) ≈ 7.0, and the bomb
        // lands after about 1.43 s.
        var vo = Mathf.Sqrt(gravityAccel*yd*yd/(2 * (yhd - yd * angleTan)));
        var yo = angleTan * vo;
        var sup = new Vector3(0,yo,vo);
        // sup is built with z as forward, then rotated to face the flat direction to the target.
        // As an impulse, it equals that velocity only for a body of mass 1.
        force = Quaternion.LookRotation(strait) *sup;
        
        rgBody.AddForce(force,ForceMode.Impulse);
        rgBody.angularVelocity = Vector3.one * 20;
        
        // This ray shows the target point in the Scene view for five seconds.
        Debug.DrawRay(targetPoint,Vector3.up, Color.blue,5f);
    }

    private GameObject GetAmmo()
    {
        ammoRow++;
        // With five bombs, calls return indices 1, 2, 3, 4, 0, 1 and so on, so each bomb is reused
        // every fifth throw.
        return ammo[ammoRow % ammo.Count];
    }


    public void SetRollingMesh(bool value)
    {
        rollingShellTrigger.SetActive(value);
    }

    void TakeDamage()
    {
        // This method only picks a state and lowers no counter. The order of checks makes
        // pre-health the first layer and health the second.
        if (dynPreHealth > 0)
        {
            ChangeState(damageState);
        }
        else if (dynHealth > 0)
        {
            ChangeState(vulnerableState);
        }
        else
        {            
            ChangeState(deathState);
        }
    }

    internal void OnDefeat()
    {
        cameraDefeatPivot.rotation = Quaternion.identity;
        cameraDefeat.StartShot();
        DialogueManager.main.StartDialogue(dialogueDefeat, FinalMove);
        
        // Sets the defeatBoss01 bit in the game flags and saves immediately.
        Singleton<GameMaster>.main.LocalGameData.gamebools_01 |= (uint)GameBools01.defeatBoss01;
        Singleton<GameMaster>.main.SaveGameData();
    }
    
    internal void OnDie()
    {
        // The death ending sets the defeatBoss02 bit instead and plays the dissolve sequence
        // rather than a dialogue.
        Singleton<GameMaster>.main.StaticPlayer = true;
        
        cameraDefeatPivot.rotation = Quaternion.identity;
        cameraDefeat.StartShot();
        Singleton<GameMaster>.main.LocalGameData.gamebools_01 |= (uint)GameBools01.defeatBoss02;
        Singleton<GameMaster>.main.SaveGameData();
        StartCoroutine(IEDeathMove());

        // The achievement is skipped when no achievements manager exists.
        if (Singleton<SteamAchievementsManager>.main != null)
            Singleton<SteamAchievementsManager>.main.SetAchievement(Achivevement_SKU.sku_50_boss02);
    }

    void FinalMove()
    {
        // This is called as the defeat dialogue's callback.
        StartCoroutine(IEFinalMove());
    }
    
    IEnumerator IEFinalMove()
    {
        Singleton<GameMaster>.main.StaticPlayer = true;
        anim.SetTrigger("exit");
        RuntimeManager.PlayOneShot(sfx_Laugh, transform.position);
        yield return new WaitForSeconds(2f);
        CameraSystemManager.main.GetActiveCamera().EndShot(true);
        Singleton<CameraView>.main.RemoveCameraTarget(transform);
        
        StopBossMusic();
        afterBossDeathEvent.Invoke();
    }

    #region Ending

    /// <summary>
    /// The sequence runs 4 s of death talk, then 2 s of charging lights, then the explosion hides
    /// artObject and shakes the camera. After 1.8 s more, about 7.8 s in total, the camera and
    /// player control return and afterBossDeathEvent fires.
    /// </summary>
    IEnumerator IEDeathMove()
    {
        StopBossMusic();
        RuntimeManager.PlayOneShot(sfx_Deathtalking, Vector3.zero);
        Singleton<GameMaster>.main.HidePlayer = true;
        yield return new WaitForSeconds(4f);
        fxDissolveLights.Play();
        RuntimeManager.PlayOneShot(sfx_chargingLight, Vector3.zero);
        yield return new WaitForSeconds(2f);
        fxDissolveExplosion.Play();
        fxDissolveLights.Stop(); 
        fxDissolveLights.Clear();
        artObject.SetActive(false);
        RuntimeManager.PlayOneShot(sfx_Explosion, transform.position);
        Singleton<CameraShake>.main.LargeShake(player.transform);
        yield return new WaitForSeconds(1.8f);
        Singleton<CameraView>.main.RemoveCameraTarget(transform);
        CameraSystemManager.main.GetActiveCamera().EndShot(true);
        Singleton<GameMaster>.main.StaticPlayer = false;
        Singleton<GameMaster>.main.HidePlayer = false;
        afterBossDeathEvent.Invoke();
    }

    #endregion
    
    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {
        // Only the kind is checked. Each accepted hit calls TakeDamage once, whatever the damage
        // amount or direction.
        if ((kind & receiveDamageFrom) == 0) return;
        TakeDamage();
    }
    
    public void Press(IKillable attackOwner)
    {
        // Both Press overloads only set vulnerableState.hit, and only while that state is current.
        if(currentState == vulnerableState)
        {
            vulnerableState.hit = true;
        }
    }

    public void Press()
    {
        if(currentState == vulnerableState)
        {
            vulnerableState.hit = true;
        }
    }
    
    public void Restore()
    {
        Debug.Log("Boss01: Restore()");
        // Reload calls this once CheckBossDefeat has hooked it in.
        RestartBoss();
    }
    
    /// <summary>
    /// NextAttack reads these values; none is the starting value.
    /// </summary>
    internal enum M_AttackState
    {
        none, // for first time
        claws,
        stomp,
        bombs,
        roll
    }
}
