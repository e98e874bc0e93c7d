/*
 * A grabbable bomb that explodes on a hard impact or a press, on damage after a 0.1 s delay, or,
 * when isTimed, when a fuse started by Grab runs out. Explode damages each other collider within
 * damageRadius that carries an IKillable, freezes the body, plays the particles, camera shake and
 * sound, and can schedule Reborn, which returns the bomb to its spawn pose. Start records that
 * pose and hooks the checkpoint manager. Each checkpoint snapshot registers LoadCheckpointState,
 * which restores the saved transform and releases any grab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(ShowContextButton))]
public class GrabbableTimeBomb : MonoBehaviour, IGrabbable, IPressable, IKillable, IRestorable {
	#region scene
	[Header("Object Configuration")]
	public GameObject artObject;
	[EnumFlag("Kind")]
	public ObjectKind kind;
	#endregion

	#region parameters
	[Header("Dropping Configuration")]
	[SerializeField]
	bool resetRotation;
	[SerializeField]
	GameObject fxParticlePrefab;

	[Header("Timer")]
	[SerializeField]	bool isTimed;

	[Header("Events")]
	[SerializeField]
	UnityEvent onDestroyEvent;
	[SerializeField]
	UnityEvent onRespawnEvent;
	#endregion

	#region sounds
	[Header("Sound Effects")]
	[FMODUnity.EventRef]
	[SerializeField] private string sfx_Explosion = default;
	#endregion

	#region hidden variables
	Transform parentFolder;
	Vector3 startPoint;
	Quaternion startRotation;
	ParticleSystem fxParticle;
	Rigidbody rb;
	ShowContextButton contextButton;
	/// <summary>
	/// Set by Grab and cleared by Drop or a reload; while it is set, LateUpdate leaves the context
	/// button alone.
	/// </summary>
	bool grab;	// is grabbing a player
	#endregion

	#region logic scene
	[Header("Explosion Configuration")]
	[SerializeField]	int damage = 1;
	[SerializeField]	bool explodeOnImpact = true;
	[SerializeField]	float damageRadius = 1.5f;
	[SerializeField]	float maxCollisionForce = 5f;

	[Header("Respawn Configutarion")]
	public bool canReborn = true;
	public bool turnInKinect = true;
	[SerializeField]	float rebornTime = 2f;

	[SerializeField]	float timer = 4f;
	
	/// <summary>
	/// Read and written by the holder through IsAvailable and SetAvailable; a reload resets it to
	/// true if the bomb was held.
	/// </summary>
	bool isAvailable = true;
	#endregion

	#region saved parameters
	/// <summary>
	/// Snapshot from the latest checkpoint: the transform state through Utils and whether the bomb
	/// was held.
	/// </summary>
	ObjectState savedState; bool saved_Grab;
	#endregion


	void Awake() {
		contextButton = GetComponent<ShowContextButton>();
		rb = GetComponent<Rigidbody>();
	}

	void Start() {
		parentFolder = transform.parent;
		startPoint = transform.position;
		startRotation = transform.rotation;
		// The explosion particles are spawned as a child, so they travel with the bomb and Explode
		// only has to orient and play them.
		fxParticle = Instantiate(fxParticlePrefab, transform).GetComponent<ParticleSystem>();
		Utils.SaveObjectState(savedState, out savedState, transform);
		// Each checkpoint broadcast takes a fresh snapshot through SaveCheckpointState.
		CheckpointManager.main.CheckForActives += SaveCheckpointState;
	}

	void OnDestroy() {
		CheckpointManager.main.CheckForActives -= SaveCheckpointState;
	}

	void SaveCheckpointState() {
		saved_Grab = grab;
		Utils.SaveObjectState(savedState, out savedState, transform);
		// Each snapshot registers the reload handler, so a later reload restores this snapshot.
		CheckpointManager.main.OnReload_Temporary += LoadCheckpointState;
	}

	void LoadCheckpointState() {
		// A fuse lit before the reload goes out, so the restored bomb does not explode afterwards.
		StopAllCoroutines();
		Utils.Load(savedState, transform);
		// A bomb still held at the reload is let go of too, so it can be grabbed again.
		if(grab) {
			grab = false;
			isAvailable = true;
		}
		if(saved_Grab) {	// grab force drop
			transform.SetParent(parentFolder);
			rb.isKinematic = false;
			rb.detectCollisions = true;
		}
	}

	public ObjectKind GetKind() {
		return kind;
	}

	public void Grab(Transform anchor) {
		// Stopping every coroutine restarts the fuse on each new grab and cancels a pending
		// TurnInKinect or delayed explosion.
		StopAllCoroutines();
		// Collisions are off and the body is kinematic so the held bomb cannot set off
		// OnCollisionEnter or drift away from the anchor.
		rb.detectCollisions = false;
		rb.isKinematic = true;
		rb.velocity = rb.angularVelocity = Vector3.zero;
		
		transform.SetParent(anchor);
		transform.localPosition = Vector3.zero;

		// With the default timer of 4 the bomb explodes about 4 seconds after this grab; Drop does
		// not stop the fuse, only a new grab, an explosion or a reload does.
		if(isTimed) {
			StartCoroutine(Timer());
		}

		grab = true;
		if(contextButton != null) {
			contextButton.Deactivate();
		}
	}

	public void Drop(Vector3 dir, float dropPower) {
		transform.SetParent(parentFolder);
		rb.detectCollisions = true;
		rb.isKinematic = false;
		// VelocityChange adds dir * dropPower straight to the velocity regardless of mass, e.g.
		// dir (0,0,1) with power 5 gives 5 m/s forward.
		rb.AddForce(dir * dropPower, ForceMode.VelocityChange);
		if(resetRotation) {
			AlignRotation(rb);
		}
		
		grab = false;

		if(contextButton != null) {
			contextButton.SetInterval(1.5f);
		}
	}

	public void Vanish() {
		transform.SetParent(parentFolder);
		gameObject.SetActive(false);
	}

	public bool IsAvailable() {
		return isAvailable;
	}

	public void SetAvailable(bool value) {
		isAvailable= value;
	}

	public void Press(IKillable attackOwner) {
		if(explodeOnImpact) {
			Explode(Vector3.up);
		}
	}

	public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind) {
		if(explodeOnImpact) {
			// The 0.1 s delay makes a bomb caught in another bomb's blast go off just after it,
			// outside that bomb's overlap loop.
			StartCoroutine(ExplodeDelay(0.1f));
		}
	}



	

	/// <summary>
	/// Only the horizontal part of the forward axis is kept, so the body is turned upright while
	/// facing the same heading.
	/// </summary>
	void AlignRotation(Rigidbody rb) {
		Vector3 direction = transform.forward;
		direction.y = 0;
		rb.MoveRotation(Quaternion.LookRotation(direction));
		Debug.DrawRay(transform.position, direction, Color.red, 10f);
	}

	void OnCollisionEnter(Collision col) {
		if(!explodeOnImpact) 	return;

		// Squared speeds avoid a square root: with maxCollisionForce 5, a 4 m/s hit (16 < 25) is
		// ignored and a 6 m/s hit (36) explodes.
		if(col.relativeVelocity.sqrMagnitude < maxCollisionForce * maxCollisionForce) {
			return;
		}
		Debug.DrawRay(col.contacts[0].point, col.contacts[0].normal, Color.red, 10f);
		Explode(col.contacts[0].normal);

		
	}

	void OnTriggerEnter(Collider other) {
		// A dead zone schedules Reborn after rebornTime whether or not canReborn is set, with
		// collisions off in the meantime.
		if(other.CompareTag("DeadZone")) {
			rb.detectCollisions = false;
			Invoke("Reborn", rebornTime);
		}
	}

	void Explode(Vector3 dir) {
		StopAllCoroutines();
		transform.parent = parentFolder;
		// The collider stays off until Reborn turns it back on.
		GetComponent<Collider>().enabled = false;
		CastForIKillables();

		rb.detectCollisions = false;
		rb.isKinematic = true;
		rb.velocity = rb.angularVelocity = Vector3.zero;
		onDestroyEvent.Invoke();
		
		fxParticle.transform.rotation = Quaternion.LookRotation(Vector3.up);
		fxParticle.Play();

		Singleton<CameraShake>.main.LargeShake(transform);

		FMODUnity.RuntimeManager.PlayOneShot(sfx_Explosion, transform.position);

		// Without canReborn the bomb stays where it blew up, kinematic and with its collider off,
		// until Restore calls Reborn.
		if(canReborn) {
			Invoke("Reborn", rebornTime);
		}
	}

	void CastForIKillables() {
		Collider self = GetComponent<Collider>();
		Collider[] cols = Physics.OverlapSphere(transform.position, damageRadius);
		foreach(Collider col in cols) {
			// Skip self bomb
			if(col == self)    continue;

			IKillable iKillable = col.GetComponent<IKillable>();
			if(iKillable == null) continue;

			// The damage direction is the unnormalised offset from the bomb to the victim's
			// transform, e.g. a victim 1 m east gets (1, 0, 0).
			iKillable.ApplyDamage(damage, col.transform.position - transform.position, kind);
		}
	}

	/// <summary>
	/// Puts the bomb back at its spawn pose with physics and collider on; with turnInKinect it
	/// falls for 0.2 s and is then frozen kinematic.
	/// </summary>
	void Reborn() {
		transform.rotation = startRotation;
		transform.position = startPoint;
		rb.velocity = rb.angularVelocity = Vector3.zero;
		rb.detectCollisions = true;
		rb.isKinematic = false;
		GetComponent<Collider>().enabled = true;
		onRespawnEvent.Invoke();
		if(turnInKinect) {
			StartCoroutine(TurnInKinect(0.2f));
		}
	}

	IEnumerator Timer() {
		// The countdown uses scaled frame time, so a paused time scale pauses the fuse.
		float t = timer;
		while(t > 0) {
			t -= Time.deltaTime;
			yield return null;
		}
		Explode(Vector3.up);
	}

	IEnumerator TurnInKinect(float delay) {
		yield return new WaitForSeconds(delay);
		rb.isKinematic = true;
	}

	IEnumerator ExplodeDelay(float delay) {
		yield return new WaitForSeconds(delay);
		Explode(Vector3.up);		
	}

	public void Restore() {
		Reborn();
	}

	void LateUpdate() {
		if(grab)	return;
		if(contextButton != null) {
			contextButton.LateUpdateState();
		}
	}
}
