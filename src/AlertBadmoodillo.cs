/*
 * Alert behaviour for an animated enemy: on entering alert it fires the Animator's "prepareOff"
 * trigger, unless no previous state was given or that state was EnemyAttractedState.
 */
using UnityEngine;
using UnityEngine.AI;

public class AlertBadmoodillo : AlertPattern
{
    private Animator anim;

    public AlertBadmoodillo()
    {

    }

    private void Start()
    {
        anim = GetComponent<Animator>();
    }

    public override void OnEnter(State<EnemyMachine> lastState = null)
    {
        if (lastState != null && lastState.GetType() != typeof(EnemyAttractedState))
        {
            anim.SetTrigger("prepareOff");
        }
    }

    public override void OnExit(State<EnemyMachine> nextState = null)
    {

    }
}
