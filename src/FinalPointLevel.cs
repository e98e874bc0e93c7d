/*
 * Level goal trigger. The first Player to enter starts the final camera shot, is eased onto
 * centerPosition and finishes the level through GameMaster, along with particles and
 * onFinishLevelEvent. Later entries are ignored because activated stays set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;

public class FinalPointLevel : MonoBehaviour
{
	[SerializeField] CameraPoint cameraPoint;
	[SerializeField] Transform centerPosition;
	[SerializeField] ParticleSystem fxParticles;
	
	[Header("Events")]
	[SerializeField] UnityEvent onFinishLevelEvent;

	bool activated;

	void OnTriggerEnter(Collider other) {
		if (!other.CompareTag ("Player") || activated) {
			return;
		}

		activated = true;

		cameraPoint.StartShot ();
		StartCoroutine (PlacePlayer (other.transform));

		onFinishLevelEvent.Invoke ();
		Singleton<GameMaster>.main.FinishLevel ();

		fxParticles.Play ();
	}

	IEnumerator PlacePlayer(Transform player) {
		Vector3 oldPos = player.position;
		Quaternion oldRot = player.rotation;

		float t = 0f;

		while (t < 1f) {
			player.position = Vector3.Lerp (oldPos, centerPosition.position, t);
			player.rotation = Quaternion.Lerp (oldRot, centerPosition.rotation, t);

			// Unscaled time keeps the 0.2 second slide running whatever the time scale; the loop
			// can end before t reaches 1, so the pose is snapped to the target afterwards.
			t += Time.unscaledDeltaTime / 0.2f;
			yield return null;
		}
		
		player.position = centerPosition.position;
		player.rotation = centerPosition.rotation;
	}
}
