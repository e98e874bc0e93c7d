/*
 * Hit reaction: plays the hit particles and the damage animation, then Recover returns the enemy
 * to alert after recoverFromDamageTime.
 */
using System.Collections;
using UnityEngine;

public class EnemyDamageState : State<EnemyMachine>
{
	public Coroutine co;

	public override void EnterState()
	{
		co = owner.StartCoroutine(Recover()); // We run this before checking the animator.
		owner.fxHitParticle.Play();

		if (owner.anim != null) {
			owner.anim.SetBool ("onDamage", true);
		}
	}

	public override void ExitState(State<EnemyMachine> nextState)
	{
		if (co != null) {
			// Stopping Recover here keeps a timer from an earlier hit from changing state after
			// the enemy has left this state.
			owner.StopCoroutine (co);
		}

		if (owner.anim != null) {
			owner.anim.SetBool ("onDamage", false);
		}
	}

	public override void UpdateState() {

	}

	public IEnumerator Recover() {
		yield return new WaitForSeconds (owner.recoverFromDamageTime);

		if (owner.lastState == owner.vulnerableState) {
			owner.onVulnerableExit.Invoke ();
		}

		owner.ChangeState (owner.alertState);

		yield break;
	}
}
