/*
 * A camera point that turns every frame to face the player plus an offset. While it is both
 * started and the manager's active camera, it also keeps the depth-of-field focus at the distance
 * to a point one unit above the player. Both StartShot overloads raise the active flag and EndShot
 * clears it, each before deferring to CameraPoint.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraPointTargetTo : CameraPoint
{
	/* CONTENT
	 ...............................................................*/

	private Transform target;
	private bool active;
	[SerializeField] private Vector3 offset = Vector3.zero;

	/* MONOBEHAVIOUR
	 ...............................................................*/

	private void Start()
    {	
    	target = GameObject.FindWithTag("Player").transform;
    }

    private void Update()
    {
    	Vector3 dir = target.position - transform.position;
        // Adding the offset shifts the aim point: with the player at (0,0,10), this point at the
        // origin and an offset of (0,2,0), it looks toward (0,2,10).
        dir += offset;
        dir = dir.normalized;

        // When the aim point sits exactly on this point, normalizing gives a zero vector, and the
        // rotation is left unchanged instead.
        if(dir.sqrMagnitude > 0)
        {
        	transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        // Both checks are needed. Another camera can take over without EndShot being called here,
        // and the manager can blend to this point through ResetCamera without StartShot, leaving
        // active false.
        if(active && CameraSystemManager.activeId == myId)
        {
        	UpdateFocusDistance();
        }
    }

    /* METHODS
	 ...............................................................*/

    private void UpdateFocusDistance()
    {
    	// use dof post-process
    	var settings = CameraSystemManager.main.activeProfile.depthOfField.settings;
    	settings.focusDistance = Vector3.Distance(transform.position, target.position + Vector3.up);
    	CameraSystemManager.main.activeProfile.depthOfField.settings = settings;
    }

    public override void StartShot()
    {    	
    	active = true;
    	base.StartShot();
    }

    public override void StartShot(System.Action callback)
    {
    	active = true;
    	base.StartShot(callback);
    }

    public override void EndShot(bool breakSequence = false)
    {
    	active = false;
    	base.EndShot(breakSequence);
    }
}
