/*
 * Drives the player as a state machine. One instance of each state lives in a field and is
 * registered in Start, and Update, LateUpdate and FixedUpdate forward to the current state unless
 * the game is paused or a transition is under way. After each frame's state update, GroundChecker
 * and WaterLevelChecker force falling, grab falling, swimming, diving or idle from the sc
 * controller's grounded flag and the height of the last water trigger. The states call Move, Swim
 * and Dive, which turn camera-relative input into sc calls, and sc's own updates run at the end of
 * FixedUpdate. Held objects go through grabbedObj, which TryToGrab reserves and throw, drop,
 * vanish and state exits release.
 */
using System.Collections;
using UnityEngine;

public class PlayerMaster : StateMachine<PlayerMaster>, IKillable
{
	/// <summary>
	/// States decide transitions by comparing owner.currentState and owner.lastState against these
	/// exact instances, so each field must keep the instance that was passed to SetupStates.
	/// </summary>
	public PlayerIdleState idleState					= new PlayerIdleState();
	public PlayerRunningState runningState				= new PlayerRunningState();
	public PlayerGrabIdleState grabIdleState			= new PlayerGrabIdleState();
	public PlayerGrabRunningState grabRunningState		= new PlayerGrabRunningState();
	public PlayerGrabFallingState grabFallingState		= new PlayerGrabFallingState();
	public PlayerFallingState fallingState				= new PlayerFallingState ();
	public PlayerJumpingState jumpingState				= new PlayerJumpingState();
	public PlayerThrowingState throwingState			= new PlayerThrowingState();
	public PlayerDroppingState droppingState			= new PlayerDroppingState();
	public PlayerGroundSlamState grounPoundState		= new PlayerGroundSlamState ();
	public PlayerDamageState damageState				= new PlayerDamageState ();
	public PlayerSwimState swimState					= new PlayerSwimState();
	public PlayerDiveState diveState					= new PlayerDiveState();
	public PlayerJumpDiveState jumpDiveState			= new PlayerJumpDiveState ();
	public PlayerDeadState deadState					= new PlayerDeadState ();
	public PlayerStaticState staticState				= new PlayerStaticState ();
	public PlayerPrizeState prizeState					= new PlayerPrizeState ();
	public PlayerFinishLevelState finishState			= new PlayerFinishLevelState ();
	public delegate void MyDelegate ();


	[Header("•Player Configuration")]
	public float normalSpeed					= 2.7f;
	public float grabbingSpeed					= 1.5f;
	public float actionInterval					= 1.0f;
	public float jumpPower						= 5;
	public float jumpCounterForce				= 2.0f;
	public float jumpingMultiplier				= 2.0f;
	public float fallingMultiplier				= 2.5f;
	public float damageInvicibleTime			= 1.4f;
	/// <summary>
	/// This is compared with GetInputMagnitude, which returns h²+v², so 0.02 matches a stick
	/// deflection of about 0.14.
	/// </summary>
	public float deadZone						= 0.02f;
	public float groundCastOrigin				= 0.25f;
	public float groundCastRadiusIn				= 0.08f;
	public float groundCastMaxDistanceIn		= 0.2f;
	public float groundCastRadiusOut			= 0.2f;
	public float groundCastMaxDistanceOut		= 0.17f;
	/// <summary>
	/// Only y is used. OnLandCallback writes it into sc.accel_gravity.y when the player lands on a
	/// bouncingLandLayer collider.
	/// </summary>
	public Vector3 rebootForce					= new Vector3 (0, 1.5f, 0);

	[Header("•Grab Configuration")]
	public float grabRadius						= 1.0f;
	/// <summary>
	/// This is a dot-product threshold between forward and the direction to a grabbable. A value of
	/// 0.7 accepts objects within about 45.6° of straight ahead.
	/// </summary>
	public float grabMinSight					= 0.7f;
	[SerializeField] float throwPower			= 10f;
	[SerializeField] float dropDistance			= 1f;

	[Header("•Ground Pound Configuration")]
	public float groundPoundSpeed				= 40.0f;
	public float groundPoundRadius				= 0.3f;
	public float castRadius						= 0.4f;

