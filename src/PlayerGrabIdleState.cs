/*
 * Handles standing still while carrying an object. Entering from a non-grab state plays the lift
 * animation, sets the grab flag, blocks input for actionInterval through BusyInterval and offers
 * drop on the X button. Moves among grab idle, grab running and grab falling keep this setup, and
 * passing through the static state skips both setup and teardown. Stick input then leads to grab
 * running, and Action leads to dropping.
 */
using UnityEngine;

public class PlayerGrabIdleState : State<PlayerMaster> {

	public PlayerGrabIdleState () {}

	public override void EnterState () {

		if (owner.lastState == owner.staticState) {
			return;
		}

		if (owner.lastState != owner.grabRunningState && owner.lastState != owner.grabFallingState) {
			owner.anim.SetTrigger ("lift");
			owner.anim.SetBool ("isGrabbing", true);
			owner.isGrabbing = true;
			owner.StartCoroutine ("BusyInterval", owner.actionInterval);
			Singleton <ContextControl>.main.Clear (inButton.XButton);
			Singleton <ContextControl>.main.Add (ActionTag.toDrop, 0, inButton.XButton);
		}
		owner.anim.SetFloat ("speed", 0);
		owner.fxRunningTrail.Stop ();
	}

	public override void ExitState (State <PlayerMaster> nextState) {
		if (nextState == owner.staticState) {
			return;
		}

		if (nextState != owner.grabRunningState && nextState != owner.grabFallingState) {
			owner.anim.SetBool ("isGrabbing", false);
			owner.isGrabbing = false;
			owner.grabbingColliderObj.SetActive (false);
			Singleton <ContextControl>.main.Remove (ActionTag.toDrop, inButton.XButton);
		}

		// Leaving for anything but throw, drop or another grab state, such as damage, pops the
		// held object upward with force 5 and frees it.
		if (nextState != owner.throwingState && nextState != owner.droppingState && nextState != owner.grabRunningState  && nextState != owner.grabFallingState && owner.grabbedObj != null) {
			owner.grabbedObj.Drop (Vector3.up, 5f);
			owner.grabbedObj.SetAvailable (true);
			owner.grabbedObj = null;
		}
	}

	public override void UpdateState () {

		if (owner.isBusy)
			return;

		if (owner.GetInputMagnitude () > owner.deadZone) {
			owner.ChangeState (owner.grabRunningState);
		} else {
			if (Input.GetButtonDown ("Action") && !Singleton <GameMaster>.main.LockActionButton) {

				owner.ChangeState (owner.droppingState);
			}
		}
	}
}
