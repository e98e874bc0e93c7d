using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Owns the camera pivot. Shots are stacked in cameraList, and the last entry is the live one.
/// </summary>
public class CameraSystemManager : MonoBehaviour
{
	/* CONTENT
	 ...............................................................*/

	public static CameraSystemManager main;
	/// <summary>
	/// -1 matches no point, since ids start at 0.
	/// </summary>
	public static int activeId = -1;	// fake initial value

	public CameraPointDefault defaultPoint;
	public PostProcessingProfile activeProfile;
	public Transform audioListener;

	/// <summary>
	/// Static, but it is started on this instance. Stopping it first cancels the blend in progress
	/// so two blends never fight.
	/// </summary>
	private static Coroutine co;
	private bool smoothMove;

	private Camera cam;
	private Transform camPivot;

	private List<CameraPoint> cameraList = new List<CameraPoint>();

	/* MONOBEHAVIOUR
	 ...............................................................*/
    void Awake()
	{
		main = this;

		cam = Camera.main;
		camPivot = GameObject.FindGameObjectWithTag("CameraPivot").transform;
		if(audioListener == null)
		{
			// Assumes the main camera's first child is the listener.
			audioListener = cam.transform.GetChild(0);
		}
	}

	/* METHODS
	 ...............................................................*/

	public void SwitchCamera(CameraPoint cameraPoint)
	{
		if(co != null) StopCoroutine(co);

		cameraList.Add(cameraPoint);

		co = StartCoroutine(Move(cameraPoint));
	}

	public void SetListenerDistance(float l_distance)
    {
    	audioListener.localPosition = Vector3.forward * l_distance;
    }

	public void ResetCamera()
	{
		// If default camera is already controlling, return
		if(activeId == defaultPoint.myId) return;

		if(co != null) StopCoroutine(co);

		// If empty stack move to default, else move to the last camera on the stack
		if(cameraList.Count == 0)
			co = StartCoroutine(Move(defaultPoint));
		else
			co = StartCoroutine(Move(cameraList[cameraList.Count - 1]));
	}

	public void RemoveCamera(CameraPoint cameraPoint)
	{
		// List.Remove takes only the first match, so a point that was added twice leaves one copy
		// behind.
		if(cameraList.Contains(cameraPoint))
			cameraList.Remove(cameraPoint);
	}

	public CameraPoint GetActiveCamera()
	{
		if(cameraList.Count == 0 )
			return defaultPoint;

		return cameraList[cameraList.Count - 1];
	}

	// Sets camera position smoothly accordingly to a CameraPoint
	private IEnumerator Move(CameraPoint point)
	{
		activeId = point.myId;

        // Parenting to the point and blending the local offset to zero makes the camera follow the
        // point even while it moves.
        camPivot.parent = point.transform;
        smoothMove = true;

		// Avoid array operations
	    Vector3 p0 = camPivot.localPosition;
	    Quaternion r0 = camPivot.localRotation;
	    float f0 = cam.fieldOfView;
	   	// The settings are a struct copy and must be assigned back to the profile to take effect.
	   	var dof = activeProfile.depthOfField.settings;
	   	float dof0 = dof.focusDistance;
	   	Vector3 al0 = audioListener.localPosition;
	   	Vector3 al1 = Vector3.forward * point.listenerDistance;

	    if(point.blendTime > 0)
	    {
		    float t = 0;
		    float curve = 0;

		    // If smoothMove is cleared, the blend jumps to the final values below.
		    while(smoothMove && t < 1)
		    {
		    	// Set curve on float value
		    	curve = point.blendCurve.Evaluate(t);

		    	// Lerp position and rotation
		    	camPivot.localPosition = Vector3.Lerp(p0, Vector3.zero, curve);
		    	camPivot.localRotation = Quaternion.Lerp(r0, Quaternion.identity, curve);

		    	// And fov
		    	cam.fieldOfView = Mathf.Lerp(f0, point.fov, curve);

		    	// and focus
	        	dof.focusDistance = Mathf.Lerp(dof0, point.focusDistance, curve);
	        	activeProfile.depthOfField.settings = dof;

		    	//l_distance
	        	audioListener.localPosition = Vector3.Lerp(al0, al1, curve);

		    	// With blendTime 0.7 and 60 fps, t goes up by about 0.024 a frame, so the blend
		    	// takes about 42 frames.
		    	t += Time.deltaTime / point.blendTime;
		    	yield return null;
		    }
		}

    	// Ensure camera has final position and rotation
    	camPivot.localPosition = Vector3.zero;
    	camPivot.localRotation = Quaternion.identity;

    	// And ensure camera has final fov
    	cam.fieldOfView = point.fov;

    	// And ensure dof has final value
        dof.focusDistance = point.focusDistance;
        activeProfile.depthOfField.settings = dof;

        //l_distance
        audioListener.localPosition = al1;
        smoothMove = false;

        if(point.autoNext)
        {
        	// Waiting one frame makes EndShot run after this coroutine has finished its own
        	// writes.
        	yield return null;
        	point.EndShot();
        }
    }

    public void ForceFinalPosition()
    {
    	smoothMove = false;
    }
}
