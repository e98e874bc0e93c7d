/*
 * Each frame, logs presses and releases of buttons A, B, X and Y through Joystick's static
 * queries; a code that is absent from the button table never logs.
 */
using UnityEngine;

public class JoystickTest : MonoBehaviour
{
	void Start () {
		
	}
	
	void Update ()
	{
		if (Joystick.GetButtonDown("A")) Debug.Log("BUTTON A PRESSED");
		if (Joystick.GetButtonUp("A")) Debug.Log("BUTTON A RELEASED");
		
		if (Joystick.GetButtonDown("B")) Debug.Log("BUTTON B PRESSED");
		if (Joystick.GetButtonUp("B")) Debug.Log("BUTTON B RELEASED");
		
		if (Joystick.GetButtonDown("X")) Debug.Log("BUTTON X PRESSED");
		if (Joystick.GetButtonUp("X")) Debug.Log("BUTTON X RELEASED");
		
		if (Joystick.GetButtonDown("Y")) Debug.Log("BUTTON Y PRESSED");
		if (Joystick.GetButtonUp("Y")) Debug.Log("BUTTON Y RELEASED");
	}
}
