/*
 * Vulnerability window: sets isVulnerable and fires onVulnerableEnter, then Recover returns to
 * alert after vulnerableTime. Leaving the state clears the flag, stops the timer and fires
 * onVulnerableExit.
 */
using System.Collections;
using UnityEngine;

public class EnemyVulnerableState : State<EnemyMachine>
{
	public Coroutine co;

	public override void EnterState()
	{
		owner.isVulnerable = true;
		owner.onVulnerableEnter.Invoke ();
		owner.anim.SetTrigger ("vulnerableEnter");
		co = owner.StartCoroutine ( Recover() );
	}

	public override void ExitState(State<EnemyMachine> nextState)
	{
		owner.isVulnerable = false;

		if (co != null) {
			owner.StopCoroutine (co);
		}

		owner.onVulnerableExit.Invoke ();
	}

	public override void UpdateState() {

	}

	public IEnumerator Recover() {
		yield return new WaitForSeconds (owner.vulnerableTime);
		owner.ChangeState (owner.alertState);
	}
}
