/*
 * Free-running state: movement happens each physics step through owner.Move, and the frame update
 * handles jumping, grab attempts, the dust trail and the return to idle under the dead zone. Exit
 * always stops the trail.
 */
using UnityEngine;

public class PlayerRunningState : State<PlayerMaster>
{
	bool inWater;
	bool trailIsPlaying;

	public PlayerRunningState () {}

	public override void EnterState ()
	{
		inWater							= owner.inWater;
	}

	public override void ExitState (State <PlayerMaster> nextState)
	{
		owner.fxRunningTrail.Stop ();
		trailIsPlaying					= false;
	}

	public override void UpdateState ()
	{
		if (Input.GetButtonDown ("Jump") && !Singleton <GameMaster>.main.JumpButtonOverridden) {
			if (owner.isBusy) {
				Debug.Log ("Jump Sequence");
				owner.ChangeState (owner.jumpingState);
			} else {
				owner.ChangeState (owner.jumpingState);
			}
			// A jump skips the trail and idle checks for this frame.
			return;
		} else {
			if (Input.GetButtonDown ("Action") && !owner.isBusy) {
				
				// Check for grabbable objects
				// ->If found, change to grabbin state.
				
				owner.TryToGrab ();
			}
		}

		SmokeTrail ();

		if (owner.GetInputMagnitude () < owner.deadZone) {
			// Guards against a second change when TryToGrab has just moved the player to grab
			// idle.
			if (owner.currentState == this) {
				owner.ChangeState (owner.idleState);
			}
		}
	}

	void SmokeTrail (){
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

	public override void FixedUpdateState (){
		if (!owner.isBusy) {
			owner.Move ();	
		}
	}
}
