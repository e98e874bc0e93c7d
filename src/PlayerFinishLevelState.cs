/*
 * Level-end pose: zeroes the speed parameter, turns off collision detection, plays the celebrate
 * trigger and disables PlayerBlink for 4 seconds through a coroutine on the owner.
 */
using UnityEngine;
using System.Collections;

public class PlayerFinishLevelState : State<PlayerMaster>
{
    MonoBehaviour script;

    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0f);
        owner.sc.DetectCollisions(false);
        owner.anim.SetTrigger("celebrate");
        script = owner.GetComponent<PlayerBlink>();
        script.enabled = false;
        owner.StartCoroutine(EnableBlink());
    }

    IEnumerator EnableBlink()
    {
        yield return new WaitForSeconds(4);
        script.enabled = true;
    }
}
