/*
 * A walking enemy that loops along a path of child transforms, snapping to walkable ground below
 * it or falling when none is found. Update steers toward the current point, slows while badly
 * aligned, and moves to the next point on arrival. Only mushroom damage kills it, and pressing it
 * while alive counters the attacker. Checkpoints save its position, path index and running state,
 * and Restore brings them back; player freeze events pause and resume its running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Louise : MonoBehaviour, IKillable, IRestorable, IPressable
{
    [SerializeField] private float startDelay = 0;
    [Header("•Movement")]
    [SerializeField] private float moveSpeed = 1;
    [SerializeField] private float turnSpeed = 15;
    [SerializeField] private float accellTime = 0.5f;
    [SerializeField] private float pointMinDistance = 0.05f;
    [SerializeField] private bool playOnStart = true;
    [SerializeField] private float raycastOffset = 0.2f;
    [SerializeField] private float groundOffset = .02f;
    [Header("•Path")]
    [SerializeField] private Transform pathGroup = default;
    /// <summary>
    /// Filled in Start from pathGroup's children, in order.
    /// </summary>
    List<Transform> path = new List<Transform>();
    [Header("•Ground")]
    [SerializeField] private LayerMask walkableLayer = default;
    [Header("•Effects")]
    [SerializeField] private GameObject vfxDissolvePrefab = default;
    [Header("•Events")]
    [SerializeField] private UnityEvent onDieEvent = default;
    [SerializeField] private UnityEvent onDestroyEvent = default;
    [SerializeField] private UnityEvent onRestoreEvent = default;
    private int index;
    private float align;
    private float speed;
    /// <summary>
    /// If the dot product is below 0.8 (about 37 degrees off), the target speed is 0, so the enemy
    /// turns in place before it walks.
    /// </summary>
    private float minAlign = 0.8f;
    private bool isRunning;
    private bool isAlive = true;
    /// <summary>
    /// Set only when a freeze stops a running enemy, so unfreezing does not start one that was
    /// already stopped.
    /// </summary>
    private bool wasFrozen = false;
    private float gravity = 9.81f;
    private float gravityForce;
    private Animator anim;
    private ParticleSystem particleDissolve;
    private Coroutine co;
    private float startAt;

    [Space(32)]
    public Vector3 savedPosition;
    public Quaternion savedRotation;
    public int savedIndex;
    public bool savedIsPlaying;
    public bool isGrounded;

    void Start()
    {
        if (pathGroup != null)
        {
            for (int i = 0; i < pathGroup.childCount; i++)
            {
                path.Add(pathGroup.GetChild(i));
            }
        }

        // The nearest point by squared distance becomes the first target; with an empty path,
        // index stays 0.
        float distance = float.PositiveInfinity;

        for (int i = 0; i < path.Count; i++)
        {
            float sqrDist = (path[i].position - transform.position).sqrMagnitude;
            if (sqrDist < distance)
            {
                distance = sqrDist;
                index = i;
            }
        }

        isRunning = playOnStart;
        anim = GetComponent<Animator>();

        // The dissolve effect is a child of this enemy and plays only after death.
        GameObject obj = Instantiate(vfxDissolvePrefab, transform);
        particleDissolve = obj.GetComponent<ParticleSystem>();

        startAt = Time.time + startDelay;

        // These subscriptions are removed in OnDestroy, so the static events do not call a
        // destroyed object.
        CheckpointManager.main.CheckForActives += CheckState;
        GameMaster.OnFreezePlayer += FreezeThisEnemy;
        GameMaster.OnUnfreezePlayer += UnfreezeThisEnemy;
    }

    private void OnDestroy()
    {
        CheckpointManager.main.CheckForActives -= CheckState;
        GameMaster.OnFreezePlayer -= FreezeThisEnemy;
        GameMaster.OnUnfreezePlayer -= UnfreezeThisEnemy;
    }

    void Update()
    {
        if (isAlive)
        {
            ApplyGravity();
        }

        // With fewer than two points the enemy only keeps to the ground; it never moves or sets
        // the animator.
        if (path.Count <= 1) return;

        Vector3 direction = path[index].position - transform.position;

        align = Vector3.Dot(transform.forward, direction.normalized);

        // Compares squared values; pointMinDistance 0.05 means within 0.0025 squared units.
        if (direction.sqrMagnitude <= pointMinDistance * pointMinDistance)
        {
            // Wraps to the first point after the last, so the path loops.
            index = index >= path.Count - 1 ? 0 : index + 1;
        }

        // The factor accellTime * deltaTime eases speed toward the target; 0.5 at 60 fps closes
        // about 0.83% of the gap per frame, and a larger accellTime speeds up faster.
        speed = Mathf.Lerp(speed, isRunning && align >= minAlign ? moveSpeed : 0, accellTime * Time.deltaTime);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction.normalized), turnSpeed * Time.deltaTime);

        // Movement waits for startDelay, but turning and speed easing already run during it.
        if (startAt < Time.time)
        {
            Move();
        }
        // The Animator gets speed as a fraction of moveSpeed, and turn as 1 minus alignment, which
        // is 0 when facing the point.
        anim.SetFloat("speed", speed / moveSpeed);
        anim.SetFloat("turn", 1 - align);
    }

    private void Move()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * speed, Space.Self);
    }

    private void ApplyGravity()
    {
        isGrounded = false;

        RaycastHit hit;
        // Casts 0.55 units along the enemy's own down axis, starting raycastOffset above it, so it
        // follows slopes.
        if (Physics.Raycast(transform.position + (transform.up * raycastOffset), -transform.up, out hit, 0.55f, walkableLayer))
        {
            isGrounded = true;

            Vector3 newPosition = hit.point + transform.up * groundOffset;
            // Moves smaller than 0.01 units (0.0001 squared) are skipped.
            if ((newPosition - transform.position).sqrMagnitude > 0.0001f)
            {
                transform.position = newPosition;
            }

            // Tilts up toward the surface normal while keeping the heading, blending at a rate of
            // 12 per second.
            Quaternion targetRot = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * 12f);

            gravityForce = 0;
        }
        else
        {
            // Off the ground, fall speed grows by 9.81 per second and is reset to 0 on landing.
            gravityForce += gravity * Time.deltaTime;
            transform.position += Vector3.down * (gravityForce * Time.deltaTime);
        }
    }

    public void SetIsRunning(bool value)
    {
        isRunning = value;
    }

    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {
        //This logic will prevent from being crunshed by scene objects
        if ((kind & ObjectKind.mushroom) == 0)
        {
            return;
        }

        //Else, it will be hurt by mushroom jump
        isRunning = false;
        isAlive = false;
        onDieEvent.Invoke();
        anim.SetTrigger("die");
        if (co != null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(DissolveEnemy());
    }

    IEnumerator DissolveEnemy()
    {
        // The dissolve effect and onDestroyEvent come 1.2 seconds after the die trigger.
        yield return new WaitForSeconds(1.2f);
        onDestroyEvent.Invoke();
        particleDissolve.Play();
    }

    private void CheckState()
    {
        if (!isAlive) return;
        // A dead enemy neither subscribes nor overwrites its saved state, so a reload returns it
        // to the last checkpoint it reached alive.
        CheckpointManager.main.OnReload_Temporary += Restore;
        savedPosition = transform.position;
        savedRotation = transform.rotation;
        savedIndex = index;
        savedIsPlaying = isRunning;
    }

    public void Restore()
    {
        if (co != null)
        {
            StopCoroutine(co);
        }
        transform.position = savedPosition;
        transform.rotation = savedRotation;
        index = savedIndex;
        isRunning = savedIsPlaying;
        isAlive = true;
        // Rebind resets the Animator, which clears the die animation.
        anim.Rebind();
        onRestoreEvent.Invoke();
    }

    void FreezeThisEnemy()
    {
        if (isRunning)
        {
            wasFrozen = true;
            SetIsRunning(false);
        }
    }

    void UnfreezeThisEnemy()
    {
        if (wasFrozen)
        {
            wasFrozen = false;
            SetIsRunning(true);
        }
    }

    public void Press(IKillable attackOwner)
    {
        if (isAlive)
        {
            // Pressing it while alive hurts the presser with an upward counterAttack and leaves
            // this enemy unharmed.
            attackOwner.ApplyDamage(1, Vector3.up, ObjectKind.counterAttack);
        }
    }
}
