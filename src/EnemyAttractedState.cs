/*
 * Lure behaviour of the enemy. On entry the agent halts where it stands at chase speed, the
 * surprise animation plays for surpriseInterval, and then canSearch lets UpdateState walk toward
 * attractObj. Within one unit of the lure the agent stops and plays the eat animation. ExitState
 * clears the lure, the eat flag and the agent stop, and stops the sequence.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

public class EnemyAttractedState : State<EnemyMachine>
{
	public Coroutine co;
	bool canSearch;
	float surpriseInterval = 2.2f;
	
	public override void EnterState()
	{
		if (owner.agent.isActiveAndEnabled) {
			// Setting the destination to its own position halts the agent while the surprise
			// plays.
			owner.agent.SetDestination (owner.transform.position);
		}

		owner.agent.speed = owner.chaseSpeed;

		owner.isUnderAttract = true;
		owner.onAttractedEnter.Invoke();

		co = owner.StartCoroutine (AttractedSequence ());
	}

	public override void ExitState(State<EnemyMachine> nextState)
	{
		owner.isUnderAttract = false;
		owner.attractObj = null;

		owner.anim.SetBool ("eat", false);

		// Reset so that the next entry waits through the surprise again before searching.
		canSearch = false;
		owner.onAttractedExit.Invoke();

		if (owner.agent.isActiveAndEnabled) {
			owner.agent.isStopped = false;
		}

		if (co != null) {
			owner.StopCoroutine (co);
		}
	}

	public override void UpdateState() {
		if (owner.anim != null) {
			// Velocity is halved for the speed parameter, so an agent moving at 2 units per second
			// reads as 1.
			owner.anim.SetFloat ("speed", owner.agent.velocity.magnitude / 2f);
		}

		if (canSearch) {
			// Farther than one unit keeps the agent moving toward the lure; at one unit or closer
			// it stops and eats.
			if (Vector3.Distance (owner.transform.position, owner.attractObj.position) > 1f) {
				owner.anim.SetBool ("eat", false);

				if (owner.agent.isActiveAndEnabled) {
					owner.agent.SetDestination (owner.attractObj.position);
					owner.agent.isStopped = false;
				}
			} else {
				owner.anim.SetBool("eat", true);
				
				if (owner.agent.isActiveAndEnabled) {
					owner.agent.isStopped = true;
				}
			}
		}
	}

	IEnumerator AttractedSequence() {
		owner.anim.SetBool ("surprise", true);
		
		yield return new WaitForSeconds (surpriseInterval);
		
		owner.anim.SetBool ("surprise", false);

		if (owner.debug) {
			Debug.Log ("Set destination " + owner.attractObj.name);
		}

		canSearch = true;

		// Statistic (Distracted bubble)
		if (Singleton<SteamAchievementsManager>.main != null) {
			Singleton<SteamAchievementsManager>.main.IncrementStatValue(SteamStats_APIname.stat_distractedTatus);
		}
	}
}
