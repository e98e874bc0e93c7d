using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A scene point the camera pivot blends to. Shots can chain through nextCamera, and a callback
/// passed to StartShot travels along the chain until the last shot ends.
/// </summary>
public class CameraPoint : MonoBehaviour
{
	/* FIELDS & PROPERTIES
	 ...............................................................*/

	private static int instances = 0;

	[Header("•Sequencer")]
	public bool autoNext;
	[SerializeField]	protected CameraPoint nextCamera;

	[Header("•Events")]
	[SerializeField]	private UnityEvent onStartShotEvent;
	[SerializeField]	private float eventDelay;
	[SerializeField]	private UnityEvent onStartDelayedEvent;
	[SerializeField]	private UnityEvent onEndShotEvent;

	private System.Action m_callback;	// Functions to perform at the end of sequence

	[HideInInspector] public int myId;

	[Header("•Camera Configuration")]
	public float blendTime = 0.7f;
	public AnimationCurve blendCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public float fov = 60;
	public float focusDistance = 12;
	public float listenerDistance = 12;

	private CameraHandShake handcamShake;

	/* MONOBEHAVIOUR
	 ...............................................................*/

	// Awake is called when the script instance is being loaded.
    protected void Awake()
    {
    	// Ids are handed out in Awake order and are unique only within a run, because the static
    	// counter is never reset.
    	myId = instances;	// use as an unique ID
    	instances++;
    }

    /* METHODS
	 ...............................................................*/

	public virtual void StartShot()
	{
		// Restarting the shot that is already active would push it onto the manager's list a
		// second time and restart the blend.
		if(CameraSystemManager.activeId == myId) return;

		CameraSystemManager.main.SwitchCamera(this);

		if(handcamShake != null)
			handcamShake.SetActive(true);

		onStartShotEvent.Invoke();
		// The delayed event is scheduled by method name, so renaming DelayedEvent breaks it
		// silently.
		Invoke("DelayedEvent", eventDelay);
	}

    private void DelayedEvent()
    {
        onStartDelayedEvent.Invoke();
    }

    /// <summary> Override this function to set a callback to perform after the shot sequence </summary>
	public virtual void StartShot(System.Action callback)
	{
		if(CameraSystemManager.activeId == myId)
		{
			Debug.Log("Already active. ID: " + myId);
			return;
		}

		CameraSystemManager.main.SwitchCamera(this);
		// The callback is kept only here. The parameterless overload leaves any earlier callback
		// in place.
		m_callback = callback;

		if(handcamShake != null)
			handcamShake.SetActive(true);
		
		onStartShotEvent.Invoke();
		Invoke("DelayedEvent", eventDelay);
	}

	public virtual void EndShot(bool breakSequence = false)
	{
		CameraSystemManager.main.RemoveCamera(this);

		if(handcamShake != null)
			handcamShake.SetActive(false);

		// When this shot is no longer the active one, it only leaves the list, so a stale exit
		// cannot reset the view or fire the events.
		if(CameraSystemManager.activeId != myId) return;

		if(nextCamera != null && breakSequence == false)
		{
			onEndShotEvent.Invoke();

			// Handing the callback on means it fires only when the last shot of the chain ends,
			// not at every link. This point lets go of it, so a later start does not hand it on again.
			if(m_callback != null)
			{
				nextCamera.StartShot(m_callback);
				m_callback = null;
			}
			else
				nextCamera.StartShot();
		}
		else
		{
			// The view is reset before the callback runs, so the callback sees the camera already
			// returning.
			CameraSystemManager.main.ResetCamera();

			// Fire callback here instead
			if(m_callback != null)
			{
				m_callback();
				m_callback = null;
			}

			onEndShotEvent.Invoke();
		}
	}

	/// <summary>
	/// Ends the whole chain from this point. Unlike EndShot, it ignores nextCamera and leaves the
	/// hand shake as it is.
	/// </summary>
	public virtual void FinishSequence()
	{
		CameraSystemManager.main.RemoveCamera(this);

		if(CameraSystemManager.activeId != myId) return;

		CameraSystemManager.main.ResetCamera();

		// Fire callback here instead
		if(m_callback != null)
		{
			m_callback();
			m_callback = null;
		}

		onEndShotEvent.Invoke();
	}

	public void SetHandcamShake(CameraHandShake cameraHandShake)
	{
		handcamShake = cameraHandShake;
	}

	/* DEBUG
	 ...............................................................*/

	private void OnDrawGizmos()
	{
		if(transform.parent != null)
		{
			Gizmos.color = new Color(0, 0, 0, 0.5f);
			Gizmos.DrawLine(transform.position, transform.parent.position);
		}

		Gizmos.DrawIcon(transform.position, "CameraPoint Icon.psd", true);

		Gizmos.color = Color.blue;
		Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
		Gizmos.DrawFrustum(Vector3.forward * 0.2f, 20, 1, 0.3f, 1);
	}
}
