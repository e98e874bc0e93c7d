/*
 * Keeps a live count of Hank-tagged colliders inside this trigger and shows it in a UI text, but
 * only on the local owner.
 */
using UnityEngine;
using UnityEngine.UI;

public class Catbed : MonoBehaviour {
	[SerializeField]
	private int hanks;

	[SerializeField]
	private Text uiCounter;

	public bool isLocalOwner;

	void OnTriggerEnter (Collider other)
	{
		if (!isLocalOwner)
			return;

		if (!other.CompareTag ("Hank")) return;
		hanks++;
		uiCounter.text = hanks.ToString ();

    }
	void OnTriggerExit (Collider other)
	{
		if (!isLocalOwner)
			return;

		if (!other.CompareTag ("Hank")) return;
		hanks--;
		uiCounter.text = hanks.ToString ();
	}
}
