/*
 * Pressable that raises its press event and marks itself used. At each checkpoint, a button that
 * is still unpressed registers Restore for the next reload, which raises the restore event and
 * makes it usable again.
 */
using UnityEngine;
using UnityEngine.Events;

public class PoundButton : MonoBehaviour, IPressable
{
    [SerializeField] private UnityEvent onPressEvent = default;
    [SerializeField] private UnityEvent onRestoreEvent = default;
    [SerializeField] private UnityEvent onReleaseEvent = default;

    private bool active = true;

    private void Start()
    {
        CheckpointManager.main.CheckForActives += CheckDisable;
    }

    /// <summary>
    /// Both overloads behave the same way; the attacker argument is ignored.
    /// </summary>
    public void Press(IKillable attackOwner)
    {
        onPressEvent.Invoke();
        active = false;
    }

    public void Press()
    {
        onPressEvent.Invoke();
        active = false;
    }

    public void CheckDisable()
    {
        if (active) CheckpointManager.main.OnReload_Temporary += Restore;
    }

    public void Restore()
    {
        onRestoreEvent.Invoke();
        active = true;
    }
}
