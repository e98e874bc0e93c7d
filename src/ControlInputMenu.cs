/*
 * Rebinds the action key. Escape toggles the menu panel, and the A and S keys set the action key
 * straight to JoystickButton2 or JoystickButton0 and save it. StartAssignment runs the AssignKey
 * coroutine, which waits until OnGUI catches a key event, then stores that key in
 * ControlInput.action and PlayerPrefs and writes its name on the current label. The waitingForKey
 * flag is shared by Update, the coroutine and OnGUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlInputMenu : MonoBehaviour {
	[Header("UI Configuration")]
	[SerializeField] private GameObject menuPanel;
	[SerializeField] private Text buttonText;
	
	/// <summary>
	/// OnGUI replaces this on every GUI event.
	/// </summary>
	private Event keyEvent = new Event();
	private KeyCode newKey;
	private bool waitingForKey;

	private void Start(){
		menuPanel.SetActive(false);
		waitingForKey = false;
	}

	private  void Update(){
		if(Input.GetKeyDown(KeyCode.Escape) && !waitingForKey) {
			menuPanel.SetActive(!menuPanel.activeInHierarchy);
			waitingForKey = true;
		}

		if(Input.GetKeyDown(KeyCode.A)){
			Debug.Log("Action on X button");
			ControlInput.action = (KeyCode)System.Enum.Parse(typeof(KeyCode), "JoystickButton2");
			// The key is saved by its enum name, which is the form ControlInput.Initialize parses
			// back.
			PlayerPrefs.SetString("actionKey", ControlInput.action.ToString());
		}

		if(Input.GetKeyDown(KeyCode.S)){
			Debug.Log("Action on A button");
			ControlInput.action = (KeyCode)System.Enum.Parse(typeof(KeyCode), "JoystickButton0");
			PlayerPrefs.SetString("actionKey", ControlInput.action.ToString());
		}
	}

	public void StartAssignment(string keyName) {
		// The label changes even when a wait is already running; in that case no second coroutine
		// is started.
		buttonText.text = "waiting key...";
		if(!waitingForKey) {
			StartCoroutine(AssignKey(keyName));
		}
	}

	/// <summary>
	/// Chooses which label the next assignment writes to, so it must be called before
	/// StartAssignment.
	/// </summary>
	public void SendText(Text _buttonText) {
		buttonText = _buttonText;
	}

	private IEnumerator AssignKey(string keyName) {
		waitingForKey = true;
		yield return WaitForKey();

		// Only "Action" stores the key; any other name consumes the key press without storing
		// anything.
		switch(keyName) {
			case "Action":
				ControlInput.action = newKey;
				PlayerPrefs.SetString("actionKey", newKey.ToString());
				buttonText.text = newKey.ToString();
				break;
		}
		
		yield return null;
	}

	private IEnumerator WaitForKey() {
		// Ends once OnGUI has caught a key into newKey and cleared the flag.
		while(waitingForKey) {
			yield return null;
		}
	}

	private void OnGUI() {
		keyEvent = Event.current;

		// isKey is true for both key-down and key-up events, so the first key event of either kind
		// while waiting is taken.
		if(keyEvent.isKey && waitingForKey) {
			newKey = keyEvent.keyCode;
			waitingForKey = false;
		}
	}
}
