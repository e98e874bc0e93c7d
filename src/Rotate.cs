/*
 * Spins the object each frame about a chosen axis, in local or world space, at speed degrees per
 * second, skipping frames while its renderer is not visible.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public Space space;
	public Renderer rend;
	public float speed = 1f;
	public A axis = A.y;
	bool theresRenderer = true;
	public enum A {
		x = 0, y = 1, z = 2
	}

	void Start () {
		if ( rend == null ) {
			rend = GetComponent<Renderer> ();
			if ( rend == null ) {
				Debug.LogWarning ("Rotate: There's no Renderer Component in the Game Object '" + name + "'.");
				// If no renderer is found, the object rotates every frame regardless of
				// visibility.
				theresRenderer = false;
			}
		}
	}

	void Update () {
		if ( theresRenderer && !rend.isVisible )
			return;
		Vector3 temp = Vector3.up;
		switch ( axis ) {
		case A.x:
			temp = Vector3.right;
			break;
		case A.z:
			temp = Vector3.forward;
			break;
		default:
			break;
		}
		transform.Rotate ( temp, Time.deltaTime * speed, space );
	}
}
