/*
 * Holds the action key, which Initialize loads from the PlayerPrefs entry "actionKey" with
 * JoystickButton2 as the default.
 */
using UnityEngine;

public class ControlInput {
	public static KeyCode action;

	public static void Initialize() {
		// Enum.Parse throws if the stored string is not a KeyCode name.
		action = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("actionKey", "JoystickButton2"));
	}
}
