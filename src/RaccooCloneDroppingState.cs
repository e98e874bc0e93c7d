/*
 * Puts the held item down on entry. If an interactable is found in front of the clone, it plays
 * the place animation and starts that interaction, with a 1.2 s busy window. Otherwise it plays
 * the drop animation, measures the drop distance and sets a 0.8 s busy window.
 */
using UnityEngine;

public class RaccooCloneDroppingState : State<RaccooCloneMaster>
{
    public RaccooCloneDroppingState() { }
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);

        IInteractable interactable = owner.CastForInteractables();

        if (interactable == null)
        {
            owner.anim.SetTrigger("drop");
            owner.StartCoroutine("BusyInterval", 0.8f);
            owner.StartCoroutine(owner.GetDropDistance());
        }
        else
        {
            owner.anim.SetTrigger("placeItem");
            owner.StartCoroutine("BusyInterval", 1.2f);
            interactable.StartInteraction();

            if (owner.debug)
            {
                Debug.Log("Mechanims detected");
            }
        }
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        // Only a switch to the dead state releases a held object, tossing it upward with force 5
        // and making it available again.
        if (nextState == owner.deadState)
        {
            if (owner.grabbedObj == null)
            {
                return;
            }
            owner.grabbedObj.Drop(Vector3.up, 5);
            owner.grabbedObj.SetAvailable(true);
            owner.grabbedObj = null;
        }
    }
}
