/*
 * Attack behaviour of the enemy state machine. Entering the state turns the enemy toward the
 * target on the ground plane, triggers the attack animation, enters the attack pattern and starts
 * Recover. After attackRecoverTime, Recover attacks again, chases, or falls back to alert when the
 * target is no longer a player. Updates pass to the attack pattern only after reactionTime has
 * passed since the last transition.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

public class EnemyAttackState : State<EnemyMachine>
{
	public Coroutine co;
	
	public override void EnterState()
 	{
		owner.onToggleAttack.Invoke(true);
		
		// ExitState stops this coroutine, so a recover timer left from the attack cannot switch
		// states after the enemy has moved on.
		co = owner.StartCoroutine (Recover());

		if (owner.attackPattern != null) {	//•Enter attack pattern
			owner.attackPattern.OnEnter();
		}

		var dir = owner.activeTarget.position - owner.transform.position;
		dir.y = 0; // keep direction planar
		// Look straight at player
		owner.transform.rotation = Quaternion.LookRotation(dir);
		owner.anim.SetBool("onAttack", true);
		owner.anim.SetTrigger ("attack");
	}

	public override void ExitState(State<EnemyMachine> nextState)
	{
		if (co != null) {
			owner.StopCoroutine (co);
		}

		owner.onToggleAttack.Invoke(false);
		owner.anim.SetBool("onAttack", false);
		if (owner.attackPattern != null) {
			owner.attackPattern.OnExit();
		}
	}

	public override void UpdateState() {
		if (Singleton<GameMaster>.main.state == _GameState.gameover) {
			owner.ChangeState (owner.patrolState);
			return;
		}

		// Do not run at state changes
		if (owner.lastTransition + owner.reactionTime > Time.time) {
			return;
		}

		if (owner.attackPattern != null) {
			owner.attackPattern.OnUpdate();
		}
	}

	public IEnumerator Recover() {
		yield return new WaitForSeconds (owner.attackRecoverTime);

		if (Singleton<GameMaster>.main.state == _GameState.gameover) {
			yield break;
		}

		// A target that has left SharedManager.players is dropped before any distance is read.
		if (!SharedManager.players.Contains(owner.activeTarget)) {
			owner.activeTarget = null;
			owner.ChangeState (owner.alertState);
			yield break;
		}

		float dist = owner.GetTargetSqrDistance ();

		// The comparison uses squared values: an attackDistance of 2 gives a limit of 4, so a
		// target at squared distance 5 makes the enemy chase.
		if (dist > owner.attackDistance * owner.attackDistance) {
			owner.ChangeState (owner.chaseState);
		} else if (owner.CanSeeTarget(owner.patrolMinSight)) {
			// Calls EnterState directly rather than ChangeState, so ExitState does not run between
			// two attacks.
			EnterState (); // attack again
		} else {
			owner.ChangeState (owner.chaseState);
		}
	}
}
