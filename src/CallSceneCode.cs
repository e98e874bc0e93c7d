/*
 * Pressing P loads the scene named in sceneName, replacing the current one.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class CallSceneCode : MonoBehaviour {

	[SerializeField]
	private string sceneName;
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.P))
		{
			SceneManager.LoadScene (sceneName);
		}
	}
}
