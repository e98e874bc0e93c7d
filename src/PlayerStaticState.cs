/*
 * Holds the player still with zero speed and velocities. Only an exit into damage while grabbing
 * clears the grab state and drops any object upward; other exits keep it.
 */
using UnityEngine;
public class PlayerStaticState : State<PlayerMaster>
{
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);
        owner.ResetControllerVelocities();
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        if (nextState == owner.damageState && owner.isGrabbing)
        {
            owner.anim.SetBool("isGrabbing", false);
            owner.isGrabbing = false;
            owner.grabbingColliderObj.SetActive(false);
            Singleton<ContextControl>.main.Remove(ActionTag.toDrop, inButton.XButton);

            if (owner.grabbedObj != null)
            {
                owner.grabbedObj.Drop(Vector3.up, 5f);
                owner.grabbedObj.SetAvailable(true);
                owner.grabbedObj = null;
            }
        }
    }
}
