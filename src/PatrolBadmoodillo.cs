/*
 * Sends the enemy back to the position it had at Start and then turns it to its starting rotation.
 * OnEnter sets the destination home, and once within 0.2 units OnUpdate starts a one-second
 * coroutine that cancels the destination and rotates linearly. OnExit stops that coroutine, and
 * onPosition keeps it from starting twice per entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PatrolBadmoodillo : PatrolPattern
{
    private Vector3 myPosition;
    private Quaternion myRotation;
    private bool onPosition;

    void Start()
    {
        myPosition = transform.position;
        myRotation = transform.rotation;
    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        onPosition = false;
        agent.SetDestination(myPosition);
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {
        StopAllCoroutines();
    }

    public override void OnUpdate()
    {
        if (onPosition) return;

        if (Vector3.Distance(transform.position, myPosition) < 0.2f)
        {
            onPosition = true;
            StartCoroutine(AlignRotation());
        }
    }

    IEnumerator AlignRotation()
    {
        agent.SetDestination(transform.position);
        Quaternion startRot = transform.rotation;
        float t = 0, time = 1f;

        while (t < 1f)
        {
            transform.rotation = Quaternion.Lerp(startRot, myRotation, t);
            t += Time.deltaTime / time;
            yield return null;
        }
        // t usually overshoots 1 rather than landing on it, so the final assignment snaps to the
        // exact rotation.
        transform.rotation = myRotation;
    }
}
