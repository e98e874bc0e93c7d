/*
 * Handles putting down a held item. If owner.CastForInteractables returns something, it plays the
 * place animation and starts that interaction. Otherwise it plays the drop animation and starts
 * the owner's drop-distance coroutine. Either way the owner is kept busy for a fixed time, and a
 * hit during this state releases any grabbed object upward.
 */
using UnityEngine;

public class PlayerDroppingState : State<PlayerMaster>
{

    //Finite State Machine

    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0f);
        IInteractable interactable = owner.CastForInteractables();
        if (interactable == null)
        {
            owner.anim.SetTrigger("drop");
            // BusyInterval is started by name with its duration: 0.8 s for a drop, 1.2 s for
            // placing.
            owner.StartCoroutine("BusyInterval", 0.8f);
            owner.StartCoroutine(owner.GetDropDistance());
        }
        else
        {
            owner.anim.SetTrigger("placeItem");
            owner.StartCoroutine("BusyInterval", 1.2f);
            interactable .StartInteraction();
            if (owner.debug)
                Debug.Log("Mechanims detected");
        }
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        // Only a switch to damage frees the object here; other exits leave grabbedObj to the next
        // state.
        if (nextState == owner.damageState)
        {
            if (owner.grabbedObj == null)
            {
                return;
            }
            owner.grabbedObj.Drop(Vector3.up, 5f);
            owner.grabbedObj.SetAvailable(true);
            owner.grabbedObj = null;
        }
    }
   
}
