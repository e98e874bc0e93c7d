using UnityEngine;

/// <summary>
/// Tracks the last device the player pressed and tells listeners to swap their button icons to
/// match.
/// </summary>
public class InputDetector : Singleton<InputDetector> {
	public enum InputType {
		keyboard,
		gamepad
	}
	public delegate void MyDelegate (ControllerIconsPack pack);
	public static MyDelegate UpdateButtonIcon;
	public ControllerIconsPack iconsPack;
	public static InputType ControllerInput = InputType.keyboard;

	private void Awake () {
		if (main != null)
			Destroy (main.gameObject);
		main = this;
	}

	/// <summary>
	/// Waits one frame so other components can subscribe to UpdateButtonIcon in their own Start
	/// before the default icons are pushed.
	/// </summary>
	private System.Collections.IEnumerator Start () {
		yield return null;
		//set up default icons
		if (UpdateButtonIcon != null)
			UpdateButtonIcon (iconsPack);
	}

	/// <summary>
	/// Only a change of device fires the event: while on gamepad only keyboard keys are checked,
	/// and while on keyboard only the first four joystick buttons.
	/// </summary>
	private void LateUpdate () {
		if (ControllerInput == InputType.gamepad) {
			if (Input.GetKeyDown (KeyCode.Space) ||
				   Input.GetKeyDown (KeyCode.E) ||
				   Input.GetKeyDown (KeyCode.LeftShift) ||
				   Input.GetKeyDown (KeyCode.RightShift) ||
				   Input.GetKeyDown (KeyCode.LeftControl) ||
				   Input.GetKeyDown (KeyCode.RightControl) ||
				   Input.GetKeyDown (KeyCode.W) ||
				   Input.GetKeyDown (KeyCode.A) ||
				   Input.GetKeyDown (KeyCode.S) ||
				   Input.GetKeyDown (KeyCode.D) ||
				   Input.GetKeyDown (KeyCode.LeftArrow) ||
				   Input.GetKeyDown (KeyCode.UpArrow) ||
				   Input.GetKeyDown (KeyCode.DownArrow) ||
				   Input.GetKeyDown (KeyCode.RightArrow)) {

				ControllerInput = InputType.keyboard;
				if (UpdateButtonIcon != null)
					UpdateButtonIcon (iconsPack);
			}
		} else if (Input.GetKeyDown (KeyCode.Joystick1Button0) ||
			   Input.GetKeyDown (KeyCode.Joystick1Button1) ||
			   Input.GetKeyDown (KeyCode.Joystick1Button2) ||
			   Input.GetKeyDown (KeyCode.Joystick1Button3)) {

			ControllerInput = InputType.gamepad;
			if (UpdateButtonIcon != null)
				UpdateButtonIcon (iconsPack);
		}

	}

	/// <summary>
	/// Clears the static event so handlers from a torn-down scene are not kept alive or called; a
	/// detector already replaced by a newer one leaves the event and main to it.
	/// </summary>
	private void OnDestroy () {
		if (main != this)
			return;
		UpdateButtonIcon = null;
		main = null;
	}
}
