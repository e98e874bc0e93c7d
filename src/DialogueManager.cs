/*
 * Runs one dialogue at a time in a UI box. StartDialogue sets up the box from a DialogueRoot
 * (avatar, name, border colour, font size, skip button, optional FMOD music) and calls
 * DisplaySentence, which restarts TypeSentence. TypeSentence reveals the localized sentence one
 * character per frame, then shows either two choice buttons or a Next button and starts
 * WaitForInput, which calls InputManager every frame. InputManager turns Jump and BButton presses
 * into submit events on the visible buttons; GetChoice moves to a child node and EndDialogue
 * closes the box and restores music, borders and StaticPlayer. lastAction plus safeTime acts as an
 * input cooldown.
 */
using System.Collections;
using System.Collections.Generic;

using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class DialogueManager : MonoBehaviour {
	public static DialogueManager main;

	[Header("UI Dialogue Box")]
	[SerializeField] private GameObject dialogueBox;
	[SerializeField] private Image avatarImage;
	[SerializeField] private Text nameText;
	[SerializeField] private Text dialogueText;
	[SerializeField] private Text choice0label;
	[SerializeField] private Text choice1label;
	[SerializeField] private GameObject buttonsChoice;
	[SerializeField] private GameObject buttonNext;
	[SerializeField] private GameObject buttonClose;
	[SerializeField] private List<Image> borders;

	[Header("Icons")]
	[SerializeField] private Image ui_choiceIcon;
	[SerializeField] private Image ui_nextIcon;
	[SerializeField] private Image ui_closeIcon;
	
	[Header("Behaviour")]
	[SerializeField] private bool canSkipTypingEffect;

	[Header("Font sizes")]
	[SerializeField] private int small = 18;
	[SerializeField] private int medium = 24;
	[SerializeField] private int large = 31;
	[SerializeField] private bool allToUpper = true;
	/// <summary>
	/// Length in seconds of the input cooldown applied after a sentence finishes and after each
	/// handled press.
	/// </summary>
	[SerializeField] private float safeTime = 0.5f;

	[Header("•Sound FX")]
	[EventRef]
	[SerializeField] private string dialogueStartSfx;
	[EventRef]
	[SerializeField] private string dialogueEndSfx;

	private EventSystem eventSystem;
	private Dialogue activeDialogue;
	private string prefix;
	private System.Action dialogueCallback;
	private System.Action<string> sentenceCallback;

	/// <summary>
	/// Remembered so that EndDialogue only releases StaticPlayer when this dialogue was the one
	/// that set it.
	/// </summary>
	private bool _staticPlayer = true;

	/// <summary>
	/// Handle of the running WaitForInput loop, stopped after each handled press.
	/// </summary>
	private Coroutine waitCoroutine;
	private float lastAction;

	private FMOD.Studio.EventInstance e_dialogueBgm;
	private bool changedBgm = false;

	private void Awake() {
		main = this;
	}

	private void Start() {
		dialogueBox.SetActive(false);
		eventSystem = EventSystem.current;
		InputDetector.UpdateButtonIcon += UpdateInputIcons;
	}

	private void OnDestroy() {
		InputDetector.UpdateButtonIcon -= UpdateInputIcons;
	}

	private void UpdateInputIcons(ControllerIconsPack iconsPack) {
		ui_nextIcon.sprite = iconsPack.JumpIcon();
		ui_choiceIcon.sprite = iconsPack.JumpIcon();
		ui_closeIcon.sprite = iconsPack.PowerUpOrCancelIcon();
	}

	/// <summary>
	/// Lets callers pass a sentence callback without giving the staticPlayer flag, which defaults
	/// to true here.
	/// </summary>
	public void StartDialogue(DialogueRoot dialogueRoot, System.Action _dialogueCallback, System.Action<string> _sentenceCalback) { StartDialogue(dialogueRoot, _dialogueCallback, true, _sentenceCalback); }

	public void StartDialogue(DialogueRoot dialogueRoot, System.Action _dialogueCallback = null, bool staticPlayer = true, System.Action<string> _sentenceCalback = null) {
		// Reset so that EndDialogue only stops music started by this call.
		changedBgm = false;
		
		_staticPlayer = staticPlayer;
		dialogueCallback = _dialogueCallback;
		sentenceCallback = _sentenceCalback;

		if(_staticPlayer) {
			GameMaster.main.StaticPlayer = true;
		}

		RuntimeManager.PlayOneShot(dialogueStartSfx);

		// A null or empty music event leaves the current music and snapshot untouched.
		if(dialogueRoot.backGroundMusic != null && !dialogueRoot.backGroundMusic.Equals(string.Empty)) {
			e_dialogueBgm = RuntimeManager.CreateInstance(dialogueRoot.backGroundMusic);
			e_dialogueBgm.start();

			AudioManager.main.SetDialogueSnapshot(true);
			changedBgm = true;
		}

		if(dialogueRoot.avatar != null) {
			avatarImage.gameObject.SetActive(true);
			avatarImage.sprite = dialogueRoot.avatar;
		} else {
			avatarImage.gameObject.SetActive(false);
		}

		// String IDs are built as prefix plus underscore plus a suffix; a prefix "guard" gives
		// "guard_name" for the speaker and "guard_" plus the sentence ID for each line.
		prefix = dialogueRoot.prefix + "_";
		// Overwrites the serialized setting for each root, and the new value persists after the
		// dialogue ends.
		allToUpper = dialogueRoot.allToUpper;
		nameText.text = allToUpper ? Lang.GetString(prefix + "name").ToUpper() : Lang.GetString(prefix + "name");
		
		activeDialogue = dialogueRoot;

		for(int i=0; i<borders.Count; i++) {
			borders[i].color = dialogueRoot.borderColor;
		}

		buttonClose.SetActive(dialogueRoot.canSkip);

		dialogueBox.SetActive(true);

		// A FontSize value outside these three leaves the previous size in place.
		switch(dialogueRoot.fontSize) {
			case FontSize.small:
				dialogueText.fontSize = small;
				break;
			
			case FontSize.medium:
				dialogueText.fontSize = medium;
				break;

			case FontSize.large:
				dialogueText.fontSize = large;
				break;
		}

		lastAction = Time.time + safeTime;
		DisplaySentence();
	}

	/// <summary>
	/// Called with the index of the chosen child node. A node with a single child shows Next
	/// instead of choices, so index 0 is the only valid index there. The choice callback receives
	/// "choice_0" or "choice_1" before the move, a null child ends the dialogue, and the button
	/// sound only plays when the dialogue moves on.
	/// </summary>
	public void GetChoice(int index) {
		// No following nodes, the dialogue is over
		if(activeDialogue.nodes.Count == 0) {
			EndDialogue();
			return;
		}

		// Callback of choice
		if(sentenceCallback != null) {
			sentenceCallback("choice_" + index);
		}
		
		// Find next sentence by sequence index
		if(activeDialogue.GetNode(index) != null) {
			activeDialogue = activeDialogue.GetNode(index);
			DisplaySentence();
		} else {
			EndDialogue();
			return;
		}

		PlayButtonSound();
	}
	
	private void DisplaySentence() {
		// Hide all buttons, just to be safe
		buttonsChoice.SetActive(false);
		buttonNext.SetActive(false);
		// Clearing the selection is what lets the vertical-axis branch in InputManager select the
		// first choice again.
		eventSystem.SetSelectedGameObject(null);

		// Receiving a new sentence causes the interruption of the previous in case it's typing
		StopAllCoroutines();
		StartCoroutine(TypeSentence(allToUpper ? Lang.GetString(prefix + activeDialogue.sentence).ToUpper() : Lang.GetString(prefix + activeDialogue.sentence)));
	}

	public void EndDialogue() {
		dialogueBox.SetActive(false);

		RuntimeManager.PlayOneShot(dialogueEndSfx);

		// The music instance is released only when this dialogue started one.
		if(changedBgm) {
			e_dialogueBgm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			e_dialogueBgm.release();
			AudioManager.main.SetDialogueSnapshot(false);
		}

		for(int i=0; i<borders.Count; i++) {
			borders[i].color = Color.white;
		}

		if(_staticPlayer) {
			GameMaster.main.StaticPlayer = false;
		}

		if(dialogueCallback != null) {
			dialogueCallback();
		}
	}

	private void DelayedSnapshotChange() {
		AudioManager.main.SetDialogueSnapshot(false);
	}

	private void InputManager() {
		// Works as a cooldown to judge receiving the input after displaying a sentence
		if(lastAction > Time.time) {
			return;
		}

		// Can use regular buttons, mouse and keyboard
		if(Input.GetButtonDown("Jump") && buttonsChoice.activeInHierarchy) {
			// Submits whichever choice button is selected. Polling then stops, and the next
			// TypeSentence starts a fresh loop.
			ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
			StopCoroutine(waitCoroutine);
			lastAction = Time.time + safeTime;
		}
		else if(Input.GetButtonDown("Jump") && buttonNext.activeInHierarchy) {
			// Callback of sentence
			if(sentenceCallback != null && activeDialogue.onFinishFeedback != string.Empty) {
				sentenceCallback(activeDialogue.onFinishFeedback);
			}

			ExecuteEvents.Execute(buttonNext, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
			StopCoroutine(waitCoroutine);
			lastAction = Time.time + safeTime;
		}
		else if(Input.GetButtonDown("BButton") && buttonClose.activeInHierarchy) {
			ExecuteEvents.Execute(buttonClose, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
			StopCoroutine(waitCoroutine);
			lastAction = Time.time + safeTime;
		}
		// Used by keyboard or controller
		else if(buttonsChoice.activeInHierarchy && Mathf.Abs(Input.GetAxisRaw("Vertical")) > 0.5f && eventSystem.currentSelectedGameObject == null) {
			eventSystem.SetSelectedGameObject(choice0label.gameObject.transform.parent.gameObject);
			PlayButtonSound();
		}
	}

	private void PlayButtonSound() {
		RuntimeManager.PlayOneShot(dialogueStartSfx);
	}

	private IEnumerator TypeSentence(string sentence) {
		dialogueText.text = string.Empty;
		
		// More than one child means a choice is shown. Its two labels come from the sentence ID
		// plus "_reactA" and "_reactB", so children past index 1 are never offered.
		bool hasChoice = activeDialogue.nodes.Count > 1;

		if(hasChoice) {
			choice0label.text = allToUpper ? Lang.GetString(prefix + activeDialogue.sentence + "_reactA").ToUpper() : Lang.GetString(prefix + activeDialogue.sentence + "_reactA");
			choice1label.text = allToUpper ? Lang.GetString(prefix + activeDialogue.sentence + "_reactB").ToUpper() : Lang.GetString(prefix + activeDialogue.sentence + "_reactB");
		}

		for(int i=0; i<sentence.Length; i++) {
			dialogueText.text += sentence[i];

			// One character is shown per frame, and the close and skip keys are checked after each
			// one.
			yield return null;

			if(Input.GetButtonDown("BButton") && buttonClose.activeInHierarchy) {
				ExecuteEvents.Execute(buttonClose, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
				StopCoroutine(waitCoroutine);
				yield break;
			}

			// Skipping shows the whole sentence. The extra frame lets this Jump press end before
			// the buttons appear.
			if(Input.GetButtonDown("Jump") && canSkipTypingEffect) {
				dialogueText.text = sentence;
				yield return null;
				break;
			}
		}

		if(hasChoice) {
			buttonsChoice.SetActive(true);
			eventSystem.SetSelectedGameObject(choice0label.gameObject.transform.parent.gameObject);
		} else {
			buttonNext.SetActive(true);
			eventSystem.SetSelectedGameObject(buttonNext);
		}
    
		// The cooldown restarts once the buttons are visible, so a press carried over from the
		// typing phase cannot submit them at once.
		lastAction = Time.time + safeTime;
		waitCoroutine = StartCoroutine(WaitForInput());
	}

	private IEnumerator WaitForInput() {
		while(true) {
			InputManager();
			yield return null;
		}
	}
}
