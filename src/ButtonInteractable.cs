/*
 * When the player enters the trigger, this registers a context action with ContextControl and
 * starts a coroutine that polls input every frame. Leaving the trigger stops the polling and
 * removes the action. Pressing Jump, once the one-second cooldown from the last interaction has
 * passed, stops the polling and fires the start event. If lockActionButton is set, the global
 * action button is hidden and locked while the player is inside. Subclasses can override the
 * trigger handlers, InputManager and both interaction methods.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class ButtonInteractable : MonoBehaviour, IButtonInteractable {

    [Header("Behaviour")]
    [SerializeField] protected ActionTag actionStart;
    [SerializeField] protected ActionTag actionEnd;
    [SerializeField] protected inButton button;
    [SerializeField] protected bool lockActionButton;

    [Header("•Events")]
    [SerializeField] protected UnityEvent onStartInteractionEvent;
    [SerializeField] protected UnityEvent onEndInteractionEvent;

    protected bool active = false;
    protected float lastAction = 0f;
    protected Coroutine co;

    protected virtual void OnTriggerEnter(Collider other) {
        // The active flag keeps repeated enters from adding the action twice, and a start tag of
        // none turns off trigger handling entirely.
        if(actionStart == ActionTag.none || !other.CompareTag("Player") || active) {
            return;
        }
        active = true;
        if(lockActionButton) {
            ContextControl.main.HideActionButton();
            GameMaster.main.LockActionButton = true;
        }
        ContextControl.main.Add(actionStart, 2, button);
        // Stopping any earlier coroutine keeps only one input loop running.
        if(co != null) StopCoroutine(co);
        co = StartCoroutine(WaitInput());
    }

    protected virtual void OnTriggerExit(Collider other) {
        if(actionStart == ActionTag.none || !other.CompareTag("Player") || !active) {
            return;
        }
        active = false;
        if(co != null) StopCoroutine(co);
        if(lockActionButton) {
            ContextControl.main.UnhideActionButton();
            GameMaster.main.LockActionButton = false;
        }
        ContextControl.main.Remove(actionStart, button);
    }

    /// <summary>
    /// Subclasses can call this to stop polling and remove the context action while the player may
    /// still be inside.
    /// </summary>
    protected void DisableButton() {
        active = false;
        if(co != null) StopCoroutine(co);
        ContextControl.main.Remove(actionStart, button);
    }

    private IEnumerator WaitInput() {
        while(true) {
            // lastAction holds a cooldown deadline. For example, an interaction at 10 s blocks
            // input until 11 s.
            if(lastAction < Time.time) {
                InputManager();
            }
            yield return null;
        }
    }

    protected virtual void InputManager() {
        // Input for the interaction.
        if(Input.GetButtonDown("Jump")) {
            // Because active stays true, one press gives one interaction, and polling restarts
            // only after the player leaves and enters again.
            if(co != null) StopCoroutine(co);
            ButtonStartInteraction();
        }
    }

    public virtual void ButtonStartInteraction() {
        lastAction = Time.time + 1.0f;
        onStartInteractionEvent.Invoke();
    }

    public virtual void ButtonEndInteraction() {
        lastAction = Time.time + 1.0f;
        onEndInteractionEvent.Invoke();
    }
}
