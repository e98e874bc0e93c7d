/*
 * A truffle that starts buried, with its clue shown and a harvest label; the first Grab digs it up
 * and makes it a normal grabbable object. Once it is above ground, a press, damage or a hard
 * impact activates it. AttractionCasting then calls CastForAttractables every castInterval
 * seconds, pulling each IAttractable within affectRadius toward it. The first cast also starts a
 * durabilityTime countdown that ends in DestroyTruffle, which releases every attracted object and,
 * with canReborn, reburies the truffle at its spawn point. Checkpoint snapshots store the buried,
 * activated, held and dead-zone flags; a reload either restores them or ends an active truffle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GrabbableTruffle : MonoBehaviour, IGrabbable, IPressable, IKillable, IRestorable {
	#region scene
	[Header("Object Configuration")]
	public GameObject artObject;
	public GameObject clueObject;
	[EnumFlag("Kind")]
	public ObjectKind kind;
	public bool alignPlayerForward;
	#endregion

	#region parameters
	[Header("Dropping Configuration")]
	[SerializeField]
	bool resetRotation;
	[SerializeField]
	GameObject fxParticlePrefab;
	[Header("Events")]
	[SerializeField]
	UnityEvent onDestroyEvent;
	[SerializeField]
	UnityEvent onRespawnEvent;
	#endregion


	#region fx
	[Header("FX Configuration")]
	[SerializeField]
	ParticleSystem fxSmellParticle;
	[SerializeField]
	ParticleSystem fxHarvestParticle;
	[SerializeField]
	GameObject fxDestroyParticlePrefab;
	ParticleSystem fxDestroyParticle;
	#endregion

	#region sounds
	[Header("Sounds")]
	[FMODUnity.EventRef]
	[SerializeField] private string sfx_Kick = default;
	#endregion

	#region hidden variables
	Transform parentFolder;
	Vector3 startPoint;
	Quaternion startRotation;

	ParticleSystem fxParticle;

	/// <summary>
	/// False while buried; only a truffle above ground can be activated by a press, damage or an
	/// impact.
	/// </summary>
	bool isOverGround;
	/// <summary>
	/// Set by SpreadAttraction and cleared only by Reborn, so without canReborn an ended truffle
	/// ignores every later trigger.
	/// </summary>
	bool activated;
	bool isGrabbing;	// is self grabbing by player


	/// <summary>
	/// Handles kept so a dead zone, a new activation or DestroyTruffle can stop the casting loop
	/// and the lifetime countdown.
	/// </summary>
	Coroutine castingCo;
	Coroutine destroyCo;

	ShowContextButton contextButton;

	bool isInRebornTime;	// falling to the deadzone
	#endregion

	#region truffle behaviour scene
	[Header("Attract Configuration")]
	[SerializeField]
	float durabilityTime = 10f;		// time in seconds
	public float affectRadius = 6;
	[SerializeField]
	float castInterval = 1f;
	[SerializeField]
	float maxCollisionForce = 4f;

	[Header("Respawn Configutarion")]
	[SerializeField] bool canReborn = true;
	[SerializeField]	float rebornTime = 2f;
	
	bool isAvailable = true;
	#endregion

	#region checkpointsSavedParams
	ObjectState savedState; bool saved_OverGround, saved_Activated, saved_Grab;
	bool saved_IsInRebornTime;
	#endregion
	/// <summary>
	/// Every attractable pulled since activation, with no duplicates, so DestroyTruffle can call
	/// EndAttraction once on each.
	/// </summary>
	List<IAttractable> attractList = new List<IAttractable>();


	void Start() {
		parentFolder = transform.parent;
		startPoint = transform.position;
		startRotation = transform.rotation;
		contextButton = GetComponent<ShowContextButton>();
		fxParticle = Instantiate(fxParticlePrefab, transform).GetComponent<ParticleSystem>();
		fxDestroyParticle = Instantiate(fxDestroyParticlePrefab, transform).GetComponent<ParticleSystem>();
		Utils.SaveObjectState(savedState, out savedState, transform);
		CheckpointManager.main.CheckForActives += SaveCheckpointState;
	}

	void OnDestroy() {
		CheckpointManager.main.CheckForActives -= SaveCheckpointState;
	}

	void SaveCheckpointState() {
		Utils.SaveObjectState(savedState, out savedState, transform);
		saved_Grab = isGrabbing;
		saved_Activated = activated;
		saved_OverGround = isOverGround;
		saved_IsInRebornTime = isInRebornTime;
		// Each snapshot registers the reload handler, so a later reload applies this snapshot.
		CheckpointManager.main.OnReload_Temporary += LoadCheckpointState;
	}

	void LoadCheckpointState() {
		// A truffle that was falling into a dead zone at the save, or that is active now or was
		// active then, is ended and reborn instead of having its position restored.
		if(saved_IsInRebornTime) {
			DestroyTruffle();
			return;
		}
		if(saved_Activated || activated) {
			DestroyTruffle();
			return;
		}
		isOverGround = saved_OverGround;
		// The clue, the label and the buried flag are restored together so the prompt matches the
		// truffle's state.
		clueObject.SetActive(!isOverGround);
		contextButton.SetActionLabel(isOverGround ? ActionTag.toGrab : ActionTag.toHarvest);
		Utils.Load(savedState, transform);
		// A truffle still held at the reload is let go of too, so it can be grabbed again.
		if(isGrabbing) {
			isGrabbing = false;
			isAvailable = true;
		}
		if(saved_Grab) {	// grab force drop
			transform.SetParent(parentFolder);
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().detectCollisions = true;
		}
	}

	public ObjectKind GetKind() {
		return kind;
	}

	public void Grab(Transform anchor) {
		Rigidbody rb = GetComponent<Rigidbody>();
		rb.detectCollisions = false;
		rb.isKinematic = true;
		rb.velocity = rb.angularVelocity = Vector3.zero;

        transform.SetParent(anchor);
        transform.localPosition = Vector3.zero;

		if(alignPlayerForward) {
			transform.rotation = anchor.rotation;
		}

		// The first grab harvests a buried truffle: it plays the harvest particles, hides the clue
		// and switches the label from harvest to grab.
		if(!isOverGround) {
			fxHarvestParticle.Play();
			isOverGround = true;
			clueObject.SetActive(false);
			contextButton.SetActionLabel(ActionTag.toGrab);
		}
		isGrabbing = true;
		contextButton.Deactivate();
	}

	public void Drop(Vector3 dir, float dropPower) {
		transform.SetParent(parentFolder);
		Rigidbody rb = GetComponent<Rigidbody>();
		rb.detectCollisions = true;
		rb.isKinematic = false;
		// VelocityChange adds dir * dropPower straight to the velocity, ignoring mass.
		rb.AddForce(dir * dropPower, ForceMode.VelocityChange);
		isGrabbing = false;
		if(resetRotation) {
			AlignRotation(rb);
		}
		contextButton.SetInterval(1.5f);
		isGrabbing = false;
	}

	public void Vanish() {
		transform.SetParent(parentFolder);
		gameObject.SetActive(false);
	}

	public bool IsAvailable() {
		return isAvailable;
	}

	public void SetAvailable(bool value) {
		isAvailable = value;
	}

	public void Press(IKillable attackOwner) {
		if(activated) {	// is importnt not let cast when is destroying
			return;
		}
		if(isOverGround) {
			SpreadAttraction();
		}
	}

	public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind) {
		if(activated) {	// is importnt not let cast when is destroying
			return;
		}
		if(isOverGround) {
			// The 0.1 s delay puts the activation after the call that dealt the damage has
			// finished.
			StartCoroutine(ExplodeDelay(0.1f));
		}
	}

	void AlignRotation(Rigidbody rb) {
		Vector3 direction = transform.forward;
		direction.y = 0;
		rb.MoveRotation(Quaternion.LookRotation(direction));
		Debug.DrawRay(transform.position, direction, Color.red, 10f);
	}

	void OnCollisionEnter(Collision col) {
		if(!isOverGround || activated) {
			return;
		}

		// Squared speeds avoid a square root: with maxCollisionForce 4, a 3 m/s hit (9 < 16) is
		// ignored and a 5 m/s hit (25) activates the truffle.
		if(col.relativeVelocity.sqrMagnitude < maxCollisionForce * maxCollisionForce) {
			return;
		}
		Debug.DrawRay(col.contacts[0].point, col.contacts[0].normal, Color.red, 10f);
		SpreadAttraction();
		FMODUnity.RuntimeManager.PlayOneShot(sfx_Kick, default);
		// Against anything other than the player the truffle bounces: velocity (5,0,0) is cut to
		// 40%, giving (2,0,0), and then becomes (2,4,0) after the upward kick.
		if(col.contacts[0].otherCollider.CompareTag("Player"))	return;
		Rigidbody rb = GetComponent<Rigidbody>();
		Vector3 vel = rb.velocity;
		vel *= 0.4f;
		rb.velocity = vel;
		rb.AddForce(Vector3.up * 4, ForceMode.VelocityChange);
	}

	void OnTriggerEnter(Collider other) {
		// The casting loop and lifetime countdown are stopped at once, and DestroyTruffle runs
		// after rebornTime; isInRebornTime lets a reload in that window end the truffle too.
		if(other.CompareTag("DeadZone")) {
			Rigidbody rb = GetComponent<Rigidbody>();
			rb.detectCollisions = false;

			if(destroyCo != null) {
				StopCoroutine(destroyCo);
			}
			if(castingCo != null) {
				StopCoroutine(castingCo);
			}

			Invoke("DestroyTruffle", rebornTime);
			isInRebornTime = true;
		}
	}

	void SpreadAttraction() {
		if(activated) {
			return;
		}
		activated = true;
		// It is unparented so an activated truffle stops following a holder's anchor.
		transform.parent = parentFolder;
		if(castingCo != null) {
			StopCoroutine(castingCo);
		}
		// Only one casting loop runs per activation; an existing one is stopped before the new one
		// starts.
		castingCo = StartCoroutine(AttractionCasting());
		
		fxParticle.transform.rotation = Quaternion.LookRotation(Vector3.up);
		fxParticle.Play();
		fxSmellParticle.Play();

		Singleton<CameraShake>.main.SmallShake(transform);
	}

	void CastForAttractables() {
		// Distances are compared squared: with affectRadius 6 the limit is 36, so an attractable 5
		// m away (25) is pulled and one 7 m away (49) is not.
		float sqrMagnitude = float.PositiveInfinity;
		float sqrAffectRadius = affectRadius * affectRadius;
		foreach(IAttractable attractable in SharedManager.attractables) {
			sqrMagnitude = (transform.position - attractable.GetPosition()).sqrMagnitude;
			if(sqrMagnitude < sqrAffectRadius) {
				// OnAttract repeats on every cast while the attractable stays in range, not just
				// once.
				attractable.OnAttract(transform);
				if(!attractList.Contains(attractable)) {
					attractList.Add(attractable);
				}
			}
		}

		// The lifetime countdown starts on the first cast only; Reborn clears destroyCo so the
		// next activation starts a new one.
		if(destroyCo == null)	destroyCo = StartCoroutine(AttractionEffect());
	}

	void DestroyTruffle() {
		// A truffle still held when it ends puts the tagged player back into its idle state, so
		// the player no longer holds it.
		if(isGrabbing) {
			PlayerMaster player=GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMaster>();
			player.ChangeState(player.idleState);
			isGrabbing = false;
		}

		onDestroyEvent.Invoke();

		if(castingCo != null) {
			StopCoroutine(castingCo);
		}
		if(destroyCo != null) {
			StopCoroutine(destroyCo);
		}

		// reset attractables
		foreach(IAttractable attr in attractList) {
			attr.EndAttraction();
		}

		// A new list replaces the old one, so the next activation starts with no attractables
		// recorded.
		attractList = new List<IAttractable>();
		fxSmellParticle.Stop();
		fxDestroyParticle.Play();

		if(canReborn) {
			Reborn();
		}
	}

	/// <summary>
	/// The truffle is reburied at its spawn pose: kinematic, with collider and clue on, the harvest
	/// label back, and its activation and dead-zone flags cleared.
	/// </summary>
	void Reborn() {
		transform.rotation = startRotation;
		transform.position = startPoint;
		GetComponent<Rigidbody>().detectCollisions = true;
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Collider>().enabled = true;
		GetComponent<ShowContextButton>().SetActionLabel(ActionTag.toHarvest);

		isOverGround = false;
		activated = false;

		destroyCo = null;
		onRespawnEvent.Invoke();
		clueObject.SetActive(true);
		isInRebornTime = false;
	}

	IEnumerator TurnInKinect(float delay) {
		yield return new WaitForSeconds(delay);
		GetComponent<Rigidbody>().isKinematic = true;
	}

	IEnumerator ExplodeDelay(float delay) {
		yield return new WaitForSeconds(delay);
		SpreadAttraction();
	}

	IEnumerator AttractionEffect() {
		yield return new WaitForSeconds(durabilityTime);
		DestroyTruffle();
	}

	IEnumerator AttractionCasting() {
		WaitForSeconds wait = new WaitForSeconds(castInterval);
		while(true) {
			CastForAttractables();
			yield return wait;
		}
	}

	public void Restore() {
		// An activated truffle is ended as a reload ends it, so its casting and lifetime timer stop
		// and the attractables are released; DestroyTruffle rebirths it when canReborn is set.
		if(activated) {
			DestroyTruffle();
			if(canReborn)	return;
		}
		Reborn();
	}

	void LateUpdate() {
		// The context button is updated only while the truffle is not held.
		if(isGrabbing)	return;
		contextButton.LateUpdateState();
	}
}
