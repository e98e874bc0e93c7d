/*
 * Moves a CharacterController with its own velocity model, one step per call of SC_Update, since
 * the class has no Update of its own. Each step probes the ground with a sphere cast, slides on
 * steep slopes and carries the body with its ground object. It then rebuilds horizontal inertia
 * from last frame's actual displacement, adds gravity, friction, jump shortening, ground alignment
 * and push forces, and makes a single Move. SC_LateUpdate then clears the accumulated move and
 * records the displacement that the next step turns back into inertia. Callers feed motion in
 * between through Move, the force methods, jumps and pushes.
 */
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(CharacterController))]
public class SeventhController : MonoBehaviour {
    [Header("•Movement")]
    [Range(0, 1)]
    public float friction = 0.2f;
    public float defaultFriction = 1;
    public float airFriction = .1f;
    [SerializeField] private bool debug;
    [SerializeField] private LayerMask walkable;

    [SerializeField] private bool useGravity = true;
    public float gravity = -39.24f;

    [Header("•Ground Checker")]
    [SerializeField] private float groundCastOffset = 0.18f;
    [SerializeField] private float groundCastRadius = 0.25f;
    [SerializeField] private bool snapMoveToTheGround = true;

    [Header("•Feet Checker")]
    [SerializeField] private float feetCastOffset = -0.06f;
    [SerializeField] private float feetCastRadius = 0.13f;

    [Header("•Jump")]
    [SerializeField] private float jumpHeight = 2f;
    [SerializeField] private float jumpCounterForce = 2f;

    [Header("•Gravity")]
    public bool isKinematic = false;
    [SerializeField] private bool useExternalForces = false;

    [Header("•Sloping")]
    [SerializeField] private float slopeMin = 45;
    [SerializeField] private float slidingFactor = 19.62f;
    [SerializeField] private float slidingFriction = .02f;
    [SerializeField] private float maxSlideVelocity = 20f;

    [Header("Debug Bools")]
    public bool d_isGrounded;
    public bool d_isOnFeet;
    public bool d_isOutOfSlope;
    public bool d_isSliding;

    public bool isGrounded {
        get { return Physics.CheckSphere(transform.position + transform.up * groundCastOffset, groundCastRadius, walkable, QueryTriggerInteraction.Ignore); }
    }
    public bool isOnFeet {
        get { return Physics.CheckSphere(transform.position + transform.up * feetCastOffset, feetCastRadius, walkable, QueryTriggerInteraction.Ignore); }
    }
    public bool outOfSlope {
        get {
            if(!isGrounded) { return false; }
            // isGrounded is a fresh overlap test, but surfaceNormal comes from the last GetSurface
            // call.
            return Vector3.Angle(Vector3.up, surfaceNormal) >= slopeMin; 
        }
    }
    public bool isSliding {
        // Also requires that the body moved downward during the last frame.
        get { return (isOnFeet && moveDelta.y < 0) && outOfSlope; }
    }

    private CharacterController _controller;
    /// <summary>
    /// GetSurface sets this to the nearest valid ground hit's transform; while it is non-null,
    /// ComputeMovingPoint carries the body along with it.
    /// </summary>
    [HideInInspector] public Transform clampedGround;

    // Events
    public delegate void MyDelegate(RaycastHit value);
    /// <summary>
    /// Fired whenever GetSurface switches to a different ground transform, including stepping
    /// straight from one ground to another.
    /// </summary>
    public MyDelegate OnLandCallback;

    // Computed vars
    [Space(32f)]
    [HideInInspector] public Vector3 moveDelta;
    [HideInInspector] public Vector3 moveGroundDelta;
    [HideInInspector] public float lastDeltaTime;

    public bool isJumping;
    public Vector3 move;
    public Vector3 surfaceNormal;
    public Vector3 externalForces;
    /// <summary>
    /// Despite its name this holds a velocity: it is multiplied by deltaTime into move. Jumps set
    /// its y, gravity lowers it, and grounding zeroes it.
    /// </summary>
    [HideInInspector] public Vector3 accel_gravity;
    [HideInInspector] public float slideVelocity;
    [HideInInspector] public Vector3 inertia;
    /// <summary>
    /// A negative value means no damping is pending.
    /// </summary>
    [HideInInspector] public float inertiaDamp;
    [HideInInspector] public float jumpPower;

