/*
 * Defensive stance: the agent stops and the defend animation plays until the target is gone, or
 * until the target has spent about two seconds in total far away or not above the enemy.
 */
using UnityEngine;

public class EnemyDefendState : State<EnemyMachine>
{
	float safeTime;

	public override void EnterState()
	{
		owner.onDefenseEnter.Invoke ();
		owner.anim.SetBool ("isDefending", true);
		owner.agent.isStopped = true;
		// The grace timer is set once per entry; it only counts down and is not refilled when the
		// target comes back close and above.
		safeTime = 2f;
	}

	public override void ExitState(State<EnemyMachine> nextState)
	{
		owner.onDefenseExit.Invoke ();
		owner.anim.SetBool ("isDefending", false);
		owner.agent.isStopped = false;
	}

	public override void UpdateState() {
		// Do not run at state changes
		if (owner.lastTransition + owner.defendRecoverMinTime > Time.time) {
			return;
		}

		if (owner.activeTarget == null) {
			owner.ChangeState (owner.alertState);
		} else {
			float diff = owner.activeTarget.position.y - owner.transform.position.y;

			// Counts down while the target is beyond defendEndDistance or less than 0.2 units
			// above the enemy.
			if (owner.GetTargetSqrDistance () > owner.defendEndDistance * owner.defendEndDistance || diff < 0.2f) {
				safeTime -= Time.deltaTime;
			}

			if (safeTime < 0f) {
				owner.ChangeState (owner.alertState);
			}
		}
	}
}
