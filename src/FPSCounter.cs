/*
 * Shows a smoothed frame rate as a whole number from 1 to 99.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {

	[SerializeField]
	Text fpsDisplay;

	float deltaTime = 0.0f;

	void Update ()
	{

		// Moves the average 10% toward the latest unscaled frame time; for example, 0.020 and a
		// 0.030 frame give 0.021, about 48 fps.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
		float fps = 1.0f / deltaTime;
		fps = Mathf.Clamp (fps, 1, 99);
		fps = Mathf.Round (fps);


		fpsDisplay.text = fps.ToString ();
	}

}
