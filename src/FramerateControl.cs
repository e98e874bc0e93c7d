/*
 * Switches the target frame rate when the number keys 1 to 6 are pressed, from 10 up to 90 fps,
 * for example to see movement at low rates.
 */
using UnityEngine;

public class FramerateControl : MonoBehaviour {
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            SetFrameRate(10);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            SetFrameRate(15);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3)) {
            SetFrameRate(20);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4)) {
            SetFrameRate(30);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5)) {
            SetFrameRate(60);
        }

        if (Input.GetKeyDown(KeyCode.Alpha6)) {
            SetFrameRate(90);
        }
    }

    private void SetFrameRate(int value) {
        // Unity ignores targetFrameRate while vSync is on, so vSync is turned off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = value;
    }
}
