/*
 * Periodically emits expanding ring-shaped beams and damages players standing on the ring's edge,
 * until a mushroom hit disables it for a while. Update samples a looping attack curve and calls
 * ShootRing once each time the curve rises past 0.5. ShootRing hands the next line of a small pool
 * to a RingMove coroutine, which grows the ring and calls CheckDamage every frame. ApplyDamage
 * starts DamageCycle, whose isDisabled flag stops new rings and cancels rings still in their
 * charge-up wait.
 */
using FMODUnity;
using System.Collections;
using UnityEngine;

public class CircularBeam : MonoBehaviour, IKillable
{
    [Header("•Ring Configuration")]
    [SerializeField] private LineRenderer line = null;
    /// <summary>
    /// Offset added to the normalized cycle time, in cycles, so beams with the same duration can
    /// fire out of step; 0.25 shifts firing by a quarter of attackCycleDuration.
    /// </summary>
    [SerializeField] private float attackPhase = 0;

    [Header("•Visual Effects")]
    [SerializeField] private ParticleSystem fx_shoot = null;
    [SerializeField] private ParticleSystem fx_disabled = null;
    [SerializeField] private Renderer rend = null;

    /// <summary>
    /// Ring pool: the serialized line plus four clones made in Start, used round-robin.
    /// </summary>
    private System.Collections.Generic.List<LineRenderer> m_lines = new System.Collections.Generic.List<LineRenderer>();
    /// <summary>
    /// One coroutine slot per pooled line, at the same index as m_lines, so a reused line can have
    /// its previous ring stopped first.
    /// </summary>
    private System.Collections.Generic.List<Coroutine> cos = new System.Collections.Generic.List<Coroutine>();
    /// <summary>
    /// Per-player time before which the ring cannot hurt that player again.
    /// </summary>
    private System.Collections.Generic.Dictionary<Transform, float> nextDamage = new System.Collections.Generic.Dictionary<Transform, float>();

    private int index = 0;
    private float angleStep = 6;
    private float attackTime = 0;
    private bool attackDone = false;
    private bool isDisabled = false;
    private Animator anim = null;

    [Header("•Attack Configuration")]
    [SerializeField] private AnimationCurve attackCycle = new AnimationCurve(new Keyframe[] { new Keyframe(0, 1), new Keyframe(1, 0) });
    [SerializeField] private float attackCycleDuration = 4;
    [SerializeField] private float moveTime = 4;
    [SerializeField] private float range = 8;
    [SerializeField] private float damageRange = 0.5f;
    [SerializeField] private float damageHeight = 1;

    [Header("•Damage Configuration")]
    [SerializeField] private float disabledTime = 8;
    
