/*
 * Feeds this object's position to the fog material's _Center every frame, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FogCenter : MonoBehaviour {

	public Material fogMat;
	
	void LateUpdate () {

		if ( fogMat == null )
			return;

		fogMat.SetVector ("_Center", transform.position);
	}
}
