/*
 * After each frame's updates, it moves this object to the centre of the box around all targets, or
 * onto the only target.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiddlePoint : MonoBehaviour {

	[SerializeField] List<Transform> targets;

	private void LateUpdate()
	{
		if(targets.Count == 0) return;

		transform.position = GetMiddlePoint();
	}

	private Vector3 GetMiddlePoint()
	{
		if(targets.Count == 1)
			return targets[0].position;

		// The box starts at the first target with zero size, so the origin never pulls the centre.
		Bounds bound = new Bounds(targets[0].position, Vector3.zero);
		foreach(Transform t in targets)
		{
			bound.Encapsulate(t.position);
		}

		return bound.center;
	}
}
