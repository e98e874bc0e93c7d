/*
 * Animation-event targets: DisableMe deactivates this object; ShowPlayer fires the serialized
 * onShowPlayerEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimFunctions : MonoBehaviour
{
    [SerializeField]private UnityEvent onShowPlayerEvent;

    public void DisableMe()
    {
        gameObject.SetActive(false);
    }

    public void ShowPlayer()
    {
        onShowPlayerEvent.Invoke();
    }
}
