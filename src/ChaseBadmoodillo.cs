/*
 * Turns a chasing enemy to face the player on the horizontal plane and fires a "jog" trigger
 * whenever its facing drifts far enough from the last animated direction. Entering enables the
 * deflect trigger object and raises an enter event, plus a "prepareOn" trigger when arriving from
 * patrol or alert; exiting disables the object and raises an exit event. Start must run first,
 * since it resolves the Animator and the Player-tagged target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

public class ChaseBadmoodillo : ChasePattern
{
    [SerializeField] private GameObject deflectTrigger = null;
    [SerializeField] private GameObject invisibleWall = null;
    [SerializeField] private UnityEvent onChaseEnterEvent = null;
    [SerializeField] private UnityEvent onChaseExitEvent = null;
    [SerializeField] private float minAnimationSight = 0.9f;

    private Animator anim;
    private Vector3 lastAnimatedSight;
    private Transform target;
    private Coroutine moveco;

    void Start()
    {
        anim = GetComponent<Animator>();
        target = GameObject.FindGameObjectWithTag("Player").transform;
        lastAnimatedSight = transform.forward;
    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        lastAnimatedSight = transform.forward;
        deflectTrigger.SetActive(true);
        // OnEnter expects a non-null lastState here, because its type is read directly.
        if (lastState.GetType() == typeof(EnemyPatrolState) || lastState.GetType() == typeof(EnemyAlertState))
        {
            anim.SetTrigger("prepareOn");
        }

        onChaseEnterEvent.Invoke();
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        deflectTrigger.SetActive(false);
        onChaseExitEvent.Invoke();
    }

    public override void OnUpdate()
    {
        Vector3 targetDir = target.position - transform.position;
        targetDir.y = 0;
        targetDir.Normalize();

        // The Lerp factor eases the turn: at 60 fps, deltaTime * 4 closes about 6.7% of the
        // remaining angle each frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(targetDir), Time.deltaTime * 4f);

        if (OutOfAngle(targetDir))
        {
            anim.SetTrigger("jog");
            lastAnimatedSight = targetDir;
        }
    }

    /// <summary>
    /// Rotates to dir over about 0.7 seconds with smoothstep easing, then snaps to the exact end
    /// rotation.
    /// </summary>
    IEnumerator SmoothRotateTo(Vector3 dir)
    {
        float t = 0;
        float d = 0.7f;

        Quaternion q0 = transform.rotation;
        Quaternion q1 = Quaternion.LookRotation(dir);

        while (t < 1f)
        {
            transform.rotation = Quaternion.Lerp(q0, q1, Mathf.SmoothStep(0, 1, t));
            t += Time.deltaTime / d;
            yield return null;
        }
        transform.rotation = q1;
    }

    public override void SetTarget(Transform _target)
    {
        target = _target;
    }

    bool OutOfAngle(Vector3 dir)
    {
        // Both vectors are unit length, so the dot product is the cosine of the angle between
        // them; 0.9 fires once they differ by more than about 26 degrees.
        return Vector3.Dot(lastAnimatedSight, dir) < minAnimationSight;
    }

}
