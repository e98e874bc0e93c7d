/*
 * Standing state: Jump goes to jumping whether busy or not, Action tries a grab when not busy, and
 * stick input over the dead zone starts running.
 */
using UnityEngine;

public class PlayerIdleState : State<PlayerMaster> {

	public PlayerIdleState () {}

	public override void EnterState () {

		owner.anim.SetFloat ("speed", 0);
		if (owner.inWater)
			owner.fxWaterPuddle.Play ();
	}

	public override void UpdateState () {

		if (Input.GetButtonDown ("Jump") && !Singleton <GameMaster>.main.JumpButtonOverridden) {
			if (owner.isBusy) {
				Debug.Log ("Jump Sequence");
				owner.ChangeState (owner.jumpingState);
			} else {
				owner.ChangeState (owner.jumpingState);
			}
		} else {
			if (Input.GetButtonDown ("Action") && !owner.isBusy) {

				// Check for grabbable objects
				// ->If found, change to grabbin state.

				owner.TryToGrab ();
			}
		}

		if (owner.GetInputMagnitude () > owner.deadZone) {
			// TryToGrab may already have switched to grab idle this frame, so running is entered
			// only while this state is still current.
			if (owner.currentState == this) {
				owner.ChangeState (owner.runningState);
			}
		}
	}
}
