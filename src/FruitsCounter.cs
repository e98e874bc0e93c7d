/*
 * Counts accepted fruit objects resting inside this trigger. Once enough of them stay put for a
 * delay, it fires an activation event and takes them out of play. Each entering object restarts a
 * countdown coroutine, and when the countdown ends it refreshes the UI count and checks the goal.
 * A leaving object cancels the countdown and updates the count at once. After activation, finished
 * blocks all further counting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FruitsCounter : MonoBehaviour {

	[SerializeField]
	float delay = 1.2f;

	[SerializeField]
	int objectsToActivate = 10;

	[EnumFlag ("•Accepted Objects")]
	public ObjectKind acceptedObjects;

	[Header ("Events")]
	[SerializeField]
	UnityEvent onStartEvent;
	[SerializeField]
	UnityEvent onActivateEvent;
	[SerializeField]
	UnityEvent onRestoreEvent;

	[Header ("UI Feedback")]
	[SerializeField]
	Text counter;

	List<GameObject> objectsOn = new List<GameObject>();
	public bool finished;

	Coroutine co;
	WaitForSeconds m_Delay;

	// Use this for initialization
	IEnumerator Start () {
		m_Delay = new WaitForSeconds (delay);
		yield return null;
		yield return null;
		yield return null;
		onStartEvent.Invoke ();
	}

	public int GetObjectsCount ()
	{
		return objectsOn.Count;
	}

	public void SetObjectsToFind (int value)
	{
		objectsToActivate = value;
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (finished)
			return;
		if (other.CompareTag ("Fruits"))
		{
			var io = other.GetComponent<IGrabbable> ();
			if (io == null)
				return;
			// The object is accepted if its kind shares any flag with acceptedObjects.
			if ((acceptedObjects & io.GetKind()) > 0)
			{
				objectsOn.Add (other.gameObject);
				// Reseteo el de salir porsiaca. Por el CC.
				if( co != null )
					StopCoroutine( co );
				// Because the timer restarts here, the count is checked only after delay seconds
				// pass with no new arrivals.
				co = StartCoroutine( Timer() );
			}
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (finished)
			return;
		if (other.CompareTag ("Fruits"))
		{
			if (objectsOn.Contains (other.gameObject))
			{
				if( co != null )
					StopCoroutine( co );

				objectsOn.Remove (other.gameObject);
				// The "00" format pads to two digits, so 7 shows as 07.
				counter.text = objectsOn.Count.ToString ("00");
			}
		}
	}

	IEnumerator Timer ()
	{
		yield return m_Delay;
		counter.text = objectsOn.Count.ToString ("00");
		if (objectsOn.Count >= objectsToActivate)
		{
			finished = true;
			onActivateEvent.Invoke ();
			for (int i = 0; i < objectsOn.Count; i++)
			{
				// Every counted object needs IGrabbable, ShowContextButton and SurfaceFriction
				// components.
				objectsOn [i].GetComponent<IGrabbable> ().SetAvailable (false);
				objectsOn [i].GetComponent<ShowContextButton> ().Deactivate ();
				objectsOn [i].GetComponent<ShowContextButton> ().SetActionLabel (ActionTag.none);
				objectsOn [i].GetComponent<SurfaceFriction> ().friction = 0.3f;
			}
		}
	}
}
