/*
 * Throws the held object, or uses it on an interactable. If an interactable is found ahead, it
 * plays the place animation, sets a 1.2 s busy window and starts the interaction. Otherwise it
 * turns toward the nearest enemy in a forward cone, measures the drop distance, plays the throw
 * animation and sound, and sets a busy window of the action interval. Only a switch to death
 * releases a still-held object.
 */
using UnityEngine;

public class RaccooCloneThrowingState : State<RaccooCloneMaster>
{
    public RaccooCloneThrowingState() { }
    public override void EnterState()
    {
        owner.anim.SetFloat("speed", 0);

        IInteractable interactable = owner.CastForInteractables();


        if (interactable != null)
        {
            owner.anim.SetTrigger("placeItem");
            owner.StartCoroutine("BusyInterval", 1.2f);
            interactable.StartInteraction();

            if (owner.debug)
            {
                Debug.Log("Interactable detected");
            }
            return;
        }

        var enemy = EnemyInSight();

        if(enemy != null)
        {
            Vector3 dir = enemy.transform.position - owner.transform.position;
            dir.Normalize();
            dir.y = 0;
            owner.transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        owner.StartCoroutine(owner.GetDropDistance());
        owner.anim.SetTrigger("throw");
        owner.StartCoroutine("BusyInterval", owner.actionInterval);
        owner.PlayThrow();
    }

    public override void ExitState(State<RaccooCloneMaster> nextState)
    {
        if(nextState == owner.deadState)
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

    /// <summary>
    /// Returns the closest collider within 7 units that has an IKillable and lies within about 31
    /// degrees of forward (dot product of at least 0.86), or null when none does. Only the first 10
    /// overlaps are examined.
    /// </summary>
    Collider EnemyInSight()
    {
        Collider[] colliders = new Collider[10];
        int count = Physics.OverlapSphereNonAlloc(owner.transform.position, 7f, colliders, owner.enemyLayer, QueryTriggerInteraction.Collide);

        // The initial squared length is 3 × 20² = 1200, well above 7² = 49, so nearby candidates
        // replace it.
        Vector3 distance = Vector3.one * 20;
        Vector3 direction = Vector3.zero;
        Collider closest = null;
        for (int i = 0; i < count; i ++)
        {
            if (colliders[i].GetComponent<IKillable>() == null)
            {
                continue;
            }

            direction = colliders[i].transform.position - owner.transform.position;

            if (Vector3.Dot(owner.transform.forward, direction.normalized) < 0.86f)
            {
                continue;
            }

            if(direction.sqrMagnitude < distance.sqrMagnitude)
            {
                distance = direction;
                closest = colliders[i];
            }
        }

        return closest;
    }
}