    public Vector3 pushForce;
    public float pushDamp;


    private SurfaceFriction surfaceFriction;
    private Vector3 hitMedianNormal = Vector3.zero;
    private List<RaycastHit> validHits = new List<RaycastHit>();

    private Vector3 lastPosition = Vector3.zero;

    private Vector3 lastSlideDir = Vector3.zero;
    private Vector3 lastSlideDirREF = Vector3.zero;

    private Quaternion clampLastRotation = Quaternion.identity;
    private Vector3 clampLastPosition = Vector3.zero;

    private void Start() {
        _controller = GetComponent<CharacterController>();
        // v = sqrt(2·h·g): with jumpHeight 2 and gravity -39.24, jumpPower = sqrt(156.96) ≈ 12.53.
        // It is computed only once, so later changes to jumpHeight or gravity do not affect it.
        jumpPower = Mathf.Sqrt(jumpHeight * -2f * gravity);
        lastDeltaTime = 1;
        move = Vector3.zero;
        moveDelta = Vector3.zero;
        lastPosition = transform.position;
        externalForces = Vector3.zero;
        moveGroundDelta = Vector3.zero;
        inertiaDamp = -1;
        // Keeps the original controller shape for ResetCharController.
        c_height = _controller.height;
        c_radius = _controller.radius;
        c_center = _controller.center; 
    }

    /// <summary>
    /// GetSurface must come first, because each later step reads the surfaceNormal, clampedGround
    /// and friction it sets. Inertia is rebuilt before Gravity so that slope sliding adds to it.
    /// AlignMoveToTheGround runs before the blend, so it tilts only the motion callers added.
    /// </summary>
    public void SC_Update() {
        GetSurface();
        SlopeSliding();
        if(clampedGround != null) {
            ComputeMovingPoint();
        }
        ComputeInertia();
        Gravity();
        Friction();
        ShortenJump();
        AlignMoveToTheGround();

        if(!isKinematic) {
            // With friction 0.2, inertia (5,0,0), deltaTime 0.02 and no caller input, move becomes
            // 0.8 × (0.1,0,0) = (0.08,0,0). With useExternalForces set, externalForces replaces
            // inertia as the target.
            move = Vector3.Lerp(move, useExternalForces ? externalForces * Time.deltaTime : inertia * Time.deltaTime, 1 - friction);
            // Vertical velocity is added after the blend, so friction does not smooth it.
            move += accel_gravity * Time.deltaTime;
        }

        // Push forces apply even when isKinematic is set.
        ComputePushForce();

        // move is still cleared in SC_LateUpdate, so input given during a frame with the
        // controller disabled is dropped.
        if(_controller.enabled) {
            _controller.Move(move);
        }

        d_isGrounded = isGrounded;
        d_isOnFeet = isOnFeet;
        d_isOutOfSlope = outOfSlope;
        d_isSliding = isSliding;


        // late update
        SC_LateUpdate();
    }

    private void SC_LateUpdate() {
        // The controller's own grounded flag reflects the Move just made; landing zeroes vertical
        // velocity so falling restarts from rest.
        if(_controller.isGrounded) { accel_gravity.y = 0; }
        move = Vector3.zero;

        // Includes every displacement since the last step: the slope slide, the ground carry, the
        // main Move and any RawMove or direct transform change.
        moveDelta = transform.position - lastPosition;

        lastPosition = transform.position;
        lastDeltaTime = Time.deltaTime;
    }

    public void SC_FixedUpdate() {
    }

    private void ComputeInertia() {
        // Turns the displacement into a velocity: 0.1 on x over 0.02 s gives 5 units/s. On ground,
        // the carried ground motion is subtracted so a moving platform does not become inertia. A
        // non-positive lastDeltaTime divides by 1.
        inertia = (isGrounded ? moveDelta - moveGroundDelta : moveDelta) / (lastDeltaTime <= 0 ? 1 : lastDeltaTime);
        inertia.y = 0;
        inertia.x = Mathf.Clamp(inertia.x, -8, 8);
        inertia.z = Mathf.Clamp(inertia.z, -8, 8);

        // A pending DampInertia value scales inertia once, multiplied by deltaTime (damp 10 at
        // 0.02 s keeps 20%), and is then cleared.
        if(inertiaDamp >= 0) {
            inertia *= inertiaDamp * Time.deltaTime;
            inertiaDamp = -1;
        }
    }

