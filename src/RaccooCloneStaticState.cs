/*
 * Freezes the clone in place with zero speed and velocity. Exit normally leaves a held object
 * alone, so the grab states resume with it. Only an exit into death releases the grab, tossing the
 * object upward and clearing the flags and collider.
 */
using UnityEngine;

public class RaccooCloneStaticState : State<RaccooCloneMaster>
{
	public RaccooCloneStaticState() { }
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);
        owner.ResetControllerVelocities();
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        if(nextState == owner.deadState && owner.isGrabbing)
        {
            owner.anim.SetBool("isGrabbing", false);
            owner.isGrabbing = false;
            owner.grabbingColliderObj.SetActive(false);

            if(owner.grabbedObj != null)
            {
                owner.grabbedObj.Drop(Vector3.up, 5);
                owner.grabbedObj.SetAvailable(true);
                owner.grabbedObj = null;
            }
        }
    }
}
