/*
 * Keeps the enemy at a fixed post. Start records its position and rotation, and OnEnter sends the
 * agent back there. Once within 0.2 units, OnUpdate runs a coroutine that clears the destination
 * and rotates linearly to the recorded rotation over one second. OnExit stops the coroutine so it
 * cannot keep rotating during the next state, and onPosition prevents a second start per entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PatrolPatternFixedPosition : PatrolPattern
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
            // Dividing deltaTime by time makes the lerp finish in about one second regardless of
            // frame rate.
            t += Time.deltaTime / time;
            yield return null;
        }
        transform.rotation = myRotation;
    }
}