    /// <summary>
    /// On flat ground the world and local terms cancel, leaving no sliding. On a 30° slope with
    /// normal (0.5,0.866,0) they sum to about (16.99,-9.81,0), which points downhill. Friction 0.2
    /// times the 0.5 downward share then removes 10%. In the air surfaceNormal is zero, so sliding
    /// has no horizontal part.
    /// </summary>
    private void Gravity() {
        Vector3 worldGravity = Vector3.down * -gravity;
        Vector3 localGravity = surfaceNormal * (-gravity * surfaceNormal.y);
        Vector3 sliding = worldGravity + localGravity;
        sliding -= sliding * friction * -sliding.normalized.y;

        if(debug) {
            Debug.DrawRay(transform.position, worldGravity * .1f, Color.white);
            Debug.DrawRay(transform.position, localGravity * .1f, Color.cyan);
            Debug.DrawRay(transform.position, sliding * .1f, Color.blue);
        }

        if(useGravity) {
            accel_gravity.y += gravity * Time.deltaTime;
            inertia.x += sliding.x * Time.deltaTime;
            inertia.z += sliding.z * Time.deltaTime;
        } else {
            // Without gravity, vertical velocity decays toward zero at a rate of (1 - friction)
            // per second.
            accel_gravity.y -= accel_gravity.y * (1 - friction) * Time.deltaTime;
        }
    }

    /// <summary>
    /// The horizontal gravity components and externalForces decay by (1 - friction) per second;
    /// with friction 1 nothing decays.
    /// </summary>
    private void Friction() {
        accel_gravity.x -= accel_gravity.x * (1 - friction) * Time.deltaTime;
        accel_gravity.z -= accel_gravity.z * (1 - friction) * Time.deltaTime;
        externalForces -= externalForces * (1 - friction) * Time.deltaTime;
    }

    /// <summary>
    /// Rotates caller input from the horizontal plane onto the slope plane, so walking follows the
    /// surface.
    /// </summary>
    private void AlignMoveToTheGround() {
        if(snapMoveToTheGround && isGrounded) {
            move = Quaternion.FromToRotation(Vector3.up, surfaceNormal) * move;
        }
    }

    private void ComputePushForce() {
        // The decay rate scales with friction, so with zero friction a push neither decays nor
        // moves the body.
        pushForce -= pushForce * (friction * pushDamp * Time.deltaTime);
        move.x += pushForce.x * friction * Time.deltaTime;
        move.z += pushForce.z * friction * Time.deltaTime;

        // A push below 0.1 in magnitude is dropped entirely.
        if(pushForce.sqrMagnitude < .01f) { pushForce = Vector3.zero; }
    }

    private Vector3 GetCastCenter() {
        return transform.position + transform.up * groundCastOffset;
    }


