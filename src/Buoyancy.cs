using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Se necesita un collider con el tag "Water" como trigger
/// y que el gameobject propio tenga rigidbody.
/// </summary>
public class Buoyancy : MonoBehaviour, IReceiveJumpCallback {

	float sinePhase;

	private Rigidbody rb;
	private bool isBuoying;

	[Header ("Events")]

	[SerializeField]
	UnityEvent onBuoyancyStartEvent;

	[SerializeField]
	UnityEvent onBuoyancyEndEvent;

	[SerializeField]
	UnityEvent onTimeUpEvent;

	[Header ("Buoyancy Configuration")]
	[SerializeField]
	bool rebornWhenOnWater = true;
	[SerializeField]
	float maxBuoyancyTime = 5;
	private float waterLevel;

	[Range (0.001f, 1)]
	[SerializeField]
	private float bounceFactor = 0.05f;
	[SerializeField]
	float damp = 1.5f;
	[SerializeField]
	float waterDrag = 1f;
	[SerializeField]
	float waterAngDrag = 1f;
	[SerializeField]
	private float yOffset = 0.25f;
	private float origDrag, origAngDrag, buoyancyEndTime;

	[Header ("Receive Jump On Water")]
	[SerializeField]
	private float receiveJumpPower = 3;
	[SerializeField]
	private float sineAmplitude = 0.03f;
	[SerializeField]
	private float sineFreq = 1;

	/// <summary>
	/// The drag values saved here are put back when the object leaves the water.
	/// </summary>
	void Start ()
	{
		rb = GetComponent<Rigidbody> ();
		origDrag = rb.drag;
		origAngDrag = rb.angularDrag;

		// A random phase keeps several floaters from bobbing in step.
		sinePhase = Random.Range (0f, 360f);
	}

	void Update ()
	{
		// A maxBuoyancyTime of 0 turns off the time-up event.
		if (!isBuoying || maxBuoyancyTime == 0)
			return;

		// After the time runs out, the event fires once until the object enters water again.
		if (rebornWhenOnWater && buoyancyEndTime < Time.time)
		{
			buoyancyEndTime = Mathf.Infinity;
			onTimeUpEvent.Invoke ();
		}

	}

	// Aca detecto el agua y me coloco flotando en eventos...
	//// REMPLAZAR EL "Water" con el tag que hayas escogido.
	void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Water"))
		{
			// The float target is the water object's pivot height plus yOffset, not the top of its
			// collider.
			waterLevel = other.transform.position.y + yOffset;
			isBuoying = true;
			buoyancyEndTime = Time.time + maxBuoyancyTime;
			rb.drag = waterDrag;
			rb.angularDrag = waterAngDrag;
			onBuoyancyStartEvent.Invoke ();
		}
	}

	void OnTriggerExit (Collider other)
	{
		if ( other.CompareTag( "Water" ) )
		{
			DisableBuoyancy ();
		}
	}


	/// <summary>
	/// Returns early when not floating, so the end event never fires twice.
	/// </summary>
	public void DisableBuoyancy ()
	{
		if (!isBuoying)
			return;

		isBuoying = false;
		rb.drag = origDrag;
		rb.angularDrag = origAngDrag;

		onBuoyancyEndEvent.Invoke();
	}

	void FixedUpdate ()
	{
		if ( !isBuoying )
			return;

		// This works as a spring toward waterLevel with a small sine wobble. Example: 0.1 below
		// the target with bounceFactor 0.05 gives an upward force of 2, less damp times vertical
		// velocity.
		float _tarForce = waterLevel - transform.position.y;
		_tarForce += Mathf.Sin( ( Time.time + sinePhase) * Mathf.PI * sineFreq) * sineAmplitude;

		// Esto normaliza el bounce, así el resorte no se sale pa la verga
		float _yForce = _tarForce / bounceFactor;
		Vector3 force = Vector3.up * (_yForce - rb.velocity.y * damp);
		rb.AddForce (force);
	}

	/// <summary>
	/// A jump landing on the object pushes it down as an impulse, and the spring then lifts it
	/// back.
	/// </summary>
	public void OnReceiveJump ( Transform j_transform = null, IKillable j_killable = null)
	{
		if (rb != null)
		{
			rb.AddForce( Vector3.down * receiveJumpPower, ForceMode.Impulse );
		}
	}
}
