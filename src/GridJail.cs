/*
 * A gate whose art object slides down by moveSize to open and back to its start position to close,
 * with a collider object that blocks passage only while the gate is closed. Open and Close run
 * Move, which eases the art along moveCurve over moveTime while the loop sound parameter and
 * particles are on, then plays an impact sound. With isTimed, a finished opening starts Timer,
 * which closes the gate again after timer seconds. Each checkpoint broadcast stores isOpen and
 * registers Restore, which stops all motion and snaps the gate to that saved state.
 */
using System.Collections;
using UnityEngine;

public class GridJail : MonoBehaviour, IRestorable {
	#region scene
	[Header("•Prefab Configuration")]
	public GameObject artObj;
	[SerializeField]	GameObject collliderObj;
	[SerializeField] ParticleSystem fxMove = default;
	#endregion
	#region movementAnimation
	[SerializeField] AnimationCurve moveCurve = default;
	#endregion

	#region behaviour
	[Header("•Behaviour")]
	[SerializeField] bool isTimed = false;
	[SerializeField] bool startOpened = false;

	#endregion

	#region sounds
	[Header("•Sounds")]
	[FMODUnity.EventRef]
	[SerializeField] private string sfx_Move = default;
	FMOD.Studio.EventInstance e_moveSfx;
	FMOD.Studio.ParameterInstance p_moveLoop;
	[FMODUnity.EventRef]
	[SerializeField] private string sfx_Impact = default;
	#endregion

	#region hiddenVariables
	/// <summary>
	/// co is the running Move and coTimer the pending timed close; both are stopped before a new
	/// move starts or on Restore.
	/// </summary>
	Coroutine co, coTimer;
	Vector3 initPos;
	public bool isOpen;
	public bool savedIsOpen;
	#endregion
	[Header("•Movement")]
	public float moveSize = 1.5f;
	[SerializeField] float moveTime = 2f, timer = 10;


	void Start() {
		initPos = artObj.transform.localPosition;

		e_moveSfx = FMODUnity.RuntimeManager.CreateInstance(sfx_Move);
		e_moveSfx.getParameter("platformMove_loop", out p_moveLoop);

	#region tool to get position of the gameObject
		FMODUnity.RuntimeManager.AttachInstanceToGameObject(e_moveSfx, transform, GetComponent<Rigidbody>());
	#endregion

		if(startOpened) {
			SetOpened(true);
		}
		CheckpointManager.main.CheckForActives += CheckStatus;
		// Recorded after startOpened is applied, so a reload before any checkpoint returns the
		// gate to its starting state.
		savedIsOpen = isOpen;
	}

	public void SaveState() {
		savedIsOpen = isOpen;
	}

	void CheckStatus() {
		savedIsOpen = isOpen;
		CheckpointManager.main.OnReload_Temporary += Restore;
	}

	void OnDestroy() {
		UnsubscribeFromCheckpoint();
		// The move sound instance created in Start is released when the gate is destroyed.
		e_moveSfx.release();
	}

	public void UnsubscribeFromCheckpoint() {
		CheckpointManager.main.CheckForActives -= CheckStatus;
		CheckpointManager.main.OnReload_Temporary -= Restore;
	}

	public void Open() {
		if(co != null) {
			StopCoroutine(co);
		}

		co = StartCoroutine(Move(true));
	}

	public void Close() {
		// A pending timed close is cancelled so it cannot fire after this manual close.
		if(coTimer != null) {
			StopCoroutine(coTimer);
		}

		if(co != null) {
			StopCoroutine(co);
		}

		co = StartCoroutine(Move(false));
	}

	public void SetOpened(bool value) {
		// Open puts the art below the start, e.g. moveSize 1.5 gives initPos + (0, -1.5, 0).
		Vector3 pos = value ? initPos + moveSize * Vector3.down : initPos;
		artObj.transform.localPosition = pos;
		collliderObj.SetActive(!value);
		isOpen = value;
	}

	void TimedClose() {
		Close();
	}

	IEnumerator Move(bool toOpen) {
		// A move toward the state the gate already has does nothing, so there is no sound,
		// particles or timer.
		if(toOpen == isOpen)	yield break;

		fxMove.Play();
		
		p_moveLoop.setValue(1);
		e_moveSfx.start();

		// The move starts from the current position, so a reversal in mid-move continues from
		// where the art is, though it still takes the full moveTime.
		Vector3 p0 = artObj.transform.localPosition;
		Vector3 p1 = toOpen ? initPos + moveSize * Vector3.down : initPos;

		float t = 0;
		
		// The collider and isOpen change at the start of the move, so the passage opens or closes
		// immediately rather than when the art arrives.
		collliderObj.SetActive(!toOpen);
		isOpen = toOpen;

		while(t < 1) {
			artObj.transform.localPosition = Vector3.Lerp(p0, p1, moveCurve.Evaluate(t));
			t += Time.deltaTime / moveTime;
			yield return null;
		}
		// The loop ends with t just below 1, so the end position is set exactly here.
		artObj.transform.localPosition = p1;

		fxMove.Stop();
		p_moveLoop.setValue(0);
		FMODUnity.RuntimeManager.PlayOneShot(sfx_Impact, transform.position);

		// The close timer starts only once an opening move has finished, not on SetOpened or
		// Restore.
		if(toOpen && isTimed) {
			if(coTimer != null) {
				StopCoroutine(coTimer);
			}
			coTimer = StartCoroutine(Timer());
		}
	}

	IEnumerator Timer() {
		yield return new WaitForSeconds(timer);
		Close();
	}

	public void Restore() {
		if(coTimer != null) {
			StopCoroutine(coTimer);
		}
		if(co != null) {
			StopCoroutine(co);
		}
		fxMove.Stop();
		p_moveLoop.setValue(0);
		// Restore jumps straight to the saved position without animation; the sound loop parameter
		// is set to 0, as it is at the end of a move.
		artObj.transform.localPosition = savedIsOpen ? initPos + moveSize * Vector3.down : initPos;
		collliderObj.SetActive(!savedIsOpen);
		isOpen = savedIsOpen;
	}

}
