/*
 * Stun: shows the dizzy effect, triggers its animation and adds one to the stun statistic, then
 * returns to alert after dizzyTime.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

public class EnemyDizzyState : State<EnemyMachine>
{
	Coroutine co;
	
	public override void EnterState()
	{
		owner.fxDizzy.SetActive (true);
		owner.anim.SetTrigger ("dizzy");
		// A Recover still running from an earlier entry is stopped first, so only one timer can
		// end the stun.
		if (co != null) {
			owner.StopCoroutine (co);
		}
		co = owner.StartCoroutine (Recover());

		// Statistic (Stunned)
		if (Singleton<SteamAchievementsManager>.main != null) {
			Singleton<SteamAchievementsManager>.main.IncrementStatValue(SteamStats_APIname.stat_stunnedTatus);
		}
	}

	public override void ExitState(State<EnemyMachine> nextState)
	{
		if (co != null) {
			owner.StopCoroutine (co);
		}
		owner.fxDizzy.SetActive (false);
	}

	public IEnumerator Recover() {
		yield return new WaitForSeconds (owner.dizzyTime);
		owner.ChangeState (owner.alertState);
	}
}
