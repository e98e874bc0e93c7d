/*
 * A follow rig that also serves as the singleton main when isMain is set. LateUpdate moves it
 * toward the middle of all targets plus a smoothed lead taken from the target's velocity, which
 * FixedUpdate measures. The first child's local z sets the camera distance and grows as the
 * targets spread apart. Angles change either through an eased coroutine or directly. Checkpoint
 * events save state and Restore reapplies it after a HardReset. In game over, following is
 * replaced by a constant translation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraView : Singleton<CameraView>, IRestorable
{
    #region Fields

    //Main variables
    [Header("•Follow Settings")]
    [SerializeField] private bool isMain = true;
    [SerializeField] private Transform target;
    [SerializeField] private float horizontalSmoothTime = 0.2f;
    [SerializeField] private float verticalSmoothTime = 0.1f;
    /// <summary>
    /// Added to the midpoint's height while following and to the target's height in HardReset.
    /// </summary>
    public float camVerticalOffset = 0.5f;
    [SerializeField] private float angleChangeTime = 0.2f;
    [SerializeField] private float smoothing = 1f;

    //Multiple targets
    [Header("•Multiple Targets")]
    [SerializeField] private float camDistance = 12f;
    [SerializeField] private float camMaxDistance = 20f;
    [SerializeField] private Vector2 zoomDistanceRegion = new Vector2(10f,25f);
    [SerializeField] private float zBoundsMultiplier = 1.5f;

    //Movement ahead
    [Header("•Move Prediction")]
    [SerializeField] private bool followAhead = true;
    [SerializeField] private float aheadDistance = 2f;
    [SerializeField] private float followAheadSpeed = 1f;

    //GameOver follow
    [Header("•Gameover Movement")]
    [SerializeField] private Vector3 gOverMovement;

    /// <summary>
    /// The Euler angles the rig is turning toward. CameraChangerTrigger reads its x and y to
    /// remember angles before changing them.
    /// </summary>
    public Vector3 targetAngles = Vector3.zero;
    private Transform cameraHolder;
    /// <summary>
    /// Start puts the main target first; duplicates are kept out by AddCameraTarget.
    /// </summary>
    private List<Transform> targets = new List<Transform>();
    private Vector3 vRef = Vector3.zero;
    private float yRef;
    private Vector3 lastPos = Vector3.zero;
    private Vector3 targetVelocity = Vector3.zero;
    private Vector3 smoothTargetVelocity = Vector3.zero;
    private bool isGameOver;
    private float boundsXSize;
    /// <summary>
    /// The gap between the requested distance and camDistance. For example, SetCamDistance(15) with
    /// camDistance 12 stores 3, so GetCamDistance reports 15.
    /// </summary>
    private float camDistanceOffset;
    private Coroutine co;

    private struct SavedData
    {
        public Vector3 s_position;
        public Vector3 s_targetAngles;
        public Quaternion s_rotation;
        public float s_camDistanceOffset;
        public Vector3 s_holderPos;
    }
    private SavedData savedData;

    public float GetCamDistance { get { return camDistanceOffset + camDistance; } }
    #endregion

    #region Functions

    /// <summary>
    /// Only an instance with isMain set becomes main; any other instance is used through direct
    /// references.
    /// </summary>
    private void Awake()
    {
        if (isMain)
            main = this;
    }

    private void Start()
    {
        //target isnt asigned by inspector
        if (target == null)
            target = GameObject.FindGameObjectWithTag("Player").transform;
        targets.Add(target);

        // The first child is the holder whose local z sets the distance; it must exist before
        // LateUpdate or SaveCheckpoint run.
        cameraHolder = transform.GetChild(0);

        lastPos = target.position;

        //Instantiated eulers values
        targetAngles.x = transform.rotation.eulerAngles.x;
        targetAngles.y = transform.rotation.eulerAngles.y;
        targetAngles.z = 0f;

        if (CheckpointManager.main != null)
        {
            CheckpointManager.main.CheckForActives += SaveCheckpoint;
            CheckpointManager.main.OnReload_Durable += Restore;
        }
    }

    private void OnDestroy()
    {
        if (CheckpointManager.main != null)
        {
            CheckpointManager.main.CheckForActives -= SaveCheckpoint;
            CheckpointManager.main.OnReload_Durable -= Restore;
        }
    }

    private void LateUpdate()
    {
        if (target == null)
            return;

        // A paused game (time scale 0) freezes following.
        if (Time.timeScale == 0f)
            return;

        if (isGameOver)
        {
            GameOverMovement();
            return;
        }

        Follow();
    }
    private void Follow()
    {
        Vector3 mid = GetMiddlePoint();
        Vector3 targetPos = transform.position;
        // The goal includes the smoothed lead, so the camera lands ahead of the direction the
        // target is moving.
        targetPos = Vector3.SmoothDamp(targetPos, mid + smoothTargetVelocity, ref vRef, horizontalSmoothTime);


        //Y position gets patches to avoid NaN values
        if (float.IsNaN(yRef))
            yRef = 0f;
        float yPos = transform.position.y;
        yPos = Mathf.SmoothDamp(yPos, mid.y + camVerticalOffset, ref yRef, verticalSmoothTime);
        targetPos.y = yPos;

        //Follow movement
        transform.position = Vector3.Lerp(transform.position, targetPos, smoothing * Time.deltaTime);

        //Camera distance.
        Vector3 pos_holder = cameraHolder.transform.localPosition;

        // The zoom fraction is (boundsXSize - 10) / (25 - 10) with the default region, and
        // Mathf.Lerp clamps it. A spread of 17.5 gives 0.5, which is 16 units between 12 and 20.
        // The holder then eases toward z = -(offset + 16).
        pos_holder.z = Mathf.Lerp(pos_holder.z,
            -camDistanceOffset - Mathf.Lerp(camDistance, camMaxDistance,
            (boundsXSize - zoomDistanceRegion.x) / (zoomDistanceRegion.y - zoomDistanceRegion.x)),
            Time.deltaTime);

        cameraHolder.transform.localPosition = pos_holder;


        #region Debug FollowAhead vs SmoothedAhead
        // Everything below only draws debug rays comparing the raw lead with the smoothed lead.
        if (!followAhead)
            return;

        if (Time.timeScale == 0f)
            return;

        Debug.DrawRay(target.position + targetVelocity, Vector3.up, Color.yellow);
        Debug.DrawRay(target.position + smoothTargetVelocity, Vector3.up, Color.green);
        #endregion
    }
    private void FixedUpdate()
    {
        if (!followAhead)
            return;

        if (isGameOver)
            return;

        if (target == null)
            return;
        
        if (Time.timeScale <= 0f)
            return;

        // The per-second velocity comes from one fixed step's displacement, multiplied by
        // aheadDistance, with y dropped so the lead is horizontal. Moving 0.1 units in a 0.02
        // second step gives 5 units per second, which becomes a lead of 10.
        targetVelocity = ((target.position - lastPos) / Time.fixedDeltaTime) * aheadDistance;
        targetVelocity.y = 0f;
        lastPos = target.position;

        //Smooth by Lerp the direction from Target (Wherever he goes), because boss changes of direction its to fast
        smoothTargetVelocity = Vector3.Lerp(smoothTargetVelocity, targetVelocity, followAheadSpeed * Time.fixedDeltaTime);
    }

    public void AddCameraTarget(Transform value)
    {
        // Adding a transform that is already present, or removing one that is absent, does
        // nothing.
        if (targets.Contains(value))
            return;
        targets.Add(value);
    }
    public void RemoveCameraTarget(Transform value)
    {
        if (!targets.Contains(value))
            return;
        targets.Remove(value);
    }

    private Vector3 GetMiddlePoint()
    {
        // With a single target its position is the centre and the spread is zero, so there is no
        // extra zoom.
        if (targets.Count == 1)
        {
            boundsXSize = 0f;
            return target.position;
        }

        Bounds bound = new Bounds(targets[0].position, Vector3.zero);

        for (int i = 0; i < targets.Count; i++)
            bound.Encapsulate(targets[i].position);

        // Spread along z is weighted by zBoundsMultiplier. An x spread of 8 and a z spread of 6
        // give max(8, 9) = 9.
        boundsXSize = Mathf.Max(bound.size.x, bound.size.z * zBoundsMultiplier);

        return bound.center;
    }
    private void GameOverMovement()
    {
        // Moves by gOverMovement in local space once per LateUpdate.
        transform.Translate(gOverMovement);
    }

    /// <summary>
    /// Besides storing the offset, this passes the new distance to CameraSystemManager's default
    /// point and listener.
    /// </summary>
    public void SetCamDistance(float newDistance)
    {
        camDistanceOffset = newDistance - camDistance;
        CameraSystemManager.main.defaultPoint.UpdateFocus(camDistanceOffset);
        CameraSystemManager.main.SetListenerDistance(newDistance);
    }
    /// <summary>
    /// Any angle change still running is replaced by the new one.
    /// </summary>
    public void SetCameraAngle(float newXAngle, float newYAngle = 0f)
    {
        if (co != null)
            StopCoroutine(co);
        co = StartCoroutine(ChangeHorizontalAngle(newXAngle, newYAngle));
    }
    /// <summary>
    /// Sets the angles at once and does not stop a running ChangeHorizontalAngle coroutine.
    /// </summary>
    public void SetCameraAngleDirect(float valueY, float valueX)
    {
        targetAngles.x = valueX;
        targetAngles.y = valueY;
        transform.rotation = Quaternion.Euler(targetAngles);
    }
    public void ResetCamDistance()
    {
        camDistanceOffset = 0f;
        CameraSystemManager.main.defaultPoint.UpdateFocus(camDistanceOffset);
    }
    /// <summary>
    /// Snaps the rig to the target plus the vertical offset and clears every damping velocity and
    /// the lead, so the next frame does not glide from the old place.
    /// </summary>
    public void HardReset()
    {
        CameraSystemManager.main.ResetCamera();
        transform.position = target.position + Vector3.up * camVerticalOffset;
        vRef = Vector3.zero;
        yRef = 0f;
        targetVelocity = Vector3.zero;
        lastPos = target.position;
        smoothTargetVelocity = Vector3.zero;
    }
    public void SetGameOverCamera(bool status)
    {
        isGameOver = status;
    }
    IEnumerator ChangeHorizontalAngle(float newHAngle, float newVAngle)
    {
        float t = 0f;

        // The change starts from the current rotation with its roll zeroed. targetAngles is set
        // first, so anything that reads it sees the destination at once. SmoothStep eases the
        // blend, which lasts about angleChangeTime seconds and finishes exactly on target.
        Vector3 initEulerAngle = transform.rotation.eulerAngles;
        initEulerAngle.z = 0f;
        targetAngles.x = newHAngle;
        targetAngles.y = newVAngle;

        while (t < 1f)
        {
            transform.rotation = Quaternion.Lerp(Quaternion.Euler(initEulerAngle), Quaternion.Euler(targetAngles), Mathf.SmoothStep(0f, 1f, t));
            t += Time.deltaTime / angleChangeTime;
            yield return null;
        }

        transform.rotation = Quaternion.Euler(targetAngles);
    }

    /// <summary>
    /// Records the rotation, angles, distance offset and holder position for Restore.
    /// </summary>
    private void SaveCheckpoint()
    {
        savedData.s_rotation = transform.rotation;
        savedData.s_targetAngles = targetAngles;
        savedData.s_camDistanceOffset = camDistanceOffset;
        savedData.s_holderPos = cameraHolder.transform.localPosition;
    }
    /// <summary>
    /// HardReset runs first and places the rig at the target. The saved rotation, angles, offset
    /// and holder position are then put back; the offset is restored without calling UpdateFocus.
    /// </summary>
    public void Restore()
    {
        HardReset();
        transform.rotation = savedData.s_rotation;
        targetAngles = savedData.s_targetAngles;
        camDistanceOffset = savedData.s_camDistanceOffset;
        cameraHolder.transform.localPosition = savedData.s_holderPos;
    }
    #endregion
}