	[Header("•Underwater Configuration")]
	public float waterDamp						= 0.8f;
	public float waterPushBack					= 60f;
	public float floatMaxHeight					= 0.55f;
	/// <summary>
	/// This is the depth (waterLevel minus player y) above which the player swims or dives. Leaving
	/// the water needs a depth 0.04 shallower than this.
	/// </summary>
	[SerializeField] float minWaterLevel		= 0.6f;
	[SerializeField] float swinSpeed			= 1.5f;
	[SerializeField] float diveSpeed			= 1.65f;

	/// <summary>
	/// Flags that ApplyDamage ANDs with the incoming ObjectKind. A hit is ignored when they share
	/// no bit.
	/// </summary>
	[EnumFlag("•Receive Damage From")]
	public ObjectKind receiveDamageFrom;

	//-------------------------< U N I T Y   H O O K S >-------------------------

	#region Unity Hooks.
    
	[Header("•GameObject Configuration")] 
	public GameObject playerVisibleArt;
	
	[SerializeField] internal GameObject playerObject;
	
	[Header ("•Colliders")]
	
	[SerializeField] internal Collider defaultCollider;
	
	[SerializeField] internal GameObject standingColliderObj;
	[SerializeField] internal GameObject grabbingColliderObj;
	[SerializeField] internal GameObject divingColliderObj;
	
	[SerializeField] internal PhysicMaterial groundedPhysMaterial;
	[SerializeField] internal PhysicMaterial jumpingPhysMaterial;
	
	public bool isGrabbing;
	public LayerMask enemyLayer;
	
	public GameObject playerShadow;
	[Header("•Ground Checker")]
	public bool isGrounded;
	public LayerMask groundLayer;
	public LayerMask bouncingLandLayer;
	public LayerMask waterLayer;
	public Vector3 surfaceNormal;
	[SerializeField] Transform grabAnchor;
	
	[Header ("•Miniatures Configuration")]
	public GameObject miniaturesHolder;
	
	[Header ("•FX Particles Configuration")]
	public ParticleSystem fxRunningTrail;
	public ParticleSystem fxGroundPound;
	public ParticleSystem fxUnderwaterBubbles;
	public ParticleSystem fxWaterPuddle;
	public ParticleSystem fxJump;
	public ParticleSystem fxLand;
	public ParticleSystem fxInvisibleFloor;
	public ParticleSystem fxPoundTrail;
	
	[Header ("FMOD Sounds")]
	[Space(16)]
	[SerializeField][FMODUnity.EventRef] string sfx_playerOuch;
	[SerializeField][FMODUnity.EventRef] string sfx_playerJump;
	[SerializeField][FMODUnity.EventRef] string sfx_playerThrow;
	[SerializeField][FMODUnity.EventRef] string sfx_playerGroundPound;
	#endregion

	//--------------------------< P R I V A T E   V A R S >------------------

	[HideInInspector] public IGrabbable 		grabbedObj;

	[HideInInspector] public SeventhController	sc;
	[HideInInspector] public Animator 			anim;
	public LayerMask groundPoundLayer;

	public float floatOffset;
	/// <summary>
	/// Holds the y of the last water trigger entered. It is not reset on exit, so
	/// WaterLevelChecker's puddle placement keeps using it.
	/// </summary>
	[HideInInspector] public float waterLevel;
	[HideInInspector] public bool inWater;

	[HideInInspector] public bool isJumping;
	/// <summary>
	/// BusyInterval and PauseInterval set this. While it is set, states skip movement and some
	/// input, and GroundChecker does not start a normal fall.
	/// </summary>
	[HideInInspector] public bool isBusy;
	[HideInInspector] public bool canDoubleJump;

	[HideInInspector] public PlayerDamageFlicker flick;

	// Prize
	[HideInInspector] public Vector3 receivePrizePosition;

	/// <summary>
	/// Move writes the last input magnitude here, and the running states read it to start and stop
	/// the dust trail.
	/// </summary>
	[HideInInspector] internal float animSpeed;

	/// <summary>
	/// ApplyDamage ignores hits while Time.time is below this value.
	/// </summary>
	internal float nextDamage;
	internal StepSounds stepSounds;
	internal Transform mainCameraTransform;

	private Vector3 moveVector;
	/// <summary>
	/// This delegate is static, so every PlayerMaster shares the same callback list.
	/// </summary>
	public static MyDelegate OnDamageCallback;

