/*
 * Spins this object continuously about one chosen axis, in world or local space as set by
 * relativeTo.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

	[SerializeField]
	float speed;

	enum e_axis { x, y, z };

	[SerializeField]
	e_axis axis;

	[SerializeField]
	Space relativeTo;

	Vector3 v_axis;

	void Start ()
	{
		switch (axis)
		{
			case e_axis.x:
				v_axis = Vector3.right;
				break;
			case e_axis.y:
				v_axis = Vector3.up;
				break;
			case e_axis.z:
				v_axis = Vector3.forward;
				break;
			default:
				break;
		}
	}

	void LateUpdate ()
	{
		// Scaling by deltaTime makes speed degrees per second; for example, 90 gives a quarter
		// turn each second.
		transform.Rotate (v_axis, speed * Time.deltaTime, relativeTo );
	}
}
