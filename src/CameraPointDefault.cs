/*
 * This is the camera point the manager falls back to. On Start it registers itself as
 * CameraSystemManager's default and calls ResetCamera, taking the main camera's current field of
 * view so that blending back keeps it. UpdateFocus eases the active profile's depth-of-field focus
 * from its current value to the authored focus plus an offset over three seconds. A new call
 * cancels any ease still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraPointDefault : CameraPoint
{
	/* CONTENT
	 ...............................................................*/

	private Transform target;
	private float originalFocusDistance;
	
	private Coroutine co;
	private float updateFocusTime = 3;

	/* MONOBEHAVIOUR
	 ...............................................................*/

	private void Start()
    {	
    	target = GameObject.FindGameObjectWithTag("Player").transform;
    	// Saved before any UpdateFocus runs, so offsets are not cumulative: with 12 stored,
    	// UpdateFocus(3) and then UpdateFocus(-2) ends at 10, not 13.
    	originalFocusDistance = focusDistance;

    	fov = Camera.main.fieldOfView;

    	CameraSystemManager.main.defaultPoint = this;
    	// At startup activeId is still its initial value, so the default-point check fails and the
    	// camera blends here or to the top of the stack.
    	CameraSystemManager.main.ResetCamera();
    }

    /* METHODS
	 ...............................................................*/

    public void UpdateFocus(float distanceOffset)
    {
    	if(co != null)
    		StopCoroutine(co);

    	co = StartCoroutine(UpdateFocusIEnum(distanceOffset));
    }

    private IEnumerator UpdateFocusIEnum(float distanceOffset)
    {
    	float t = 0;
    	// The settings are edited in a local variable and assigned back to the profile at each
    	// step, both in the loop and at the end.
    	var dof = CameraSystemManager.main.activeProfile.depthOfField.settings;
    	float f0 = dof.focusDistance;
    	float f1 = originalFocusDistance + distanceOffset;

    	while(t < 1)
    	{    		
    		dof.focusDistance = Mathf.Lerp(f0, f1, t);
    		CameraSystemManager.main.activeProfile.depthOfField.settings = dof;

    		// t reaches 1 after updateFocusTime seconds: at 60 frames per second each frame adds
    		// about 0.0056, so the ease takes about 180 frames.
    		t += Time.deltaTime / updateFocusTime;
    		yield return null;
    	}

    	dof.focusDistance = f1;
    	CameraSystemManager.main.activeProfile.depthOfField.settings = dof;
    	// Storing the result means a later CameraSystemManager.Move back to this point blends
    	// focus to the new value, not to the authored one.
    	focusDistance = f1;
    }

    private void UpdateFocusDistance()
    {
    	// use dof post-process
    	var settings = CameraSystemManager.main.activeProfile.depthOfField.settings;
    	settings.focusDistance = Vector3.Distance(transform.position, target.position + Vector3.up);
    	CameraSystemManager.main.activeProfile.depthOfField.settings = settings;
    }

    /* DEBUG
	 ...............................................................*/

	private void OnDrawGizmos()
	{
	}
}
