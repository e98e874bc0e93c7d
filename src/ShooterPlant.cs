/*
 * Turret plant that surfaces when a tagged player enters its trigger area, turns toward a
 * predicted position of the nearest one, and fires pooled bullets on a looping curve. Trigger
 * callbacks maintain the targets list; Update prunes it, picks the closest target and runs the
 * shoot cycle, while FixedUpdate estimates that target's velocity to place targetFuturePos.
 * Showing and hiding go through SetPlantHidden, which adds a short firing cooldown on surfacing. A
 * mushroom hit takes the plant out for recoveryTime. All plants share one static bullet pool per
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine.SceneManagement;

public class ShooterPlant : MonoBehaviour, IKillable
{
    [HeaderAttribute("•Object Configuration")]
    [SerializeField] private Transform turnableObj = null;
    [SerializeField] private SphereCollider triggerAreaCollider = null;
    [SerializeField] private Collider plantCollider = null;
    [SerializeField] private bool debug = false;

    /// <summary>
    /// Seconds after a mushroom hit before the plant may act again.
    /// </summary>
    [SerializeField] private float recoveryTime = 6;
    /// <summary>
    /// Written to the trigger sphere radius in Start and used to scale aim prediction by distance.
    /// </summary>
    [SerializeField] private float areaRange = 9;
    /// <summary>
    /// Targets closer than this make the plant duck; see the hysteresis in FindClosestTarget.
    /// </summary>
    [SerializeField] private float minTargetDistance = 2;

    [HeaderAttribute("•Bullet/Shoot")]
    [SerializeField] private Transform shootPosition = null;
    [SerializeField] private GameObject bulletPrefab = null;
    [SerializeField, Range(0, 1)] private float cyclePhase = 0;
    [SerializeField] private AnimationCurve shootCycle = new AnimationCurve(new Keyframe[] { new Keyframe(0, .5f), new Keyframe(1, .5f) });
    [SerializeField] private float shootSequenceDuration = 8;

    private bool hasShoot = false;
    private bool isActive = true;
    private Animator anim = null;
    private bool isHidden = false;
    private Coroutine hideCo;

    [HeaderAttribute("•Aim")]
    [SerializeField] private float predictionFactor = 120f;
    [SerializeField] private float predictionVariation = 60f;
    [SerializeField] private LayerMask obstacleMask = default;

    private List<Collider> targets = new List<Collider>();
    private Vector3 vel;
    private Transform activeTarget;
    private Vector3 targetLastPos;
    private Vector3 targetFuturePos;

    private Vector3 refVel;
    private float smoothTime;
    private float currentPredictionFactor;
    /// <summary>
    /// Per-plant Perlin row so plants do not vary their aim in unison.
    /// </summary>
    private float rdmValue;

    private float cooldown;

    [HeaderAttribute("•Visual Effects")]
    [SerializeField] private ParticleSystem fx_earthDust = null;
    [SerializeField] private ParticleSystem fx_shoot = null;
    private CameraShake shake;

    [HeaderAttribute("•Sound Effects")]
    [SerializeField, EventRef] string sfx_ouch = string.Empty;
    [SerializeField, EventRef] string sfx_earthDust = string.Empty;
    [SerializeField, EventRef] string sfx_shoot = string.Empty;

    /// <summary>
    /// Shared by every plant: the first plant to start in a scene creates the pool, and
    /// OnSceneUnload clears it so the next scene builds a fresh one.
    /// </summary>
    static Transform bulletsFolder;
    static List<IBullet> bullets = new List<IBullet>();

    void Start()
    {
        if (bulletsFolder == null)
        {
            bulletsFolder = new GameObject("_Bullets").transform;
            bulletsFolder.localPosition = Vector3.zero;
            bulletsFolder.rotation = Quaternion.identity;

            bullets.Clear();
            for (int i = 0; i < 10; i++)
            {
                // Ten bullets are made up front, all disarmed; GetNextBullet adds more when every
                // one is in use.
                IBullet _bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity, bulletsFolder).GetComponent<IBullet>();
                _bullet.SetBullet(false, transform.position, Quaternion.identity);
                bullets.Add(_bullet);
            }

            // Only the plant that built the pool subscribes, and it unsubscribes itself when a
            // scene unloads.
            SceneManager.sceneUnloaded += OnSceneUnload;
            Debug.Log("[ShooterPlant] Added delegate");
        }

        anim = GetComponent<Animator>();
        shake = Camera.main.GetComponent<CameraShake>();

        triggerAreaCollider.radius = areaRange;

        bulletPrefab.SetActive(false);

        rdmValue = Random.Range(1f, 128f);

        isHidden = true;
        // Every plant starts underground and surfaces only once a target is far enough away.
        SetPlantHidden(isHidden);
    }

    void OnSceneUnload(Scene current)
    {
        SceneManager.sceneUnloaded -= OnSceneUnload;
        Debug.Log("[ShooterPlant] Removed delegate");
        bulletsFolder = null;
        bullets.Clear();
    }

    void Update()
    {
        if (!isActive)
            return;

        // Perlin noise of about 0 to 1 becomes about -1 to 1, so with 120 ± 60 the lead factor
        // drifts between roughly 60 and 180.
        currentPredictionFactor = predictionFactor + (Mathf.PerlinNoise(Time.time, rdmValue) - .5f) * 2 * predictionVariation;

        // A target destroyed or disabled inside the area sends no exit, so it is dropped here.
        if (targets.RemoveAll(t => !t || !t.enabled || !t.gameObject.activeInHierarchy) > 0 && !isHidden && targets.Count == 0)
            hideCo = StartCoroutine(DelayedHide());

        if ((GameMaster.main.state != _GameState.play && GameMaster.main.state != _GameState.secPlayer) || targets.Count <= 0)
            return;

        FindClosestTarget();

        if (isHidden)
            return;

        CalculateShootCycle();
    }

    public void FixedUpdate()
    {
        if (activeTarget == null)
            return;

        // Velocity from the position change over one physics step, flattened so the lead stays
        // horizontal.
        vel = (activeTarget.position - targetLastPos) / Time.deltaTime;
        vel.y = 0;
        // Squared distance over squared area range: 1 at the edge of the area and 0.25 at half
        // range, so nearby targets get little lead.
        float distanceFactor = (activeTarget.position - transform.position).sqrMagnitude;
        distanceFactor /= areaRange * areaRange;

        // With distanceFactor 0.25, prediction 120 and a 0.02 s step, the aim point leads the
        // target by 0.6 seconds of its current velocity.
        targetFuturePos = activeTarget.position + vel * (distanceFactor * currentPredictionFactor * Time.deltaTime);

        targetLastPos = activeTarget.position;
    }

    void FindClosestTarget()
    {
        float closestDist = float.PositiveInfinity;
        Vector3 dist = Vector3.zero;
        activeTarget = null;
        float minSqrDist = minTargetDistance * minTargetDistance;
        for (int i = 0; i < targets.Count; i++)
        {
            dist = targets[i].transform.position - transform.position;
            if (dist.sqrMagnitude < closestDist)
            {
                closestDist = dist.sqrMagnitude;
                activeTarget = targets[i].transform;
            }
        }

        // Aim is taken from the predicted point, not from the closest target's own position.
        Vector3 tempTargetFuturePos = targetFuturePos - transform.position;
        tempTargetFuturePos.Normalize();

        if (!isHidden)
        {
            // Too close: duck, and level the head so it does not stay tilted while hidden.
            if (closestDist < minSqrDist)
            {
                SetPlantHidden(true);
                Vector3 forward = turnableObj.forward;
                forward.y = 0;
                turnableObj.rotation = Quaternion.LookRotation(forward);
                return;
            }
            else
            {
                Quaternion targetRotation = Quaternion.LookRotation(tempTargetFuturePos);
                // Eases toward the aim by ten times deltaTime per frame instead of snapping.
                turnableObj.rotation = Quaternion.Lerp(turnableObj.rotation, targetRotation, Time.deltaTime * 10f);
            }
        }

        // Hysteresis in squared units: with minTargetDistance 2 the plant hides under 2 units (4)
        // but surfaces only beyond about 3.46 units (12), so a target near the threshold does not
        // make it flicker.
        if (isHidden && closestDist > minSqrDist + 8)
        {
            SetPlantHidden(false);
            return;
        }
    }

    void CalculateShootCycle()
    {
        if (cooldown > Time.time)
            return;

        // Same latch as the beam: cyclePhase offsets plants sharing a duration, and hasShoot
        // allows one shot per rise of the curve above 0.5.
        float shootTime = (Time.time / shootSequenceDuration + cyclePhase) % 1;
        shootTime = shootCycle.Evaluate(shootTime);

        if (!hasShoot && shootTime > .5f)
        {
            // The rise is used up even when the line of fire is blocked, so a blocked shot waits
            // for the next cycle.
            hasShoot = true;
            if (CanFire())
            {
                anim.SetTrigger("shoot");
            }
            return;
        }
        else if (hasShoot && shootTime < .5f)
        {
            hasShoot = false;
            return;
        }
    }

    void Shoot()
    {
        // Takes a free bullet from the shared pool and arms it at shootPosition with that point's
        // rotation.
        IBullet _bullet = GetNextBullet();
        if (_bullet == null) return;
        _bullet.SetBullet(true, shootPosition.position, shootPosition.rotation);

        if (fx_shoot != null)
            fx_shoot.Play();

        RuntimeManager.PlayOneShot(sfx_shoot, transform.position); //Play shoot sounds
    }

    void Dust()
    {
        fx_earthDust.Play();
        shake.SmallShake(transform);

        RuntimeManager.PlayOneShot(sfx_earthDust, transform.position); //Play earth dust sounds
    }

    bool CanFire()
    {
        if (activeTarget == null)
            return false;

        Vector3 dir = activeTarget.position - shootPosition.position;
        // The ray starts one unit behind the muzzle and spans the distance to the target; any
        // obstacleMask hit blocks the shot.
        return !Physics.Raycast(shootPosition.position - shootPosition.forward, dir, dir.magnitude, obstacleMask);
    }

    IBullet GetNextBullet()
    {
        // The first bullet reporting itself inactive is reused.
        for (int i = 0; i < bullets.Count; i++)
            if (!bullets[i].IsActive())
                return bullets[i];

        IBullet _bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity, bulletsFolder).GetComponent<IBullet>();

        _bullet.SetBullet(false, transform.position, Quaternion.identity);
        bullets.Add(_bullet);

        return _bullet;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the four player tags count as targets; other colliders never enter the list.
        if (!other.CompareTag("Player") && !other.CompareTag("SecPlayer") && !other.CompareTag("WhiteRaccoo") && !other.CompareTag("BlackRaccoo"))
            return;

        if(!targets.Contains(other))
            targets.Add(other);

        // A returning target cancels a pending hide.
        if (hideCo != null)
            StopCoroutine(hideCo);
    }
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player") && !other.CompareTag("SecPlayer") && !other.CompareTag("WhiteRaccoo") && !other.CompareTag("BlackRaccoo"))
            return;

        if (targets.Contains(other))
            targets.Remove(other);

        if (!isHidden && targets.Count == 0)
        {
            if (hideCo != null)
                StopCoroutine(hideCo);
            // Restarts the 2.5-second countdown so the plant lingers briefly after the last target
            // leaves.
            hideCo = StartCoroutine(DelayedHide());
        }
    }

    IEnumerator DelayedHide()
    {
        yield return new WaitForSeconds(2.5f);

        SetPlantHidden(true);
    }

    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {
        if (!isActive || kind != ObjectKind.mushroom)
            return;

        isActive = false;
        // Sets isHidden directly so the die animation plays instead of hide; after recovery
        // FindClosestTarget brings the plant back with spawn once a target is beyond the surfacing
        // distance.
        isHidden = true;
        plantCollider.enabled = false;
        anim.ResetTrigger("shoot");
        anim.SetTrigger("die");
        RuntimeManager.PlayOneShot(sfx_ouch, transform.position); //Play ouch sounds

        StartCoroutine(RecoveryFromDamage());
    }

    void SetPlantHidden(bool value)
    {
        isHidden = value;
        // Clears a queued shoot so the plant does not fire while going down or coming up.
        anim.ResetTrigger("shoot");
        anim.SetTrigger(value ? "hide" : "spawn");
        plantCollider.enabled = !value;

        if (!value)
        {
            // Surfacing gives 1.5 seconds before the shoot cycle can fire.
            cooldown = Time.time + 1.5f;
            Dust();
        }
    }

    IEnumerator RecoveryFromDamage()
    {
        yield return new WaitForSeconds(recoveryTime);

        // The same 1.5-second grace follows recovery from a hit.
        cooldown = Time.time + 1.5f;
        isActive = true;
    }

    private void OnDrawGizmos()
    {
        if (!debug)
            return;

        Color col = Color.red;
        col.a = .7f;
        Gizmos.color = col;
        Gizmos.DrawSphere(targetFuturePos, .25f);
    }
}
