/*
 * Treats the child ObjectSeqComponent slots as one puzzle. Each child lowers a counter at start,
 * and each active slot raises it by one. Reaching zero fires the activate event, marks every child
 * finished and plays a sound. At checkpoints it snapshots its finished flag, and on reload through
 * CheckpointManager it restores from that snapshot.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class ObjectSeqChecker : MonoBehaviour
{
    [Header("•Start Events")]
    [SerializeField] UnityEvent onStartEvent;
    [SerializeField] UnityEvent onStartDelayedEvent;

    [Header("•Checker Events")]
    [SerializeField] UnityEvent onActivateEvent;
    [SerializeField] UnityEvent onRestoreEvent;

    /// <summary>
    /// Starts at zero and drops by one per child found, e.g. three children give -3, so it reaches
    /// 0 only when all slots are active at the same time.
    /// </summary>
    int objectsToActivate;
    bool finished, s_finished;

    [Header("•Sounds")]
    [EventRef] [SerializeField] string sfx_solve = string.Empty;

    System.Collections.Generic.List<ObjectSeqComponent> objs = new System.Collections.Generic.List<ObjectSeqComponent>();

    IEnumerator Start()
    {
        objs.Clear();
        for(int i = 0; i < transform.childCount; i++)
        {
            ObjectSeqComponent o = transform.GetChild(i).GetComponent<ObjectSeqComponent>();
            if (o == null)
                continue;

            objs.Add(o);

            o.SetupMaster(this);
            objectsToActivate--;
        }

        // With no ObjectSeqComponent children the count is already 0, and the checker counts as
        // finished from the start.
        if (objectsToActivate == 0)
            finished = true;

        onStartEvent.Invoke();
        // Waiting one frame lets other objects' Start methods run before the delayed event and the
        // checkpoint subscriptions.
        yield return null;

        onStartDelayedEvent.Invoke();
        CheckpointManager.main.CheckForActives += SaveState;
        CheckpointManager.main.OnReload_Durable += LoadState;
    }

    private void OnDestroy()
    {
        if (CheckpointManager.main == null)
            return;

        CheckpointManager.main.CheckForActives -= SaveState;
        CheckpointManager.main.OnReload_Durable -= LoadState;
    }

    public void AddItem(int value)
    {
        if (finished)
            return;

        objectsToActivate += value;
        CheckActivation();
    }

    void CheckActivation()
    {
        if (objectsToActivate != 0)
            return;

        onActivateEvent.Invoke();
        finished = true;

        for (int i = 0; i < objs.Count; i++)
            objs[i].SetFinish(true);

        if (!sfx_solve.Equals(string.Empty))
            RuntimeManager.PlayOneShot(sfx_solve, transform.position);
    }


    void SaveState()
    {
        s_finished = finished;
    }

    /// <summary>
    /// A finished snapshot keeps the puzzle solved; otherwise finished goes back to false and the
    /// restore event fires.
    /// </summary>
    void LoadState()
    {
        if (s_finished)
            return;

        finished = s_finished;
        onRestoreEvent.Invoke();
    }
}
