/*
 * A cauldron that accepts fruit dropped into its trigger: a fruit of an interactWith kind is
 * vanished, run through a timed bubbling, puff and sound sequence, and recorded as cooked in the
 * saved game data. Only a fruit of an activateWith kind, while the cauldron is not yet solved,
 * solves it, hiding the smoke ring and starting a zoom shot that raises onSolveEvent through
 * SolveFeedback. Checkpoint reload restores the cauldron and its contents unless it was solved
 * when CheckForActives fired or SetCauldronInactive removed the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;

public class MagicCaldron : MonoBehaviour, IInteractable, IRestorable {

	[EnumFlag ("•Interact With")]
	public ObjectKind interactWith;
    [EnumFlag ("•Activate With")]
    public ObjectKind activateWith;

	[SerializeField]
	FruitColorSet colorSet;

	[SerializeField]
	CameraPoint cameraInteract, cameraZoom;

	[Header("•Particles")]
	[SerializeField]
	ParticleSystem fxPuffParticle;

	[SerializeField]
	ParticleSystem fxPuffDissolveParticle, fxBubbles, fxBoil;
	[SerializeField]
	GameObject circleSmoke;

	bool isOn = false;

	[Header ("•Events")]
	[SerializeField]
	UnityEvent onSolveEvent;
	[SerializeField]
	UnityEvent onRestoreEvent;

	Animator anim;

	[Header("•Sound Effects")]
	[EventRef]
	[SerializeField] string sfx_Puff = string.Empty;
	[EventRef]
	[SerializeField] string sfx_Drop = string.Empty;
	[EventRef]
	[SerializeField] string sfx_Solve = string.Empty;
	[EventRef]
	[SerializeField] string sfx_Error = string.Empty;

	public System.Collections.Generic.List<GameObject> objectsInside = new System.Collections.Generic.List<GameObject> ();

	// Use this for initialization
	void Start () {
		// The smoke ring and the dissolve puff show the color of the activating fruit kind.
		circleSmoke.GetComponent<Renderer> ().material.color = colorSet.GetFruitColor (activateWith);
		ParticleSystem.MainModule main1 = fxPuffDissolveParticle.main;
		main1.startColor = colorSet.GetFruitColor (activateWith);

        CheckpointManager.main.CheckForActives += CheckStatus;
		anim = GetComponent<Animator> ();
	}

	private void OnDestroy () {
        CheckpointManager.main.CheckForActives -= CheckStatus;
	}

    void CheckStatus() {
        if(!isOn) {
            CheckpointManager.main.OnReload_Temporary += Restore;
        }
    }

	void OnTriggerEnter (Collider other) {

		if (!other.CompareTag ("Fruits"))
			return;

		// Every Fruits-tagged entry is kept for Restore, even ones that turn out not to interact.
		objectsInside.Add(other.gameObject);

		IGrabbable g = other.GetComponent<IGrabbable> ();
		if (g == null)
			return;

		ObjectKind kind = g.GetKind ();
		if ((interactWith & kind) <= 0)
			return;

		StartCoroutine(Interact (g));

		// The fruit's kind bits are ORed into fruitsCooked and saved whether or not it solves the
		// cauldron; e.g. a stored 0b0101 with kind 0b0010 becomes 0b0111.
		Singleton<GameMaster>.main.LocalGameData.fruitsCooked = Singleton<GameMaster>.main.LocalGameData.fruitsCooked | (uint)kind;
        Singleton<GameMaster>.main.SaveGameData ();

        int totalPossible = Utils.BitCount(Singleton<GameMaster>.main.LocalGameData.fruitsCooked);
        Debug.Log("TODO: setup total possible number. Actual: " + totalPossible);

		if(Singleton<SteamAchievementsManager>.main != null) {
			Singleton<SteamAchievementsManager>.main.IncrementStatValue(SteamStats_APIname.stat_cookTimes, 1);
		}
	}

	void FinishMove () {
		fxBubbles.Play ();
		Singleton<GameMaster>.main.StaticPlayer = false;
		cameraInteract.EndShot (false);
	}
	void SolveFeedback () {
		onSolveEvent.Invoke ();
	}

	public System.Collections.IEnumerator Interact (IGrabbable g) {
		Singleton<GameMaster>.main.state = _GameState.cutscene;
		g.Vanish ();
		Singleton<ContextControl>.main.Remove (ActionTag.toGrab, inButton.XButton);
		RuntimeManager.PlayOneShot(sfx_Drop, Vector3.zero);
		anim.SetTrigger ("play");
		fxBubbles.Stop ();
		fxBoil.Play ();
		yield return new WaitForSeconds (.55f);
		ParticleSystem.MainModule main = fxPuffParticle.main;
		main.startColor = colorSet.GetFruitColor (g.GetKind ());
		fxPuffParticle.Play ();
		RuntimeManager.PlayOneShot(sfx_Puff, Vector3.zero);
		yield return new WaitForSeconds (.6f);
		// A wrong-kind fruit, or any fruit after solving, takes the 1.5 second wait and ends the
		// move, with the error sound only before solving; this path lasts 0.55 + 0.6 + 1.5 = 2.65
		// seconds.
		if (isOn || (g.GetKind () & activateWith) == 0) {
			if (!isOn)
				RuntimeManager.PlayOneShot(sfx_Error, Vector3.zero);
			yield return new WaitForSeconds (1.5f);
			FinishMove ();
			yield break;
		}
		isOn = true;
		circleSmoke.SetActive (false);
		fxPuffDissolveParticle.Play ();
		RuntimeManager.PlayOneShot(sfx_Solve, Vector3.zero);
		FinishMove ();

		// SolveFeedback is handed to the zoom shot and raises onSolveEvent.
		cameraZoom.StartShot (SolveFeedback);

	}

	public void StartInteraction () {
		Singleton<GameMaster>.main.state = _GameState.cutscene;
		cameraInteract.StartShot ();
	}
	public void Interact () { }
	public void Restore () {
		foreach (var obj in objectsInside) {
            IRestorable comp;
            comp = obj.GetComponent<IRestorable>();
            if(comp != null)
			    comp.Restore ();
		}
		circleSmoke.SetActive (true);
		onRestoreEvent.Invoke ();
		isOn = false;
	}

	public void SetCauldronInactive() {
		circleSmoke.SetActive(false);
		isOn = true;
		// Marks it solved and takes Restore off the reload event, so a reload leaves it solved.
		CheckpointManager.main.OnReload_Temporary -= Restore;
	}

}