	//-------------------------< U N I T Y   H O O K S >-------------------------
    
    #region Unity Hooks.
	void Start ()
	{
		sc				= GetComponent<SeventhController>();
		anim			= GetComponent<Animator>();
		flick			= GetComponent <PlayerDamageFlicker> ();
		stepSounds		= GetComponent <StepSounds> ();
		mainCameraTransform = Camera.main.transform;

		// The components are fetched first because ChangeState(idleState) runs right after and
		// idle's EnterState uses anim and inWater.
		SetupStates(this, idleState, runningState, grabIdleState, grabRunningState, grabFallingState, fallingState, jumpingState, throwingState, droppingState, grounPoundState, damageState, swimState, diveState, jumpDiveState, deadState, staticState, prizeState, finishState);
		ChangeState (idleState); 

		miniaturesHolder.SetActive (false);
		// Each checkpoint reload calls Revive. OnDestroy removes this subscription.
		CheckpointManager.main.OnReload_Durable += Revive;
		sc.OnLandCallback += OnLandCallback;
		SharedManager.players.Add (transform);
	}

	void OnDestroy (){
		CheckpointManager.main.OnReload_Durable -= Revive;
		// sc is set in Start, which a player disabled from the beginning never runs.
		if (sc != null)
			sc.OnLandCallback -= OnLandCallback;
	}

	void Update ()
	{
		if (Singleton <GameMaster>.main.isPaused)
			return;
		// inTransition comes from the base machine. The state hooks are skipped while it is set,
		// but the ground and water checks below still run.
		if (!inTransition){
			currentState.UpdateState ();
		}

		// These checks run after the state update, so a falling or swimming change can replace a
		// state entered from input in the same frame.
		GroundChecker ();
		WaterLevelChecker ();
	}

	void LateUpdate (){

		if (Singleton <GameMaster>.main.isPaused)
			return;

		if (!inTransition){
			currentState.LateUpdateState ();
		}
	}

	void FixedUpdate ()
	{
		if (Singleton <GameMaster>.main.isPaused)
			return;

		if (!inTransition){
			currentState.FixedUpdateState ();
		}
		// The controller updates both run here in the physics step, after the state's
		// FixedUpdateState has issued its movement calls.
		sc.SC_Update ();
		sc.SC_FixedUpdate ();
	}

	void OnTriggerEnter (Collider other)
	{
		// The current state sees the trigger before the player's own water and dead-zone handling.
		currentState.OnTriggerEnter (other);
		if (other.CompareTag("Water"))
		{
			waterLevel				= other.transform.position.y;
			inWater					= true;
			if (currentState != swimState && currentState != diveState)
				fxWaterPuddle.Play ();
			fxRunningTrail.Stop ();

			if (currentState != jumpDiveState) {
				// Entering water scales vertical motion to a fifth, so a downward move of -5
				// becomes -1. Jump dives keep their full speed.
				Vector3 splash			= sc.move;
				splash.y				*= 0.2f;
				sc.move					= splash;
			}
		}

		if (other.CompareTag("DeadZone")) {
			// Prevents a second OnGameOver and dead-state change while already dead or taking
			// damage.
			if (currentState == damageState || currentState == deadState)
				return;
			DeadFall ();
		}
	}

	void OnTriggerExit (Collider other)
	{
		currentState.OnTriggerExit (other);
		if (other.CompareTag("Water"))
		{
			inWater					= false;
			fxWaterPuddle.Stop ();

			// Only the running state gets its trail back on leaving water.
			if (currentState == runningState)
				fxRunningTrail.Play ();
		}
	}

	#endregion

	#region CALLBACKS
	void GroundChecker ()
	{
		bool isPlayerGroundedThisFrame = sc.isGrounded;
		surfaceNormal = sc.surfaceNormal;

		// Losing ground from idle or running goes to falling unless the player is busy. The early
		// return skips the grab check, which could not match those states anyway.
		if (!isPlayerGroundedThisFrame)
		{
			if (currentState == idleState || currentState == runningState)
			{
				if (!isBusy)
				{
					ChangeState (fallingState);
					isGrounded = isPlayerGroundedThisFrame;
					return;
				}
			}
		}

		if (!isPlayerGroundedThisFrame)
		{
			// The grab states switch to grab falling regardless of isBusy.
			if (currentState == grabIdleState || currentState == grabRunningState) {
				ChangeState (grabFallingState);
			}
		}

		isGrounded = isPlayerGroundedThisFrame;
	}

