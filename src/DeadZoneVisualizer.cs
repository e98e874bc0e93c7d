/*
 * Shades this object's collider bounds with a colored gizmo cube in the Scene view, also in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeadZoneVisualizer : MonoBehaviour {

	[SerializeField]
	Color _color = Color.grey;

	Collider col;

	void Start () {

		col = GetComponent< Collider > ();
	}

	void OnDrawGizmos ()
	{

		if ( col == null )
			return;

		Gizmos.color = _color;
		Gizmos.DrawCube ( col.bounds.center, col.bounds.size );
	}

}
