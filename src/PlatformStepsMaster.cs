/*
 * Runs the PlatformStep children as a staircase. While active, Update moves one step per interval:
 * up the list with SetPlatform(true) spaced by stepUpInterval, then back down with
 * SetPlatform(false) spaced by stepDownInterval, pausing cycleInternval at each end. Children are
 * collected once in Start, in hierarchy order. On a checkpoint save it registers Restore for
 * reload only when inactive; Restore stops it and resets every step.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformStepsMaster : MonoBehaviour, IRestorable
{
    [SerializeField]
    private bool playOnStart;
    bool isActive;
    float nextStep;

    List<PlatformStep> steps = new List<PlatformStep>();
    int index;

    [SerializeField]
    private float stepUpInterval = 2f;
    [SerializeField]
    private float stepDownInterval = 0.5f;
    [SerializeField]
    private float cycleInternval = 2f;
    bool isGoingUp = true;
    bool lastMoveUp = true;

    void Start()
    {
        // Only direct children with a PlatformStep are collected, in sibling order.
        for (int i = 0; i < transform.childCount; i++)
        {
            PlatformStep step = transform.GetChild(i).GetComponent<PlatformStep>();
            if (step != null)
            {
                steps.Add(step);
            }
        }
        isActive = playOnStart;

        CheckpointManager.main.CheckForActives += CheckState;
    }

    void OnDestroy()
    {
        CheckpointManager.main.CheckForActives -= CheckState;
    }

    public void SetActive(bool value)
    {
        isActive = value;
    }

    void Update()
    {
        if (!isActive) { return; }
        if (nextStep > Time.time) {
            return;
        }
        nextStep = Time.time + (isGoingUp ? stepUpInterval : stepDownInterval);
        steps[index].SetPlatform(isGoingUp);
        lastMoveUp = isGoingUp;

        // With three steps, steps 0, 1 and 2 rise in turn. At 2 the direction flips and index
        // stays put, so after the cycle pause step 2 drops first, then 1 and 0, where it flips
        // again and step 0 rises next.
        if(isGoingUp && index >= steps.Count - 1) { isGoingUp = false; }
        else if(!isGoingUp && index <= 0) { isGoingUp = true; }

        if (lastMoveUp == isGoingUp)
        {
            index += isGoingUp ? 1 : -1;
        } else
        {
            nextStep = Time.time + cycleInternval;
        }
    }

    void CheckState()
    {
        if (isActive) { return; }

        // Restore is hooked to the temporary reload only when the sequence is idle at save time.
        CheckpointManager.main.OnReload_Temporary += Restore;
    }

    public void Restore()
    {
        isActive = false;
        index = 0;
        isGoingUp = true;
        nextStep = 0f;
        for (int i = 0; i < steps.Count; i++)
        {
            steps[i].ResetPlatform();
        }
    }
}