    [SerializeField] private int segments = 12;
    [SerializeField] private AnimationCurve fadeCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 1), new Keyframe(1, 0) });

    [Header("•Sounds")]
    [SerializeField, EventRef] string sfx_charge = string.Empty;
    [SerializeField, EventRef] string sfx_shoot = string.Empty;
    [SerializeField, EventRef] string sfx_damaged = string.Empty;

    void Start()
    {
        line.positionCount = segments;
        // Degrees between ring vertices; with 12 segments each point sits 30° from the last.
        angleStep = 360f / segments;
        m_lines.Add(line);

        for (int i = 0; i < 4; i++)
        {
            GameObject _line = Instantiate(line.gameObject, line.transform.position, transform.rotation, transform);
            m_lines.Add(_line.GetComponent<LineRenderer>());
        }

        cos.Clear();
        nextDamage.Clear();
        Color color = Color.white;
        color.a = 0;

        for (int i = 0; i < m_lines.Count; i++)
        {
            m_lines[i].endColor = color;
            m_lines[i].startColor = color;
            // Fills cos with nulls so ShootRing can index it like m_lines.
            cos.Add(null);
        }

        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (isDisabled)
            return;

        // With the default curve falling from 1 to 0 and attackCycleDuration 4, the value is above
        // 0.5 for the first 2 seconds of each 4-second cycle, so one ring fires at the start of
        // each cycle.
        attackTime = attackCycle.Evaluate((Time.time / attackCycleDuration + attackPhase) % 1);

        // attackDone latches once per crossing: firing needs the value above 0.5 and rearming
        // needs it back below, so one cycle shoots at most once.
        if (!attackDone && attackTime > .5f)
        {
            attackDone = true;
            ShootRing();
            return;
        }
        else if (attackDone && attackTime < .5f)
        {
            attackDone = false;
            return;
        }
    }

    public void ShootRing()
    {
        // Stops an older ring still running on this line before reusing it.
        if (cos[index] != null)
            StopCoroutine(cos[index]);
        // Post-increment launches the current line and then advances; the index wraps to 0 after
        // the fifth line.
        cos[index] = StartCoroutine(RingMove(m_lines[index++]));
        if (index >= m_lines.Count)
            index = 0;
    }

    void CheckDamage(float _radius)
    {
        // Only a band around the ring edge hurts: for radius 4 and damageRange 0.5, players 3.5 to
        // 4.5 units away (squared 12.25 to 20.25) take damage.
        float _minDistance = _radius - damageRange;
        float _maxDistance = _radius + damageRange;
        Vector3 distance = Vector3.zero;
        bool containsValue;

        foreach (Transform player in SharedManager.players)
        {
            containsValue = nextDamage.ContainsKey(player);
            if (containsValue && nextDamage[player] > Time.time)
                continue;

            distance = player.position - transform.position;

            // Vertical window: players more than 0.3 above or more than damageHeight below the
            // beam's origin are skipped.
            if (distance.y > .3f || distance.y < -damageHeight)
                continue;

            if (distance.sqrMagnitude < _maxDistance * _maxDistance && distance.sqrMagnitude > _minDistance * _minDistance)
            {
                player.GetComponent<IKillable>().ApplyDamage(1, Vector3.zero, ObjectKind.enemy);
                if (containsValue)
                    nextDamage[player] = Time.time + 2;
                else
                    nextDamage.Add(player, Time.time + 2);
            }
        }
    }

    private IEnumerator RingMove(LineRenderer _line)
    {
        fx_shoot.Play();
        RuntimeManager.PlayOneShot(sfx_charge, transform.position);
        anim.SetTrigger("charge");
        yield return new WaitForSeconds(1);

        // A hit during the one-second charge cancels this ring; a ring already expanding keeps
        // going.
        if (isDisabled)
            yield break;

        anim.SetTrigger("shoot");

        RuntimeManager.PlayOneShot(sfx_shoot, transform.position);
        Vector3 dir = transform.forward;

        float time = 0;
        Color color = _line.startColor;

        float currentRadius = 0.5f;
        while (time < 1)
        {
            for (int i = 0; i < segments; i++)
            {
                dir = Quaternion.AngleAxis(i * angleStep, Vector3.up) * transform.forward;
                _line.SetPosition(i, dir * currentRadius);
            }

            color.a = fadeCurve.Evaluate(time);
            _line.endColor = _line.startColor = color;

            // time goes from 0 to 1 over moveTime seconds, so the radius grows linearly from 0.5
            // to range; with range 8 and moveTime 4 it expands about 1.9 units per second.
            time += Time.deltaTime / moveTime;

            currentRadius = Mathf.Lerp(0.5f, range, time);

            CheckDamage(currentRadius);
            yield return null;
        }

        // Hides the line once fully expanded, whatever value fadeCurve ended at.
        color.a = 0;
        _line.endColor = _line.startColor = color;
    }

    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {
        Debug.Log("Receive Damage");

        if (isDisabled)
            return;

        // Only mushroom-kind damage disables the beam; other kinds are ignored after the log.
        if (kind != ObjectKind.mushroom)
            return;

        StartCoroutine(DamageCycle());
    }

    IEnumerator DamageCycle()
    {
        isDisabled = true;
        anim.SetTrigger("hit");
        fx_disabled.Play();
        RuntimeManager.PlayOneShot(sfx_damaged, transform.position); //Play damage sounds

        // The shader flag stays cleared for the disabled period and is restored one second after
        // the recover animation starts, together with isDisabled.
        rend.material.SetFloat("_IsActive", 0);
        yield return new WaitForSeconds(disabledTime);
        anim.SetTrigger("recover");
        RuntimeManager.PlayOneShot(sfx_damaged, transform.position); //Play sound 2x
        fx_disabled.Stop();

        yield return new WaitForSeconds(1);
        rend.material.SetFloat("_IsActive", 1);
        isDisabled = false;
    }
}
