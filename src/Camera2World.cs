/*
 * Publishes the main camera's camera-to-world matrix to all shaders before each cull.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Camera2World : MonoBehaviour {

	[SerializeField]
	Camera cam;

	void OnPreCull ()
	{
		Shader.SetGlobalMatrix ("_Camera2World", Camera.main.cameraToWorldMatrix);
	}
	
}
