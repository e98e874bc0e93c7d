/*
 * Draws a top-down radar. The singleton holds a center transform and a list of tracked transforms,
 * each paired with a UI dot created under radarBase. The Track coroutine loops forever, placing
 * each dot at its owner's XZ offset from the center, scaled and then clamped to a circle. Register
 * and unregister stop the coroutine before they change the list and restart it afterwards, because
 * changing a List during foreach throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RadarUI : MonoBehaviour
{
	public static RadarUI main = null;

	[SerializeField] GameObject radarBase;
	[SerializeField] GameObject trackDotItem;
	[SerializeField] GameObject trackDotBase;
	[SerializeField] Transform centerRef;
	[SerializeField] float radarClampRadius = 50;
	[SerializeField] float radarDistancePrecision = 10;
	[SerializeField] bool onePerFrame = true;

	List<RadarDot> radarDots = new List<RadarDot>();

	private void Awake()
	{
		// The newest instance wins, and the older instance's whole GameObject is destroyed.
		if (main != null)
		{
			Destroy(main.gameObject);
		}
		main = this;
	}

	void Start()
	{
		StartCoroutine("Track");
	}

	public void RegisterTracker(Transform newTrack, bool isBase = false)
	{
		StopAllCoroutines();
		GameObject newGO = isBase ? Instantiate(trackDotBase, radarBase.transform, false) : Instantiate(trackDotItem, radarBase.transform, false);
		RadarDot rD = new RadarDot(newTrack, newGO.transform);
		radarDots.Add(rD);
		StartCoroutine("Track");
	}

	public void UnregisterTracker(Transform tracker)
	{
		StopAllCoroutines();
		foreach (RadarDot rD in radarDots)
		{
			if (rD.owner == tracker)
			{
				Destroy(rD.dot.gameObject);
				rD.owner = null;
				// The break is required: the list has just changed, so continuing this loop would
				// throw.
				radarDots.Remove(rD);
				break;
			}
		}
		StartCoroutine("Track");
	}

	public void RegisterCenter(Transform center)
    {
        centerRef = center;
    }

    public void UnregisterCenter()
    {
        centerRef = null;
    }

    IEnumerator Track()
	{
		while (true)
		{
			// While there is no center, the dots stay where they were last placed.
			if (centerRef != null)
			{
				foreach (RadarDot r in radarDots)
				{
					Vector3 dist = r.owner.position - centerRef.position;
					Vector2 uiDist = new Vector2(dist.x, dist.z);
					uiDist *= radarDistancePrecision;
					// An offset of (3, 0, -4) with precision 10 gives (30, -40), which lies on the
					// edge of radius 50; an offset of (6, 0, -8) gives (60, -80), which is clamped
					// to (30, -40).
					uiDist = Vector2.ClampMagnitude(uiDist, radarClampRadius);
					r.dot.localPosition = uiDist;
					// With onePerFrame set, each dot updates in its own frame, so N dots take N
					// frames per sweep, and a restart begins again at the first dot.
					if (onePerFrame) yield return null;
				}
			}
			// Makes the loop yield even when there is no center or no dot.
			yield return null;
		}
	}
}

[System.Serializable]
public class RadarDot
{
	public Transform owner;
	public Transform dot;

	public RadarDot(Transform _owner, Transform _dot)
	{
		owner = _owner;
		dot = _dot;
	}
}
