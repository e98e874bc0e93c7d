/*
 * Starts a DialogueRoot through DialogueManager when the Player enters this trigger collider. It
 * starts at once, or, with playOnTriggerEnter off, on a Jump press while inside, meanwhile showing
 * actionTag on the A button through ContextControl. isActive tracks whether the player is inside,
 * and triggered combined with triggerOnce blocks replays. The end of the dialogue fires
 * onEndDialogueEvent, and when listeners exist, sentence callbacks are matched against their
 * trigger strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DialogueTrigger : MonoBehaviour {
	[SerializeField] private bool playOnTriggerEnter;
	[SerializeField] private bool triggerOnce;

	[Header("•Dialogue Configuration")]
	[SerializeField] private DialogueRoot dialogueRoot;

	[Header("•Events")]
	[SerializeField] private UnityEvent onTriggerDialogueEvent;
	[SerializeField] private UnityEvent onEndDialogueEvent;

	private bool isActive;
	private bool triggered;

	[Header("•Behaviour")]
	[SerializeField] private bool isTrigger = true;
	[SerializeField] private ActionTag actionTag = ActionTag.toTalk;
	[SerializeField] private bool staticPlayer = true;

	[SerializeField] private List<DialogueSequenceListener> listeners = new List<DialogueSequenceListener>();

	public void StartDialogue() {
		// StartDialogue is public, so this guard also applies to callers outside the trigger.
		if(triggerOnce && triggered) {
			return;
		}

		triggered = true;

		onTriggerDialogueEvent.Invoke();
		bool hasSequenceListener = listeners.Count > 0;
		
		// Without listeners, no sentence callback is passed, so choice and feedback strings are
		// ignored.
		if(hasSequenceListener) {
			DialogueManager.main.StartDialogue(dialogueRoot, EndCallback, staticPlayer, SequenceListener);
		} else {
			DialogueManager.main.StartDialogue(dialogueRoot, EndCallback, staticPlayer);
		}

		if(actionTag != ActionTag.none) {
			// The prompt is removed when the dialogue starts and is not added again until the
			// player leaves and re-enters, because isActive stays true.
			ContextControl.main.Remove(actionTag, inButton.AButton);
		}
	}

	public void EndCallback() {
		onEndDialogueEvent.Invoke();
	}

	public void ReplaceDialogueRoot(DialogueRoot newDialogueRoot) {
		dialogueRoot = newDialogueRoot;
	}

	private void OnTriggerEnter(Collider other) {
		if(!isTrigger) {
			return;
		}

		// isActive blocks a second enter from adding the prompt again, and a trigger-once dialogue
		// that has played offers no prompt.
		if(!other.CompareTag("Player") || isActive || (triggerOnce && triggered)) {
			return;
		}

		if(dialogueRoot == null) {
			Debug.LogWarning("Assign a Dialogue Root to the prefab!");
			return;
		}

		isActive = true;
		
		if(playOnTriggerEnter) {
			StartDialogue();
			if(triggerOnce) {
				// Later entries return early above.
				playOnTriggerEnter = false;
			}
		} else {
			if(actionTag != ActionTag.none) {
				// Depth 2 outranks any A-button context with a lower depth, so the talk prompt
				// shows over it.
				ContextControl.main.Add(actionTag, 2, inButton.AButton);
			}
			StartCoroutine(WaitInput());
		}
	}

	private void OnTriggerExit(Collider other) {
		if(!isTrigger) {
			return;
		}

		if(!other.CompareTag("Player") || !isActive) {
			return;
		}

		isActive = false;
		// Stops WaitInput, so Jump does nothing once the player has left.
		StopAllCoroutines();
		
		if(actionTag != ActionTag.none) {
			ContextControl.main.Remove(actionTag, inButton.AButton);
		}
	}

	private IEnumerator WaitInput() {
		while(true) {
			InputManager();
			yield return null;
		}
	}

	private void InputManager() {
		if(Input.GetButtonDown("Jump")) {
			// Polling stops before the start, so one press starts one dialogue.
			StopAllCoroutines();
			StartDialogue();
		}
	}

	// Ex: Will use a tag like "sequence_0" and will enable that one that was triggered
	private void SequenceListener(string _callback) {
		// Check for listeners triggers
		for(int i=0; i<listeners.Count; i++) {
			// Only the first listener whose trigger matches fires; "choice_1", for example, fires
			// the listener whose trigger is "choice_1".
			if(_callback.Equals(listeners[i].trigger)) {
				listeners[i].onTriggerEvent.Invoke();
				return;
			}
		}
	}
}
