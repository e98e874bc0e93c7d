/*
 * Makes the object drift in a Perlin-noise wobble around a center that eases in from startOffset
 * back to its enabled position. OnEnable records the origin and starts that ease, and OnDisable
 * stops it and snaps the object back to the origin.
 */
using System.Collections;
using UnityEngine;

public class HealerMove : MonoBehaviour {

	[SerializeField]
	float intensity = 0.25f;
	[SerializeField]
	float speed = 0.7f;
	[SerializeField]
	float startMoveTime = 1.2f;

	[SerializeField]
	Vector3 startOffset;
	[SerializeField]
	AnimationCurve moveCurve;

	Vector3 center, origin;
	float seed;
	// Use this for initialization
	void Start () {
		
	}

	void OnEnable ()
	{
		origin = transform.position;
		center = origin + startOffset;
		// The random seed makes each instance sample a different noise track.
		seed = Random.value;

		StartCoroutine (StartMove ());
	}

	void OnDisable ()
	{
		StopAllCoroutines ();
		transform.position = origin;
	}

	void LateUpdate ()
	{
		float x = Mathf.PerlinNoise(seed, Time.time * speed) - 0.5f;
		float y = Mathf.PerlinNoise(seed + 0.5f, Time.time * speed) - 0.5f;
		float z = Mathf.PerlinNoise(seed + 1, Time.time * speed) - 0.5f;
		Vector3 offset = new Vector3(x, y, z);
		// Each axis offset stays roughly within ±0.5, so an intensity of 0.25 gives about ±0.125
		// units.
		transform.position = center + offset * intensity;
	}

	IEnumerator StartMove ()
	{
		float t = 0;
		while (t < 1)
		{
			center = Vector3.Lerp ( origin + startOffset, origin, moveCurve.Evaluate (t)  ) ;
			t += Time.deltaTime / startMoveTime;
			yield return null;
		}
		// t overshoots 1 on the last step, so center is set exactly to origin here.
		center = origin;
	}

	void OnDrawGizmos ()
	{
		Color col = Color.green;
		col.a = 0.7f;
		Gizmos.color = col;
		Gizmos.DrawSphere( transform.position, 0.2f );
	}
}
