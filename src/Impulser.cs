/*
 * Holds a rigidbody still until Play releases it with a one-shot impulse; Restore freezes it again
 * at the local pose recorded in Start.
 */
using UnityEngine;

public class Impulser : MonoBehaviour, IRestorable {

	Rigidbody rb;

	[SerializeField]
	Vector3 force;

	Vector3 startLocalPosition;
	Quaternion startLocalRotation;

	void Start () {
		startLocalPosition = transform.localPosition;
		startLocalRotation = transform.localRotation;
		rb = GetComponent<Rigidbody> ();
		rb.isKinematic = true;
		rb.useGravity = false;
	}

	public void Play ()
	{
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.AddForce ( force, ForceMode.Impulse);
	}

	public void Restore ()
	{
		rb.isKinematic = true;
		rb.useGravity = false;

		Vector3 zero = Vector3.zero;
		// Velocities are cleared so that a later Play starts from rest.
		rb.angularVelocity = zero;
		rb.velocity = zero;

		transform.localPosition = startLocalPosition;
		transform.localRotation = startLocalRotation;
	}
}
