/*
 * Loads the saved action key at start and logs each press of it.
 */
using UnityEngine;

public class ControlInputTest : MonoBehaviour {
	private void Start() {
		ControlInput.Initialize();
	}

	private void Update() {
		if(Input.GetKeyDown(ControlInput.action)) {
			Debug.Log("Action is pressed");
		}
	}
}
