/*
 * Throw action. If owner.CastForInteractables finds something, it plays the place animation and
 * starts that interaction instead of throwing. Otherwise it turns toward the nearest killable
 * enemy within 7 units and about 30 degrees of facing. It then starts the drop-distance coroutine
 * and the throw animation and marks the owner busy. A hit during the throw releases any grabbed
 * object upward.
 */
using UnityEngine;

public class PlayerThrowingState : State<PlayerMaster>
{
    //Finite State Machine
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0f);

        IInteractable interactable = owner.CastForInteractables();
        if (interactable != null)
        {
            owner.anim.SetTrigger("placeItem");
            owner.StartCoroutine("BusyInterval", 1.2f);
            interactable .StartInteraction();
            if (owner.debug)
                Debug.Log("Interactable detected");
            return;
        }
        //rotate towards enemy if any
        Collider enemy = EnemyInSight();
        if (enemy != null)
        {
            Vector3 displacementToEnemy = enemy.transform.position - owner.transform.position;
            // y is zeroed after normalizing, so the vector may be shorter than unit length;
            // LookRotation uses only its direction.
            displacementToEnemy.Normalize();
            displacementToEnemy.y = 0;
            owner.transform.rotation = Quaternion.LookRotation(displacementToEnemy, Vector3.up);
        }

        owner.StartCoroutine(owner.GetDropDistance());
        owner.anim.SetTrigger("throw");
        owner.StartCoroutine("BusyInterval", owner.actionInterval);
        owner .PlayThrow();
    }

    public override void ExitState(State<PlayerMaster> nextState)
    {
        if (nextState == owner.damageState)
        {
            if (owner.grabbedObj == null)
            {
                return;
            }
            owner.grabbedObj .Drop(Vector3.up, 5f);
            owner.grabbedObj.SetAvailable(true);
            owner.grabbedObj = null;
        }
        // Reached on every exit except damage with no grabbed object.
        owner.StartCoroutine("BusyInterval", 0.2f);
    }

    Collider EnemyInSight()
    {
        // At most 10 colliders are checked; any extra overlaps are not returned by the non-alloc
        // call.
        Collider[] cols = new Collider[10];
        int count = Physics.OverlapSphereNonAlloc(owner.transform.position, 7f, cols, owner.enemyLayer, QueryTriggerInteraction.Collide);
        // The starting length is about 34.6 (20·√3), beyond the 7 radius, so any enemy that passes
        // the filters replaces it.
        Vector3 relPos = Vector3.one * 20;
        Vector3 query = Vector3.zero;
        Collider closest = null;
        for (int i = 0; i < count; i++)
        {
            if (cols[i].GetComponent<IKillable>() == null)
                continue;
            query = cols[i].transform.position - owner.transform.position;
            // A dot of at least 0.86 keeps targets within about 30° of facing.
            if (Vector3.Dot(owner.transform.forward, query.normalized) < 0.86f) //cos 30deg is 0.86
                continue;
            if (query.sqrMagnitude < relPos.sqrMagnitude)
            {
                relPos = query;
                closest = cols[i];
            }
        }
        return closest;
    }
}
