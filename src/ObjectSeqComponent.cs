/*
 * One slot of an ObjectSeqChecker puzzle. A Fruits-tagged grabbable whose kind matches the
 * accepted flags must rest inside the trigger for delay seconds before the slot reports +1, and
 * its leaving reports -1. An accepted explosion arriving through ApplyDamage activates the slot
 * only briefly.
 */
using System.Collections;
using UnityEngine;

public class ObjectSeqComponent : MonoBehaviour, IKillable
{
    [EnumFlag("•Accepted Objects")]
    public ObjectKind acceptedObjects;

    [Tooltip("For grabbables is the time that need to rest until count the item.\nFor explosions is the time that it will be active after receive an explosion.")]
    [SerializeField] float delay = 0.5f;
    [SerializeField] bool acceptExplosion = true;

    public bool activated, finished;
    Coroutine co;
    /// <summary>
    /// Built once in Start, so later changes to delay do not affect the wait.
    /// </summary>
    WaitForSeconds m_Delay;

    GameObject objectOver;
    ObjectSeqChecker master;

    private void Start()
    {
        m_Delay = new WaitForSeconds(delay);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (finished)
            return;

        if (activated)
            return;

        if (!other.CompareTag("Fruits"))
            return;

        IGrabbable grab = other.GetComponent<IGrabbable>();
        if (grab == null)
            return;

        // Flag test: accepted 0b101 and kind 0b100 share a bit, so the object counts; kind 0b010
        // does not.
        if ((acceptedObjects & grab.GetKind()) > 0)
        {
            objectOver = other.gameObject;
            // Only one timer runs; a new matching object restarts it and becomes the tracked one.
            if (co != null)
                StopCoroutine(co);

            co = StartCoroutine(Timer());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (finished)
            return;

        if (other.gameObject == objectOver)
        {
            if (co != null)
                StopCoroutine(co);

            if (activated)
            {
                if (master != null)
                    master.AddItem(-1);

                activated = false;
            }
        }
    }

    public void SetupMaster(ObjectSeqChecker o)
    {
        master = o;
    }

    public void SetFinish(bool value)
    {
        finished = value;
        // The collider is disabled whatever value is passed.
        GetComponent<Collider>().enabled = false;
    }

    IEnumerator Timer()
    {
        yield return m_Delay;

        activated = true;
        if (master != null)
            master.AddItem(1);
    }

    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {
        if (!acceptExplosion || finished || activated)
            return;

        if ((kind & acceptedObjects) == 0)
            return;

        if (co != null)
            StopCoroutine(co);

        co = StartCoroutine(ExplosionCount());

    }

    /// <summary>
    /// With no master nothing happens. Otherwise the slot counts as active from 0.2 s after the
    /// blast until delay seconds later, e.g. 0.2 s to 0.7 s with the default 0.5, so the master
    /// solves only if every other slot is active within that window.
    /// </summary>
    IEnumerator ExplosionCount()
    {
        if (master == null)
            yield break;

        yield return new WaitForSeconds(0.2f);
        activated = true;
        master.AddItem(1);

        yield return m_Delay;
        master.AddItem(-1);
        activated = false;
    }
}
