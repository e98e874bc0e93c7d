/*
 * Ground that breaks after a set number of presses and can be restored on a checkpoint reload.
 * Each press before the last one shakes the camera and plays hit particles. The last press marks
 * it broken and starts Move, which sinks the art along moveCurve, hides it and fires
 * onDestroyEvent. When the checkpoint manager runs CheckForActives, a piece that is still intact
 * subscribes Restore to OnReload_Temporary.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;

public class BreakableGround : MonoBehaviour, IPressable, IRestorable
{
	[SerializeField] int hits = 3;

	[SerializeField] Transform artObject;

	[SerializeField] AnimationCurve moveCurve = new AnimationCurve (new Keyframe(0, 1), new Keyframe(0.5f, 0.75f), new Keyframe(1, 0));
	[SerializeField] float moveDuration = 1f;
	[SerializeField] float moveOffset = 2f;

	[SerializeField] Shake endlessShake;
	bool isBroken;
	/// <summary>
	/// Copy of the serialized hits, taken in Start, so that Restore can reset the counter.
	/// </summary>
	int startHits;

	[SerializeField] UnityEvent onDestroyEvent;
	[SerializeField] UnityEvent onRestoreEvent;

	[SerializeField] ParticleSystem fxHitParticles;
	[SerializeField] ParticleSystem fxBreakParticles;

	void Start () {
		startHits = hits;
		if (artObject == null) {
			Debug.LogError ("No ArtObject assigned");
			enabled = false;
			return;
		}

		CheckpointManager.main.CheckForActives += CheckStatus;
	}

	private void OnDestroy() {
		CheckpointManager.main.CheckForActives -= CheckStatus;
	}

	public void Press(IKillable attackOwner) {
		if (isBroken) {
			return;
		} else if (--hits > 0) {
			Singleton<CameraShake>.main.LargeShake (transform);

			fxHitParticles.Play ();

			return;
		} else {
			isBroken = true;
			StartCoroutine (Move());
		}
	}

	IEnumerator Move() {
		yield return null;

		Vector3 p1 = artObject.position;
		Vector3 p2 = p1 + (Vector3.down * moveOffset);

		float t = 0f;

		Singleton<CameraShake>.main.StartEndlessShake (endlessShake);

		fxBreakParticles.Play ();

		while (t < 1f) {
			// moveCurve goes from 1 to 0, so with the default curve the art sinks from p1 to p2.
			artObject.position = Vector3.Lerp (p2, p1, moveCurve.Evaluate (t));
			// t advances by frame time over moveDuration, so the sink takes about moveDuration
			// seconds; the last frame can stop short of the end of the curve, and the art is
			// hidden right after.
			t += Time.deltaTime / moveDuration;
			yield return null;
		}

		Singleton<CameraShake>.main.StopEndlessShake ();

		artObject.gameObject.SetActive (false);

		onDestroyEvent.Invoke();
	}

	void CheckStatus() {
		if (isBroken) {
			return;
		}

		// Only a piece that is intact when the checkpoint is checked gets restored on reload; a
		// piece already broken at that moment stays broken.
		CheckpointManager.main.OnReload_Temporary += Restore;
	}

	public void Restore() {
		// Restore assumes the art sits at its parent's origin; the hit count goes back to the
		// serialized value.
		artObject.localPosition = Vector3.zero;
		artObject.gameObject.SetActive(true);

		isBroken = false;
		hits = startHits;

		onRestoreEvent.Invoke();
	}
}