    private void GetSurface() {
        validHits.Clear();

        float offset = .5f;
        // The cast starts 0.5 above the ground-check center and travels 0.5 down, so it ends
        // exactly at the ground sphere.
        Vector3 origin = GetCastCenter() + transform.up * (offset);

        float shortestDist = Mathf.Infinity;
        int shortestIndex = 0;
        hitMedianNormal = Vector3.zero;
        Vector3 dotChecker = Vector3.zero;

        int n_hits = Physics.SphereCastNonAlloc(origin, groundCastRadius, Vector3.down, hits, (offset), walkable, QueryTriggerInteraction.Ignore);
        if(n_hits > 0) {
            for(int i=0; i<n_hits; i++) {
                dotChecker = hits[i].point - GetCastCenter();
                // Hits at distance 0 (shapes already overlapping where the cast starts) and points
                // not below the cast center are discarded.
                if(hits[i].distance > 0 && Vector3.Dot(Vector3.down, dotChecker) > 0) {
                    validHits.Add(hits[i]);
                }
            }
        }

        if(validHits.Count > 0) {
            for(int i=0; i<validHits.Count; i++) {
                float dist = (validHits[i].point - GetCastCenter()).sqrMagnitude;
                if(dist < shortestDist) {
                    shortestDist = dist;
                    shortestIndex = i;
                }
                hitMedianNormal += validHits[i].normal;
            }

            // Only the nearest valid hit supplies the normal and the ground object.
            surfaceNormal = validHits[shortestIndex].normal;

            // When the ground object changes, the old ground is notified and the new ground's pose
            // is stored for ComputeMovingPoint. Friction comes from its SurfaceFriction or falls
            // back to defaultFriction. While the ground stays the same, none of this repeats.
            if(validHits[shortestIndex].transform != clampedGround) {
                if(clampedGround != null) { 
                    ILeaveGroundCallback leaveGround = clampedGround.GetComponent<ILeaveGroundCallback>();
                    if(leaveGround != null) {
                        leaveGround.OnLeaveGround(transform);
                    }
                }
                clampedGround = validHits[shortestIndex].transform;
                clampLastRotation = validHits[shortestIndex].transform.rotation;
                clampLastPosition = validHits[shortestIndex].transform.position;
                surfaceFriction = clampedGround.GetComponent<SurfaceFriction>();
                if(surfaceFriction == null) {
                    ResetFriction();
                } else {
                    friction = surfaceFriction.friction;
                }

                
                if(OnLandCallback != null) {
                    OnLandCallback(validHits[shortestIndex]);
                }

            }

        } else {
            // Leaving the ground is handled once; later airborne frames return here with
            // surfaceNormal already zero and friction set to airFriction.
            if(clampedGround == null) {
                return;
            }
            surfaceNormal = Vector3.zero;
            ILeaveGroundCallback leaveGround = clampedGround.GetComponent<ILeaveGroundCallback>();
            if(leaveGround != null) {
                leaveGround.OnLeaveGround(transform);
            }
            clampedGround = null;
            friction = airFriction;
        }
    }

    /// <summary>
    /// Rotates the body's offset from the ground's pivot by the ground's rotation since the last
    /// step, then adds its translation. For example, a body 2 units along +x of a platform that
    /// turns 90° about y maps to (0,0,-2), giving an offset change of (-2,0,-2).
    /// </summary>
    private void ComputeMovingPoint() {
        Quaternion deltaRot = clampedGround.rotation * Quaternion.Inverse(clampLastRotation);

        Vector3 off = transform.position - clampLastPosition;
        Vector3 rotatedOff = deltaRot * off;
        rotatedOff -= off;
        rotatedOff += clampedGround.position - clampLastPosition;
        transform.position += rotatedOff;

        moveGroundDelta = rotatedOff;

        Vector3 rot = transform.rotation * deltaRot * Vector3.forward;
        // Only yaw is carried over, so the body stays upright on a tilting ground.
        rot.y = 0;
        transform.rotation = Quaternion.LookRotation(rot, Vector3.up);

        clampLastRotation = clampedGround.rotation;
        clampLastPosition = clampedGround.position;
    }

    private void SlopeSliding() {
        Vector3 slideDir = Vector3.zero;
        // Sliding starts on a slope at or beyond slopeMin, or when grounded without the feet
        // sphere touching, as on a ledge.
        if(isGrounded && (outOfSlope || !isOnFeet)) {
            // The horizontal downhill direction is taken from the normal; it is normalized, so the
            // (1 - n.y) scale matters only when it makes the vector zero.
            slideDir.x = (1f - surfaceNormal.y) * surfaceNormal.x;
            slideDir.z = (1f - surfaceNormal.y) * surfaceNormal.z;
            slideDir = Quaternion.FromToRotation(Vector3.up, surfaceNormal) * slideDir.normalized;

            // With the defaults, speed grows by 19.62 × 0.98 ≈ 19.23 per second and reaches the
            // cap of 20 after about 1.04 s.
            slideVelocity += slidingFactor * (1 - slidingFriction) * Time.deltaTime;
            if(slideVelocity > maxSlideVelocity) { slideVelocity = maxSlideVelocity; }
            // Moves along the previous smoothed direction, which eases in from zero over roughly
            // 0.2 s, so a slide starts gently.
            if(_controller.enabled) { _controller.Move(lastSlideDir.normalized * slideVelocity * Time.deltaTime); }

            lastSlideDir = Vector3.SmoothDamp(lastSlideDir, slideDir, ref lastSlideDirREF, .2f);
        } else {
            slideVelocity = 0;
            lastSlideDir = Vector3.SmoothDamp(lastSlideDir, Vector3.zero, ref lastSlideDirREF, .2f);
        }
    }

