using UnityEngine;

/// <summary>
/// Base class for states; every hook does nothing by default so states override only what they
/// need.
/// </summary>
public abstract class State<T>
{
    public T owner; // Owner has to be generic so it can fit any kind of script

    public void Setup (T _owner)
    {
        owner = _owner;
    }

    public virtual void EnterState () {}
    public virtual void ExitState (State<T> nextState = null) {}

    public virtual void UpdateState() {}
    public virtual void LateUpdateState() {}
    public virtual void FixedUpdateState() {}

    public virtual void OnTriggerEnter (Collider other) {}
    public virtual void OnTriggerExit (Collider other) {}
}
