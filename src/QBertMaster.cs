/*
 * Coordinates a set of puzzle tiles gathered from an inspector list and from direct children.
 * Tiles report through AddActive into a counter that is 0 when every tile is on and minus the tile
 * count when every tile is off. The master turns this counter into zero, middle and one states
 * with matching events, and may finish the puzzle at the one state. At a checkpoint, an unsolved
 * puzzle snapshots each tile's state and registers RestorePuzzle, which rebuilds the counter by
 * resetting each tile to its saved state.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class QBertMaster : MonoBehaviour
{
    [Header("Behaviour")]
    [SerializeField] private bool finishOnOneState = true;
    [SerializeField] private List<Transform> remoteQBerts = new List<Transform>();
    List<IQBertFloor> floors = new List<IQBertFloor>();

    [Header("Finish Event")]
    [SerializeField] private UnityEvent onFinishEvent = default;

    [Header("State Events")]
    [SerializeField] private UnityEvent onOneStateEvent = default;
    [SerializeField] private UnityEvent onMiddleStateEvent = default;
    [SerializeField] private UnityEvent onZeroStateEvent = default;

    [Header("Checkpoint restore")]
    [SerializeField] private UnityEvent onRestoreEvent = default;

    [Header("Sound Effects")]
    [EventRef]
    [SerializeField] private string sfx_OnSolve;

    //Internal
    [SerializeField] private List<bool> floorsSnapshot = new List<bool>();

    public int actives;
    private bool solved;
    private bool initialized;

    enum _state { none, zero, middle, one}
    private _state state;

    void Start()
    {
        // Setup child floors
        foreach (var _floor in remoteQBerts)
        {
            var floor = _floor.GetComponent<IQBertFloor>();
            if (floor != null)
            {
                floors.Add(floor);
                floor.SetMaster(this);
            }
        }

        // Iterating a Transform visits direct children only; a transform that is both listed and a
        // child is registered twice.
        foreach (Transform _floor in transform)
        {
            var floor = _floor.GetComponent<IQBertFloor>();
            if (floor != null)
            {
                floors.Add(floor);
                floor.SetMaster(this);
            }
        }

        initialized = true;
        // Registration calls arrive before initialized is set, so they only accumulate. This first
        // evaluation sets the starting state without events. Finish still runs if every tile
        // starts on, or if there are no tiles, since the count then stays 0.
        AddActive(0, false);

        // Subscribe for restoration request
        CheckpointManager.main.CheckForActives += CheckIsSolved;
    }

    private void OnDestroy()
    {
        // Unsubscribe for restoration request
        CheckpointManager.main.CheckForActives -= CheckIsSolved;
        CheckpointManager.main.OnReload_Temporary -= RestorePuzzle;
    }

    #region Functions by Children
    public void Finish()
    {
        // Set puzzle as solved
        foreach (IQBertFloor floor in floors)
            floor.Finish();

        solved = true;

        onFinishEvent.Invoke();
        RuntimeManager.PlayOneShot(sfx_OnSolve);
    }

    public void AddActive(int i, bool executeEvents = true)
    {
        // Count actives
        actives += i;

        if (!initialized) return;

        // With 3 tiles, -3 is the zero state, -2 or -1 the middle state, and 0 the one state. Each
        // event fires only on entering its state.
        if (actives == 0 && state != _state.one)
        {
            state = _state.one;

            if (executeEvents) onOneStateEvent.Invoke();

            // Solved if all floors are on
            if (finishOnOneState)
                Finish();
        }
        else if (-actives == floors.Count && state != _state.zero)
        {
            state = _state.zero;

            if (executeEvents) onZeroStateEvent.Invoke();
        }
        else if (state != _state.middle)
        {
            state = _state.middle;
            if (executeEvents) onMiddleStateEvent.Invoke();
        }
    }
    #endregion

    #region Checkpoints
    public void CheckIsSolved()
    {
        if (solved) return;

        // Only unsolved puzzles restore; a solved puzzle keeps its finished tiles.
        CheckpointManager.main.OnReload_Temporary += RestorePuzzle;

        floorsSnapshot.Clear();
        foreach (var floor in floors)
            floorsSnapshot.Add(floor.GetState());
    }

    public void RestorePuzzle()
    {
        // Reset acive floors counter
        actives = 0;
        solved = false;
        // Cleared so that the AddActive calls made by ResetFloor only rebuild the count, without
        // firing events or finishing.
        initialized = false;
        state = _state.none;

        // Restore floors state at save state
        for (int i = 0; i < floors.Count; i++)
        {
            // Tiles beyond the snapshot are reset to off.
            if (floorsSnapshot.Count > i)
                floors[i].ResetFloor(floorsSnapshot[i]);
            else
                floors[i].ResetFloor(false);
        }

        // Invoke anexes
        onRestoreEvent.Invoke();

        // No evaluation follows, so state stays none until the next tile change.
        initialized = true;
    }

    /// <summary>
    /// Marks the puzzle solved like Finish, but without the finish event or sound.
    /// </summary>
    public void SetSolved()
    {
        foreach (IQBertFloor floor in floors)
            floor.Finish();

        solved = true;
    }

    /// <summary>
    /// Maps 0, 1 and 2 to the zero, middle and one events without changing state; other values do
    /// nothing.
    /// </summary>
    public void ExecuteState(int state)
    {
        switch (state)
        {
            case 0:
                onZeroStateEvent.Invoke();
                return;
            case 1:
                onMiddleStateEvent.Invoke();
                return;
            case 2:
                onOneStateEvent.Invoke();
                return;
        }
    }
    #endregion
}
