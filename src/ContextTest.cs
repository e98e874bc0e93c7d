/*
 * Debug harness: keys 1 to 4 add and remove toDrop (depth 0) and toPlace (depth 1) on the X
 * button, and keys 5 to 8 do the same on the A button, all through ContextControl.main.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContextTest : MonoBehaviour {
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            ContextControl.main.Add(ActionTag.toDrop, 0, inButton.XButton);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            ContextControl.main.Remove(ActionTag.toDrop, inButton.XButton);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3)) {
            // After pressing 1 and then 3, toPlace outranks toDrop. Pressing 4 then leaves only
            // toDrop, which is shown through the single-context path.
            ContextControl.main.Add(ActionTag.toPlace, 1, inButton.XButton);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4)) {
            ContextControl.main.Remove(ActionTag.toPlace, inButton.XButton);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5)) {
            ContextControl.main.Add(ActionTag.toDrop, 0, inButton.AButton);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6)) {
            ContextControl.main.Remove(ActionTag.toDrop, inButton.AButton);
        }

        if (Input.GetKeyDown(KeyCode.Alpha7)) {
            ContextControl.main.Add(ActionTag.toPlace, 1, inButton.AButton);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8)) {
            ContextControl.main.Remove(ActionTag.toPlace, inButton.AButton);
        }
    }
}
