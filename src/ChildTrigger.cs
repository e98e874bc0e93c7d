/*
 * Forwards this object's trigger enter and exit events to an IParentTrigger found on its parent
 * transform.
 */
using UnityEngine;

public class ChildTrigger : MonoBehaviour {

	IParentTrigger parent;

	void Awake ()
	{
		parent = transform.parent.GetComponent<IParentTrigger> ();
	}

	void OnTriggerEnter (Collider other)
	{
		parent.OnChildTriggerEnter (other );

	}

	void OnTriggerExit (Collider other)
	{
		parent.OnChildTriggerExit (other);
	}

}
