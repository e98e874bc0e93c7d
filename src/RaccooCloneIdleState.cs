/*
 * Standing still without a held object. Entry zeroes speed and plays the puddle effect in water.
 * Jump leads to jumping unless it is overridden or the clone is busy, Action tries a grab, and
 * input beyond the dead zone leads to running.
 */
using UnityEngine;

public class RaccooCloneIdleState : State<RaccooCloneMaster>
{
    public RaccooCloneIdleState() { }
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);

        if (owner.inWater)
        {
            owner.fxWaterPuddle.Play();
        }
        
    }

    public override void UpdateState()
    {
        if(Input.GetButtonDown("Jump") && !GameMaster.main.JumpButtonOverridden)
        {
            if (owner.isBusy)
            {
                return;
            }
            owner.ChangeState(owner.jumpingState);
            return;
        } else if (Input.GetButtonDown("Action"))
        {
            owner.TryToGrab();
        }

        // The currentState check skips the run switch if an earlier call this frame already left
        // this state.
        if(owner.GetInputMagnitude() > owner.deadZone && owner.currentState == this)
        {
            owner.ChangeState(owner.runningState);
            return;
        }
    }
}