	/// <summary>
	/// Called when controller is grounded.
	/// </summary>
	void OnLandCallback (RaycastHit _hit){
		if (currentState == deadState)
			return;

		if (currentState != grounPoundState){
			// Shifting 1 by the collider's layer gives its mask bit (layer 9 gives 512), which is
			// tested against bouncingLandLayer. Trigger colliders and ground pound landings never
			// bounce.
			if (!_hit.collider.isTrigger && (1 << _hit.collider.gameObject.layer & bouncingLandLayer) != 0) {
				sc.accel_gravity.y = rebootForce.y;
				anim.SetTrigger ("jump");
			}
		}

		// Calls on trampolines.
		IReceiveJumpCallback receiver = _hit.transform.GetComponent <IReceiveJumpCallback> ();
		// Every landing, ground pound included, notifies an IReceiveJumpCallback on the hit
		// object.
		if (receiver != null){
			receiver.OnReceiveJump (transform, this);
		}
	}

	#endregion
	void WaterLevelChecker ()
	{
		// The puddle effect is pinned 0.02 above the water surface whenever the player is less
		// than 5 units below it, even when out of the water.
		if (waterLevel - transform.position.y < 5) {
			Vector3 puddlePos		= fxWaterPuddle.transform.position;
			puddlePos.y				= waterLevel + 0.02f;
			fxWaterPuddle.transform.position = puddlePos;
		}
		
		if (!inWater || currentState == damageState || currentState == staticState || currentState == deadState)
			return;
		
		// For example, with the water at 3.0 and the player at 2.2, heightDif is 0.8. That exceeds
		// minWaterLevel (0.6), so the player swims.
		float heightDif						= waterLevel - transform.position.y;
		if (currentState != swimState && currentState != diveState){

			// A jump dive into deep water dives, and one that lands in shallow water goes to idle.
			// A shallow one still in the air falls through, where the depth test below also fails.
			if (currentState == jumpDiveState) {
				if (heightDif  > minWaterLevel){
					ChangeState (diveState);
					return;
				}
				else {
					if (isGrounded){
						ChangeState (idleState);
						return;
					}
				}
			
			}

			if (heightDif  > minWaterLevel){
				ChangeState (swimState);
			}
		}
		else {
			// Leaving swim or dive needs ground and a depth below 0.56 (0.6 − 0.04). A depth of
			// 0.58 stays swimming, which keeps the player from toggling at the threshold.
			if (isGrounded && heightDif + 0.04f < minWaterLevel){
				ChangeState (idleState);
			}
		}
	}


	/// <summary>
	/// The states call this from FixedUpdateState, where Time.deltaTime returns the fixed step.
	/// </summary>
	public void Move (){
		moveVector								= GetMoveVector ();
		animSpeed								= GetInputMagnitude ();
		// Full stick while grabbing moves 1.5 units per second, against 2.7 for normal speed.
		float speed								= isGrabbing ? grabbingSpeed : normalSpeed;
		anim.SetFloat ("speed", animSpeed);
		sc.Move (moveVector * speed * Time.deltaTime);

		// This skips rotation on zero input, where LookRotation has no direction.
		if (moveVector.sqrMagnitude > 0){
			sc.Rotate (Quaternion.LookRotation (moveVector, Vector3.up));
		}
	}

	public void Swim (){
		if (isBusy)
			return;

		moveVector								= GetMoveVector ();
		// The magnitude only drives the animation. Motion always uses the constant swinSpeed along
		// moveVector.
		float speed								= GetInputMagnitude ();

		anim.SetFloat ("speed", speed);
		sc.Move (moveVector *  swinSpeed * Time.deltaTime);
		
		if (moveVector.sqrMagnitude > 0){
			sc.Rotate (Quaternion.LookRotation (moveVector, Vector3.up));
		}
	}

