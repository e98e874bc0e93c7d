/*
 * Running without a held object. Each frame Jump leads to jumping unless it is overridden or the
 * clone is busy, Action tries a grab, the running trail is updated, and input below the dead zone
 * returns to idle. Physics steps steer the clone. Exit stops the trail.
 */
using UnityEngine;

public class RaccooCloneRunningState : State<RaccooCloneMaster>
{
    /// <summary>
    /// Read only on entry, so the trail uses the water state from when the run began.
    /// </summary>
    bool inWater;
    bool trailIsPlaying;
    public RaccooCloneRunningState() { }

    public override void EnterState()
    {
        inWater = owner.inWater;
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        owner.fxRunningTrail.Stop();
        trailIsPlaying = false;
    }

    public override void UpdateState()
    {
        if (Input.GetButtonDown("Jump") && !GameMaster.main.JumpButtonOverridden)
        {
            if (owner.isBusy)
            {
                return;
            }
            owner.ChangeState(owner.jumpingState);
            return;
        }
        else if (Input.GetButtonDown("Action"))
        {
            owner.TryToGrab();
        }

        SmokeTrail();

        // The currentState check skips the idle switch if an earlier call this frame already left
        // this state.
        if (owner.GetInputMagnitude() < owner.deadZone && owner.currentState == this)
        {
            owner.ChangeState(owner.idleState);
            return;
        } 
    }

    void SmokeTrail()
    {
        if (!trailIsPlaying && !inWater && owner.animSpeed > 0.6f)
        {
            owner.fxRunningTrail.Play();
            trailIsPlaying = true;
        }

        if (trailIsPlaying)
        {
            if (inWater || owner.animSpeed < 0.55f)
            {
                owner.fxRunningTrail.Stop();
                trailIsPlaying = false;
            }
        }
    }

    public override void FixedUpdateState()
    {
        owner.Move();
    }
}
