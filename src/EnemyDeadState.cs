/*
 * Death of the enemy. It fires onDieEvent, plays the death animation and detaches and launches any
 * residual object. After dieDelayTime, LateDie fires onDestroyEvent, plays the vanish effects,
 * disables the animator, agent, collider and machine, and counts a kill unless the game state is
 * finished.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

public class EnemyDeadState : State<EnemyMachine>
{
	public override void EnterState()
	{
		if(!owner.gameObject.activeInHierarchy)
		{
			return;
		}

		owner.onDieEvent.Invoke();

		owner.fxHitParticle.Play();

		owner.anim.SetBool ("isDead", true);
		owner.anim.SetTrigger ("dead");

		owner.StartCoroutine (LateDie ());

		owner.isDead = true;

		if (owner.residualObject != null) {
			var pos = owner.transform.position + (Vector3.up * 0.3f);
			owner.residualObject.transform.SetParent (owner.residualParent);
			owner.residualObject.transform.position = pos;
			owner.residualObject.transform.rotation = owner.residualRotation;
			owner.residualObject.SetActive (true);

			var rig = owner.residualObject.GetComponent<Rigidbody> ();
			if (rig != null) {
				rig.isKinematic = false;
				// Impulse of one unit up plus 3.2 units along the enemy's forward direction, which
				// tosses the residue ahead and upward.
				rig.AddForce ((Vector3.up + (owner.transform.forward * 3.2f)), ForceMode.Impulse);
			}
		}
	}

	public override void ExitState(State<EnemyMachine> nextState)
	{
	}

	public override void UpdateState() {
	}

	public IEnumerator LateDie() {
		
		yield return new WaitForSeconds (owner.dieDelayTime);
		
		owner.onDestroyEvent.Invoke();
		
		owner.fxResidualParticle.Play();

		owner.PlayVanishSfx ();
		
		owner.anim.enabled = false;
		owner.agent.enabled = false;
		owner.GetComponent<Collider> ().enabled = false;
		owner.enabled = false;

		// Statistic (Kill)
		if (Singleton<GameMaster>.main.state != _GameState.finished) {
			if (Singleton<SteamAchievementsManager>.main != null) {
				Singleton<SteamAchievementsManager>.main.IncrementStatValue (SteamStats_APIname.stat_killedTatus);
			}
		}
	}
}
