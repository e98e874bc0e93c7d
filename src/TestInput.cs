/*
 * Reads input axes, turns them into a camera-relative move vector, and uses it to drive the
 * SeventhController on the same object with moves, turns, jumps and an optional per-frame update
 * that the U key switches on and off.
 */
using UnityEngine;

public class TestInput : MonoBehaviour {
    SeventhController controller;
    bool doUpdate = false;
	void Start () {
		controller = GetComponent<SeventhController>();
	}
	
	void Update () {
        Vector3 moveVector = GetMoveVector();
        // The threshold is a squared length, so input shorter than about 0.014 is ignored.
        if (moveVector.sqrMagnitude > 0.0002f)
        {
            controller.Move(moveVector * 3 * Time.deltaTime);
            controller.Rotate(moveVector);
        }
        if (Input.GetButtonDown("Jump"))
        {
            controller.Jump();
        }
        if (doUpdate) {
            controller.SC_Update();
        } 

        if (Input.GetKeyDown(KeyCode.U)) {
            doUpdate = !doUpdate;
        }
    }

    public Vector3 GetMoveVector()
    {
        float horzAxis = Input.GetAxis("Horizontal");
        float vertAxis = Input.GetAxis("Vertical");

        Vector3 flatLookVector = Camera.main.transform.forward;
        // Dropping the vertical part keeps movement level even when the camera looks down.
        flatLookVector.y = 0;
        flatLookVector.Normalize();

        Quaternion moveOrientation = Quaternion.LookRotation(flatLookVector, Vector3.up);

        Vector3 moveVector = moveOrientation 
            * new Vector3(horzAxis, 0, vertAxis);

        // Caps the length at 1, so diagonal input such as (1,0,1), with length about 1.41, moves
        // no faster than straight input.
        moveVector = Vector3.ClampMagnitude(moveVector, 1);
        return moveVector;
    }
}
