/*
 * Moves the player while carrying an object: each physics step calls owner.Move, which uses
 * grabbingSpeed while isGrabbing is set. Entry offers throw on the X button, a stick under the
 * dead zone returns to grab idle, and Action goes to throwing. Exit always stops the dust trail
 * and removes the throw prompt, and it follows grab idle's teardown and release rules for non-grab
 * targets.
 */
using UnityEngine;

public class PlayerGrabRunningState : State<PlayerMaster>
{
	bool inWater;
	bool trailIsPlaying;
	public PlayerGrabRunningState () {}

	public override void EnterState () {

		if (owner.lastState == owner.staticState) {
			return;
		}

		// SmokeTrail reads this copy, which is taken once on entry, not the live owner flag.
		inWater							= owner.inWater;
		Singleton <ContextControl>.main.Add (ActionTag.toThrow, 1, inButton.XButton);
	}

	public override void ExitState (State <PlayerMaster> nextState) {
		owner.fxRunningTrail.Stop ();
		trailIsPlaying					= false;

		if (nextState == owner.staticState) {
			return;
		}

		if (nextState != owner.grabIdleState && nextState != owner.grabFallingState) {
			owner.anim.SetBool ("isGrabbing", false);
			owner.isGrabbing = false;
			owner.grabbingColliderObj.SetActive (false);
			Singleton <ContextControl>.main.Remove (ActionTag.toDrop, inButton.XButton);
		}

		if (nextState != owner.throwingState && nextState != owner.droppingState && nextState != owner.grabIdleState && nextState != owner.grabFallingState && owner.grabbedObj != null) {
			owner.grabbedObj.Drop (Vector3.up, 5f);
			owner.grabbedObj.SetAvailable (true);
			owner.grabbedObj = null;
		}
		Singleton <ContextControl>.main.Remove (ActionTag.toThrow, inButton.XButton);
	}

	public override void UpdateState () {
		if (owner.GetInputMagnitude () < owner.deadZone) {
			owner.ChangeState (owner.grabIdleState);
			return;
		} else {
			if (Input.GetButtonDown ("Action") && !Singleton <GameMaster>.main.LockActionButton) {
				owner.ChangeState (owner.throwingState);
				return;
			}
		}

		SmokeTrail ();
	}

	public override void FixedUpdateState (){
		if (!owner.isBusy) {
			owner.Move ();		
		}
	}

	void SmokeTrail (){
		// The trail starts above 0.6 and stops below 0.55, so speeds in between keep it as it is
		// and it does not flicker on and off.
		if (!trailIsPlaying && !inWater && owner.animSpeed > 0.6f){
			owner.fxRunningTrail.Play ();
			trailIsPlaying				= true;
		}
		
		if (trailIsPlaying) {
			if (inWater || owner.animSpeed < 0.55f) {
				owner.fxRunningTrail.Stop ();
				trailIsPlaying			= false;
			}
		}
	}
}