    /// <summary>
    /// After CutJump while rising, this adds a deceleration of jumpPower × jumpCounterForce (about
    /// 25 per second with the defaults) on top of gravity.
    /// </summary>
    private void ShortenJump() {
        if(isJumping && keepApplyingJumpForce == false && accel_gravity.y > 0) {
            accel_gravity.y -= (jumpPower * jumpCounterForce) * Time.deltaTime;
            if(isGrounded) { isJumping = false; }
        }
        if(accel_gravity.y <= 0) { isJumping = false; }
    }

    /// <summary>
    /// Moves the controller at once, outside the accumulated move and this step's blending.
    /// </summary>
    public void RawMove(Vector3 _direction) {
        _controller.Move(_direction);
    }

    /// <summary>
    /// Accumulates until SC_LateUpdate clears it; the input is tilted by AlignMoveToTheGround and
    /// blended with inertia.
    /// </summary>
    public void Move(Vector3 _direction) {
        move += _direction;
    }

    public void Rotate(Quaternion _rotation) {
        transform.rotation = _rotation;
    }

    public void Rotate(Vector3 _direction) {
        transform.rotation = Quaternion.LookRotation(_direction, Vector3.up);
    }

    public void SetMoveVector(Vector3 moveVector) {
        move = moveVector;
    }

    public void UseGravity(bool value) {
        useGravity = value;
    }

    public void UseExternalForces(bool value) {
        useExternalForces = value;
    }

    /// <summary>
    /// ApplyForce replaces and AddForce accumulates; both take effect only while useExternalForces
    /// is set.
    /// </summary>
    public void ApplyForce(Vector3 force) {
        externalForces = force;
    }

    public void AddPushForce(Vector3 force) {
        // Horizontal parts go into the decaying push, while the vertical part is added straight to
        // vertical velocity.
        pushForce += force;
        accel_gravity.y += force.y;
    }

    public void AddForce(Vector3 force) {
        externalForces += force;
    }

    public void AddGravityAccel(float accel) {
        accel_gravity.y += accel;
    }

    public void Jump() {
        // Sets vertical velocity outright, so a jump cancels any fall speed.
        accel_gravity.y = jumpPower;
        isJumping = true;
        keepApplyingJumpForce = true;
    }

    /// <summary>
    /// Does not set isJumping or keepApplyingJumpForce, so ShortenJump is not triggered by this.
    /// </summary>
    public void FractionJump(float _fraction) {
        accel_gravity.y = jumpPower * _fraction;
    }

    public bool keepApplyingJumpForce = true;
    public void CutJump() {
        keepApplyingJumpForce = false;
    }

    public void DampInertia(float _damp) {
        inertiaDamp = _damp;
    }

    public void IgnoreInertiaThisFrame() {
        // Called after moving the transform directly, this keeps that jump out of moveDelta and so
        // out of next frame's inertia.
        lastPosition = transform.position;
    }

    public void ResetFriction() {
        friction = defaultFriction;
    }

    public void DetectCollisions(bool value) {
        _controller.detectCollisions = value;
    }

    /// <summary>
    /// The sphere cast returns at most 32 hits.
    /// </summary>
    RaycastHit[] hits = new RaycastHit[32];
    public void GetCharController(out float _height, out float _radius, out Vector3 _center) {
        _height = _controller.height;
        _radius = _controller.radius;
        _center = _controller.center; 
    }

    public void SetCharController(float _height, float _radius, Vector3 _center) {
        _controller.height = _height;
        _controller.radius = _radius;
        _controller.center = _center;
    }

    /// <summary>
    /// Captured in Start from the controller's initial shape.
    /// </summary>
    private float c_height;
    private float c_radius;
    private Vector3 c_center;
    public void ResetCharController() {
        _controller.height = c_height;
        _controller.radius = c_radius;
        _controller.center = c_center;
    }


    private void OnDrawGizmos() {
        // Red means airborne, yellow means too steep and cyan means standing.
        Gizmos.color = (!isGrounded) ? Color.red : (outOfSlope) ? Color.yellow : Color.cyan;
        Gizmos.DrawWireSphere(GetCastCenter(), groundCastRadius);
        Gizmos.color = (isOnFeet) ? Color.black : Color.gray;
        Gizmos.DrawWireSphere(transform.position + transform.up * feetCastOffset, feetCastRadius);
    }

    private void DebugDrawX(Vector3 center, float size, Color color) {
    }
}
