/*
 * Plays the game's opening once. Unless the gameIntroDone flag is saved or debug is on, GameIntro
 * shows a sleeping player, starts the first camera shot and activates the cutscene, whose Finish
 * callback opens the dialogue. A StartZoom sentence switches to the end camera, and the end of the
 * dialogue switches to the awake camera and triggers the awake animation. FinishIntro then hides
 * the sleeper, shows the real player again, stops the camera sequence, saves the flag and brings
 * the UI back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;

public class Game_CutsceneIntro : MonoBehaviour
{
	/// <summary>
	/// Set to StartDialogueIntro by GameIntro; Finish invokes it only if it has been set.
	/// </summary>
	System.Action callback;

	public void SetupCallback(System.Action _callback) {
		callback = _callback;
	}

	void Finish() {
		if (callback != null) {
			callback ();
		}
	}

	void DisableGameObject() {
		gameObject.SetActive (false);
	}

	void StartTheme() {
		GetComponent<StudioEventEmitter> ().Play ();
	}
}

public class GameIntro : MonoBehaviour
{
	[Header ("•Preface")]
	[SerializeField] Game_CutsceneIntro cutsceneIntro;

	[Header("•Cameras")]
	[SerializeField] CameraPoint startCamera;
	[SerializeField] CameraPoint endCamera;
	[SerializeField] CameraPoint awakeCamera;

	[Header ("•Player")]
	[SerializeField] GameObject sleepingPlayerPrefab;

	[Header("•Dialogue")]
	[SerializeField] DialogueRoot dialogueRoot;

	[Header("•Events")]
	[SerializeField] UnityEvent onDialogueEndEvent;

	[SerializeField] bool debug;

	Animator playerAnim;

	// Actual intro
	IEnumerator Start () {
		yield return null;
		
		// With debug on, the intro replays even after it has been saved as done.
		if (!debug && (Singleton<GameMaster>.main.LocalGameData.gamebools_01 & (uint)GameBools01.gameIntroDone) > 0u) {
			sleepingPlayerPrefab.SetActive (false);
			cutsceneIntro.gameObject.SetActive (false);
			yield break;
		}

		playerAnim = sleepingPlayerPrefab.GetComponent<Animator> ();

		// The UI is held back during the intro; FinishIntro turns this back on and shows it.
		UIAnimated.showOnInitialize = false;
		sleepingPlayerPrefab.SetActive (true);
		Singleton<GameMaster>.main.HidePlayer = true;

		startCamera.StartShot ();

		cutsceneIntro.gameObject.SetActive (true);
		cutsceneIntro.SetupCallback (StartDialogueIntro);

		// Music is muted through the cutscene and brought back when the dialogue starts.
		Singleton<AudioManager>.main.SetNoMusicSnapshot (true);
	}

	void StartDialogueIntro() {
		Singleton<AudioManager>.main.SetNoMusicSnapshot (false);
		DialogueManager.main.StartDialogue (dialogueRoot, DialogueEndCallback, false, SentenceCallback);
	}

	public void EndCameraSequence() {
		CameraSystemManager.main.GetActiveCamera().FinishSequence();
	}

	void DialogueEndCallback() {
		EndCameraSequence ();

		awakeCamera.StartShot ();

		playerAnim.SetTrigger ("awake");

		onDialogueEndEvent.Invoke ();
	}

	void SentenceCallback(string value) {
		// Only StartZoom is handled; any other sentence value does nothing.
		switch (value) {
		case "StartZoom":
			EndCameraSequence ();
			endCamera.StartShot ();
			break;
		}
	}

	public void FinishIntro() {
		sleepingPlayerPrefab.SetActive (false);
		Singleton<GameMaster>.main.HidePlayer = false;

		// Stop Camera Sequence
		EndCameraSequence ();

		Singleton<GameMaster>.main.LocalGameData.gamebools_01 |= (uint)GameBools01.gameIntroDone;
		Singleton<GameMaster>.main.SaveGameData ();

		UIAnimated.showOnInitialize = true;
		UIAnimated.QuickView ();
	}
}
