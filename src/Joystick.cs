/*
 * Turns touches on the left half of the screen into a floating on-screen stick, tracks UI buttons,
 * and exposes both through static GetAxis and GetButtonDown/Up calls. Start fills the static
 * button table and attaches a JoystickButton to each button, and that component's pointer events
 * set state. Update moves the stick and writes the static axes, then LateUpdate copies state into
 * lastState so a press or release reads true for one frame. All instances share the static fields,
 * and those fields stay empty until Start runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Joystick : MonoBehaviour
{
	/// <summary>
	/// This is the radius in UI units that the knob can travel; the axis values are divided by it,
	/// so it must be above zero.
	/// </summary>
	public float range = 100f;
	public float fadeOutDuration = 1f;
	[Header("Joystick Configuration")]
	public GameObject joystick;
	public GameObject joystickBase;
	
	[Header("Inputs")]
	public UIJoystickButton[] buttons;
	/// <summary>
	/// Static table keyed by buttonCode, shared with JoystickButton and the static getters; Start
	/// replaces it.
	/// </summary>
	public static Dictionary<string, UIJoystickButton> _innerButtons = new Dictionary<string, UIJoystickButton>();

	[Header("Axis Names")]
	public string xAxisName = "Horizontal";
	public string yAxisName = "Vertical";
	private static float xAxis;
	private static float yAxis;
	private static string _xName;
	private static string _yName;

	private bool moving = false;
	private Vector2 center;
	private Vector2 axisDelta;
	/// <summary>
	/// A value of -1 means no finger owns the stick.
	/// </summary>
	private int fingerId = -1;
	private float xMidScreen;
	private CanvasGroup cGroup;

	void Start()
	{
		_xName = xAxisName;
		_yName = yAxisName;

		_innerButtons = new Dictionary<string, UIJoystickButton>();
		foreach (UIJoystickButton b in buttons)
		{
			// Add throws if two buttons share a buttonCode; each button then gets a forwarder tied
			// to its code.
			_innerButtons.Add(b.buttonCode, b);
			b.buttonUI.gameObject.AddComponent<JoystickButton>().bCode = b.buttonCode;
		}

		cGroup = joystickBase.GetComponent<CanvasGroup>();
		// Screen.width is an int, so the halving truncates: a width of 1081 gives 540.
		xMidScreen = Screen.width / 2;
		joystickBase.SetActive(false);
	}

	void Update()
	{
		// Input is skipped while time is frozen, so the axes keep their last values.
		if (Time.timeScale == 0) return;
		foreach (Touch t in Input.touches)
		{
			// Touches over UI such as the buttons are ignored, except for the finger already
			// driving the stick, which keeps control while it crosses a button.
			if (fingerId != t.fingerId && EventSystem.current.IsPointerOverGameObject(t.fingerId)) continue;
			if (t.phase == TouchPhase.Began)
			{
				// Only a new touch on the left half can claim the stick, and only while no other
				// finger holds it.
				if (t.position.x < xMidScreen && !moving)
				{
					moving = true;
					// Cancels any running FadeOut so it can't hide the base that was just shown
					// again.
					StopAllCoroutines();
					cGroup.alpha = 1f;
					center = t.position;
					fingerId = t.fingerId;
					joystickBase.transform.position = center;
					joystickBase.SetActive(true);
				}
			}
			if (t.fingerId == fingerId) {
				switch (t.phase)
				{
					case TouchPhase.Moved:
						// The offset from the touch-down point is capped at range: with range 100,
						// a drag of (150, 0) gives (100, 0).
						axisDelta = Vector2.ClampMagnitude(t.position - center, range);
						break;
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						fingerId = -1;
						// axisDelta is left as it is here; FadeOut eases it to zero.
						StartCoroutine(FadeOut());
						moving = false;
						break;
					default:
						break;
				}
			}
		}

		joystick.transform.localPosition = axisDelta;
		// The axes lie between -1 and 1: a drag of (60, 80) with range 100 gives x 0.6 and y 0.8.
		xAxis = axisDelta.x / range;
		yAxis = axisDelta.y / range;
	}

	void LateUpdate()
    {
		// Runs after every Update, so isDown and isUp hold only in the frame where a pointer event
		// changed state.
		foreach (KeyValuePair<string, UIJoystickButton> b in _innerButtons)
		{
			b.Value.lastState = b.Value.state;
		}
	}
	
	public static float GetAxis(string axis)
	{
		// Names are compared with the ones Start copied; any other name logs an error and returns
		// 0.
		if (axis == _xName) return xAxis;
		else if (axis == _yName) return yAxis;
		else
		{
			Debug.LogError("There is no axis named " + axis);
			return 0f;
		}
	}

	public static bool GetButtonDown(string button)
	{
		// A code missing from the table returns false, and GetButtonUp does the same.
		if (_innerButtons.ContainsKey(button))
		{
			return _innerButtons[button].isDown;
		}

		return false;
	}

	public static bool GetButtonUp(string button)
	{
		if (_innerButtons.ContainsKey(button))
		{
			return _innerButtons[button].isUp;
		}

		return false;
	}

	IEnumerator FadeOut()
	{
		float t = 0f;
		Vector2 tempPos = axisDelta;
		while (t < 1f)
		{
			// Lerp clamps t*4 at 1, so the knob reaches the center in the first quarter of the
			// fade while alpha falls over all of it. With fadeOutDuration 1 and t at 0.25, the
			// knob is centered and alpha is 0.75.
			axisDelta = Vector2.Lerp(tempPos, Vector2.zero, t * 4);
			cGroup.alpha = Mathf.Lerp(1f, 0f, t);
			t += Time.deltaTime / fadeOutDuration;
			yield return null;
		}
		joystickBase.SetActive(false);
	}
}

/// <summary>
/// One button entry. state follows the pointer being down, and lastState is state as of the last
/// LateUpdate.
/// </summary>
[System.Serializable]
public class UIJoystickButton
{
	public Button buttonUI;
	public string buttonCode;
	[HideInInspector] public bool state;
	[HideInInspector] public bool lastState;
	/// <summary>
	/// Down is the frame where state turns true, and up is the frame where it turns false.
	/// </summary>
	public bool isDown { get { return (state && !lastState); } }
	public bool isUp { get { return (!state && lastState); } }
}
