/*
 * Boss state entered on victory: it drops the boss from the camera's targets and clears
 * isFighting; its exit and fixed update do nothing.
 */
using UnityEngine;

public class Boss01_VictoryState : State<Boss_01>
{
    public Boss01_VictoryState()
    {

    }

    public override void EnterState()
    {
        CameraView.main.RemoveCameraTarget(owner.transform);
        owner.isFighting = false;
    }

    public override void ExitState(State<Boss_01> nextState = null)
    {

    }

    public override void FixedUpdateState()
    {

    }
}