	public void Dive (){

		if (isBusy)
			return;

		moveVector								= GetMoveVector ();
		float speed								= GetInputMagnitude ();
		// Holding Action or Jump adds 1, so after Clamp01 the animation plays at full speed while
		// the player ascends or descends.
		speed									+= Input.GetButton("Action") || Input.GetButton ("Jump") ? 1 : 0;

		anim.SetFloat ("speed", Mathf.Clamp01(speed));
		
		if (moveVector.sqrMagnitude > 0){
			// Each call turns 10% of the way toward the input direction, which eases turning under
			// water.
			sc.Rotate (Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (moveVector, Vector3.up), 0.1f));
		}

		if (Input.GetButton("Action")){
			// Action sinks and Jump rises, so holding both cancels out.
			moveVector.y--;
		}

		if (Input.GetButton ("Jump")){
			moveVector.y++;
		}

		// This limits input such as (0.7, −1, 0.7), length about 1.41, to length 1. Dive then
		// pushes through AddForce rather than Move.
		moveVector								= Vector3.ClampMagnitude (moveVector, 1);

		sc.AddForce (moveVector *  diveSpeed * Time.deltaTime);
		
		if (sc.externalForces.sqrMagnitude > 0.001f){
			// The pitch comes from the sine of the force direction: y = 0.5 gives asin 0.5 = 30°,
			// applied about Vector3.left to playerObject.
			float rotCalc						= sc.externalForces.normalized.y;
			rotCalc								= Mathf.Asin (rotCalc) * 180/Mathf.PI;
			
			playerObject.transform.localRotation = Quaternion.AngleAxis (rotCalc, Vector3.left);
		}
	}

	void DeadFall (){
		Singleton <GameMaster>.main.OnGameOver ();
		ChangeState (deadState);
	}

	void DamageFloor (){

	}

	void DamageWall (){

	}

	public Vector3 GetMoveVector (){
		float h									= Input.GetAxis ("Horizontal");
		float v									= Input.GetAxis ("Vertical");

		// Direction
		Vector3 CamF							= mainCameraTransform.forward;
		// The camera's forward is flattened so that pitching the camera does not tilt or shorten
		// movement.
		CamF.y									= 0;
		CamF.Normalize ();
		
		Quaternion newRotation					= Quaternion.LookRotation (CamF, Vector3.up);
		Vector3 mv								= newRotation * new Vector3 (h, 0, v);
		// Diagonal input (1, 1) maps to length 1.41 and is clamped to 1.
		mv										= Vector3.ClampMagnitude (mv, 1.0f);

		return mv;
	}

	public void ResetControllerVelocities() {
		sc.accel_gravity						= Vector3.zero;
		sc.externalForces						= Vector3.zero;
		sc.inertia								= Vector3.zero;
	}

	public void ForceWaterSurfaceDown (){
		// Pushes down with a fifth of the controller's jumpPower.
		sc.externalForces.y						= -sc.jumpPower * 0.2f;
	}
	
	public float GetInputMagnitude () {
		float h									= Input.GetAxis ("Horizontal");
		float v									= Input.GetAxis ("Vertical");

		// There is no square root here: h = 0.5, v = 0 gives 0.25, and h = v = 1 gives 2, which is
		// clamped to 1.
		float mag								= h * h + v * v;
		mag										= Mathf.Clamp01 (mag);

		return mag;
	}

	public void TryToGrab() {
		// CastForGrabbables has already marked the object unavailable. Entering grab idle then
		// plays the lift.
		grabbedObj = CastForGrabbables ();
		if (grabbedObj != null) {
			ChangeState (grabIdleState);
		}
	}

	public void ParentGrabbedObj() {
		if (grabbedObj == null)
			return;

		// The grab states turn this collider off again when they exit to a non-grab state.
		grabbedObj.Grab (grabAnchor);
		grabbingColliderObj.SetActive (true);
	}

	public void TrowGrabbedObj() {
		if (grabbedObj != null) {
			if (grabbedObj.GetKind() == ObjectKind.mushroom)
			{
				if (Singleton <SteamAchievementsManager>.main != null)
					Singleton <SteamAchievementsManager>.main.IncrementStatValue (SteamStats_APIname.stat_thrownMushrooms, 1);
			}
			// The direction is forward plus 0.15 up, left unnormalized, with throwPower 10. Thrown
			// mushrooms also bump a stat when the achievements manager exists.
			grabbedObj.Drop (transform.forward + Vector3.up * 0.15f, throwPower);
			grabbedObj.SetAvailable (true);
			grabbedObj = null;
		}

		// The player returns to idle even when nothing was held.
		ChangeState (idleState);
	}

	public void DropGrabbedObj () {
		if (grabbedObj != null) {
			grabbedObj.Drop (Vector3.zero, 0);
			grabbedObj.SetAvailable (true);
			grabbedObj = null;
		}

		ChangeState (idleState);
	}
	/// <summary>
	/// Expects grabbedObj to be set.
	/// </summary>
	public void VanishGrabbedObj (){
		grabbedObj.Vanish ();
		grabbedObj = null;
		
		ChangeState (idleState);
	}

	public void MechInteract () {
		if (debug)
			Debug.Log ("PlayerMaster: MechInteract()");

		// Expects grabbedObj to be set. The player is then made static through GameMaster.
		grabbedObj.Drop (Vector3.zero, 0.1f);
		grabbedObj = null;

		Singleton <GameMaster>.main.StaticPlayer = true;
	}

	public IEnumerator GetDropDistance() {
		RaycastHit hit;
		// The ray starts 0.2 up and runs forward for dropDistance against groundLayer, ignoring
		// triggers. With no hit, the player is not moved.
		if (!Physics.Raycast (transform.position + Vector3.up * 0.2f, transform.forward, out hit, dropDistance, groundLayer, QueryTriggerInteraction.Ignore))
			yield break;

		float t, lerpTime;

		t				= 0;
		lerpTime = 0.08f;

		Vector3 p0 = transform.position;
		// The target sits dropDistance back from the hit at the current height. A wall 0.4 ahead
		// with dropDistance 1 moves the player 0.6 backward.
		Vector3 p1 = hit.point - transform.forward * dropDistance;
		p1.y		= p0.y;
		
		// With lerpTime 0.08, t reaches 1 after about 0.08 s of frames. The final assignment lands
		// exactly on p1.
		while (t < 1) {
			transform.position = Vector3.Lerp (p0, p1, t);
			
			t	+= Time.deltaTime / lerpTime;
			yield return null;
		}
		transform.position = p1;
	}


	public void PreparePrizeMove(int miniatureIndex, Vector3 _position) {

		Transform mh = miniaturesHolder.transform;

		// miniatureIndex must be a valid child index.
		for (int i = 0; i < mh.childCount; i++) {
			mh.GetChild (i).gameObject.SetActive (false);
		}
		miniaturesHolder.transform.GetChild(miniatureIndex).gameObject.SetActive (true);
		RaycastHit hit;
		// The ground is looked for up to 2 units below. Without it, the prize spot keeps _position
		// at the player's height.
		if (Physics.Raycast (_position, Vector3.down, out hit, 2, groundLayer))
			receivePrizePosition = hit.point;
		else {
			receivePrizePosition = _position;
			receivePrizePosition.y = transform.position.y;
		}

	}

	public void ShowMiniature() {
		miniaturesHolder.SetActive (true);
	}


	public void Revive (){
		// Blocks movement for 1.2 s, resets the animator to its default pose and clears held input
		// axes, so a stale stick does not carry over after a reload.
		StartCoroutine (BusyInterval (1.2f));
		ChangeState (idleState);
		anim.Rebind ();
		Input.ResetInputAxes ();
	}
	public void IntervalAfterPause (){
		StartCoroutine (PauseInterval ());
	}

	/// <summary>
	/// Runs can overlap, and whichever finishes first clears isBusy.
	/// </summary>
	IEnumerator BusyInterval (float t){
		isBusy								= true;
		yield return new WaitForSeconds (t);
		isBusy								= false;
	}

	/// <summary>
	/// Sets busy for a single frame.
	/// </summary>
	IEnumerator PauseInterval (){
		isBusy								= true;
		yield return null;
		isBusy								= false;
	}


	public void PlayOuch (){
		FMODUnity.RuntimeManager.PlayOneShot (sfx_playerOuch, transform.position);
	}

	public void PlayJump () {
		FMODUnity.RuntimeManager.PlayOneShot (sfx_playerJump, transform.position);
	}

	public void PlayThrow () {
		FMODUnity.RuntimeManager.PlayOneShot (sfx_playerThrow, transform.position);
	}

	public void PlayGroundPoundSfx () {
		FMODUnity.RuntimeManager.PlayOneShot (sfx_playerGroundPound, transform.position);
	}

	public void CastForPressables (Vector3 castPos)
	{
		// Every IPressable in the sphere is pressed, not just the first.
		Collider[] hit = Physics.OverlapSphere (castPos, castRadius);

		if (debug) {
			Debug.DrawRay (castPos, Vector3.down * castRadius, Color.magenta, 10);
			Debug.DrawRay(castPos, Vector3.right * castRadius, Color.magenta, 10);
		}

		if (hit.Length < 1)
			return;

		IPressable pressable	= null;
		foreach (Collider col in hit)
		{
			pressable			= col.GetComponent <IPressable> ();
			if (pressable != null)
			{
				pressable.Press (this);
			}
		}
	}

	IGrabbable CastForGrabbables (){
		// The sphere is centred 0.25 above the feet.
		Collider[] hit = Physics.OverlapSphere (transform.position + new Vector3(0, 0.25f, 0), grabRadius);
		if (hit.Length < 1)
			return null;

		IGrabbable grabbable	= null;
		foreach (Collider col in hit)
		{
			grabbable			= col.GetComponent <IGrabbable> ();
			if (grabbable != null){
				if (grabbable.IsAvailable()){
					Vector3 targetDir			= (col.transform.position - transform.position).normalized;
					// The first available object in array order within the sight cone is taken and
					// reserved at once. An object straight ahead gives a dot of 1, and one at 90°
					// gives 0 and fails.
					if (Vector3.Dot (transform.forward, targetDir) > grabMinSight){
						grabbable.SetAvailable (false);
						return  grabbable;
					}
				}
			}
		}
		return null;
	}

	public IInteractable CastForInteractables () {
		Collider[] hit = Physics.OverlapSphere (transform.position, grabRadius);
		if (hit.Length < 1)
			return null;
		
		IInteractable interactable	= null;
		foreach (Collider col in hit)
		{
			interactable			= col.GetComponent <IInteractable> ();
			if (interactable != null){

				// The first IInteractable found wins. The player is snapped 0.6 away from it on
				// the flat plane and turned to face it. A target at (2, y, 0) with the player at
				// the origin puts the player at (1.4, y, 0).
				Vector3 targetPos	= col.transform.position;
				targetPos.y			= transform.position.y;
				Vector3 targetDir	= targetPos - transform.position;
				targetDir.y			= 0;
				targetDir.Normalize ();
				transform.position	= targetPos - targetDir * 0.6f;
				transform.rotation	= Quaternion.LookRotation (targetDir);
				sc.IgnoreInertiaThisFrame ();
				
				return interactable;
			}
		}

		return null;
	}

	public void LinkObjectToHand (Transform obj, Vector3 _localPosition, Quaternion _localRotation){
		// The object is parented first, so the pose that follows is relative to grabAnchor.
		obj.SetParent (grabAnchor);
		obj.localPosition			= _localPosition;
		obj.localRotation			= _localRotation;
	}

	public void UnlinkObjectToHand (Transform obj, Transform newParent, Vector3 _returnPosition, Quaternion _returnRotation){
		obj.SetParent (newParent);
		obj.localPosition			= _returnPosition;
		obj.localRotation			= _returnRotation;
	}

	public void SetShadow(int value) {
		// Any nonzero value shows the shadow.
		playerShadow.SetActive (value != 0);
	}

	// Damage stage.
	public void ApplyDamage (int damage, Vector3 damageDir, ObjectKind kind){

		// Hits are filtered in order by cooldown, game state, the receiveDamageFrom mask and
		// ground-pound immunity to enemies. Only hits that pass all of these enter damageState,
		// and damage is only logged here.
		if (Time.time < nextDamage)
			return;

		if (Singleton <GameMaster>.main.state != _GameState.play && Singleton <GameMaster>.main.state != _GameState.secPlayer)
			return;

		// The hit is ignored when kind shares no flag with the mask.
		if ((receiveDamageFrom & kind) <= 0)
			return;

		if (currentState == grounPoundState) {
			if (kind == ObjectKind.enemy)
				return;
		}

		ChangeState (damageState);

		if (debug) {
			Debug.DrawRay (transform.position, damageDir.normalized, Color.yellow, 10);
			Debug.Log ("Player received damage: " + damage);
		}
	}

}
