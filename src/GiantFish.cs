/*
 * A hazard that lunges a model out of the water when a player or fruit object enters a child
 * trigger. It damages that object, sinks below the water, waits, and rises back to its rest point.
 * One coroutine runs the whole cycle, and the ready flag blocks new attacks until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiantFish : MonoBehaviour, IParentTrigger
{
    [SerializeField] private Transform attackPosition = default;
    [SerializeField] private Transform waterPosition = default;
    [SerializeField] private Transform model = default;
    [SerializeField] private float attackMoveTime = 0.3f;
    [SerializeField] private float attackInterval = 2.5f;
    [SerializeField] private float accel = 0.1f;

    private bool ready = true;

    private void Start()
    {
        model.position = waterPosition.position;
    }

    public void OnChildTriggerEnter(Collider other)
    {
        // ready is cleared in the coroutine's first step, which runs at once inside
        // StartCoroutine, so a second entry in the same frame is already blocked.
        if (!ready) return;
        if (other.CompareTag("Player"))
        {
            Attack(other.gameObject);
        }

        if (other.CompareTag("Fruits"))
        {
            Attack(other.gameObject);
        }
    }

    public void OnChildTriggerExit(Collider other)
    {

    }

    void Attack(GameObject obj)
    {
        StartCoroutine(AttackMove(obj));
    }

    IEnumerator AttackMove(GameObject obj)
    {
        ready = false;
        float t = 0;
        //Action attack
        while (t < 1)
        {
            model.position = Vector3.Lerp(waterPosition.position, attackPosition.position, Mathf.SmoothStep(0, 1, t));
            t += Time.deltaTime / attackMoveTime;
            yield return null;
        }

        // The target may have been destroyed during the lunge; a destroyed GameObject compares
        // equal to null in Unity.
        if (obj != null)
        {
            Debug.Log("Attack on " + obj.name);
            obj.GetComponent<IKillable>().ApplyDamage(1, Vector3.up * 2, ObjectKind.enemy);
        }

        //Close the mouth
        float hide = waterPosition.position.y - 2;
        float speed = 0;
        Vector3 pos = model.position;
        while (model.position.y > hide)
        {
            // The fall step is updated after the move, so the first frame does not move the model.
            pos.y = pos.y - speed;
            // The factor (1.01f - (1 - speed)) is speed + 0.01, so from zero the sink starts slowly
            // and speeds up as it goes.
            speed = speed + (accel * Time.deltaTime * (1.01f - (1 - speed)));
            model.position = pos;
            yield return null;
        }

        //Wait
        yield return new WaitForSeconds(attackInterval);

        //Recover
        t = 0;
        while (t < 1)
        {
            model.position = Vector3.Lerp(pos, waterPosition.position, Mathf.SmoothStep(0, 1, t));
            // Rising back takes 2 seconds and starts from where the sink stopped.
            t += Time.deltaTime / 2;
            yield return null;
        }

        Debug.Log("End of action");
        ready = true;
    }
}
