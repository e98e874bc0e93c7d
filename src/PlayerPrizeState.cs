/*
 * Prize pose. The player is made kinematic, moved to receivePrizePosition and turned to face the
 * camera. After 0.5 s the miniature is shown once. Exit hides the miniatures and hands control
 * back to physics.
 */
using UnityEngine;

public class PlayerPrizeState : State<PlayerMaster>
{
    bool miniatureActive;

    public override void EnterState()
    {
        miniatureActive = false;
        owner.anim.SetFloat("speed", 0f);
        owner.anim.SetBool("prizing", true);
        owner.sc.isKinematic = true;
        owner.transform.position = owner.receivePrizePosition;
        Vector3 forward = owner.mainCameraTransform.forward;
        // Flattening camera forward keeps the turn around the vertical axis; looking along
        // −forward points the player at the camera.
        forward.y = 0f;
        forward.Normalize();
        owner.transform.rotation = Quaternion.LookRotation(-forward);
    }

    public override void UpdateState()
    {
        // miniatureActive makes ShowMiniature run once per entry.
        if (miniatureActive)
            return;

        if (owner.lastTransition + 0.5f < Time.time)
        {
            miniatureActive = true;
            owner.ShowMiniature();
        }
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        owner.anim.SetBool("prizing", false);
        owner.miniaturesHolder.SetActive(false);
        owner.sc.isKinematic = false;
    }
}
