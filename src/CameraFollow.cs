/*
 * Moves this transform smoothly after a target while keeping a fixed offset. The right stick
 * pushes the goal up to spyDistance along world x and z. Horizontal and vertical motion are damped
 * with separate smooth times.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    #region Fields

    [Header("Follow Configuration")]
    [SerializeField] private float horizontalSmoothTime = 0.2f;
    [SerializeField] private float verticalSmoothTime = 0.1f;
    [SerializeField] private Vector3 mainOffset;

    [Header("Camera Spy Configuration")]
    [SerializeField] private float spyDistance = 2f;

    private Transform target;
    private Vector3 vRef = Vector3.zero;
    private float yRef;
    #endregion

    #region Functions

    private void Start()
    {
        if(target == null)
            return;

        // A zero offset means the camera's current placement relative to the target becomes the
        // offset. SetTarget applies the same rule when the target arrives later.
        if (mainOffset.sqrMagnitude == 0f)
        {
            mainOffset = transform.position - target.position;
        }
    }

    private void Update()
    {
        if (target == null)
            return;

        Follow();
    }

    private void Follow()
    {
        float hor = Input.GetAxis("RHorizontal");
        float ver = Input.GetAxis("RVertical");

        Vector3 spyVector = new Vector3(hor, 0f, ver) * spyDistance;
        Vector3 cameraPos = transform.position;

        // The whole vector is damped here, but its y is then replaced by the separate vertical
        // damp. For example, a full right stick with spyDistance 2 moves the goal 2 units along
        // world x.
        cameraPos = Vector3.SmoothDamp(cameraPos, target.position + mainOffset + spyVector, ref vRef, horizontalSmoothTime);

        float yPos = transform.position.y;
        yPos = Mathf.SmoothDamp(yPos, target.position.y + mainOffset.y, ref yRef, verticalSmoothTime);
        cameraPos.y = yPos;

        transform.position = cameraPos;
    }

    public void SetTarget(Transform _target) 
    {
        target = _target;
        if(mainOffset.sqrMagnitude == 0)
            mainOffset = transform.position - target.position;
    }
    #endregion
}
