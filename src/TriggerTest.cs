/*
 * On Player enter, adds a toTalk prompt at depth 2 on the A button and polls Jump each frame to
 * start the required DialogueTrigger; leaving stops the polling and removes the prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(DialogueTrigger))]
public class TriggerTest : MonoBehaviour {
	private void OnTriggerEnter(Collider other) {
		if(!other.CompareTag("Player")) {
			return;
		}

		// Add ignores a duplicate tag, so repeated enters do not stack prompts.
		ContextControl.main.Add(ActionTag.toTalk, 2, inButton.AButton);
		StartCoroutine(WaitInput());
	}

	private void OnTriggerExit(Collider other) {
		if(other.CompareTag("Player")) {
			StopAllCoroutines();
			ContextControl.main.Remove(ActionTag.toTalk, inButton.AButton);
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
			StopAllCoroutines();
			// DialogueTrigger.StartDialogue removes its own actionTag from the A button, which
			// clears this prompt only when that tag is toTalk.
			GetComponent<DialogueTrigger>().StartDialogue();
		}
	}
}
