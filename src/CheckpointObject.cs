/*
 * A trigger that becomes the saved checkpoint the first time the player enters it. It saves
 * through CheckpointManager, fires its event, plays its sound and particles, and swaps inactive
 * art for active art. A start point does the same but skips the on-screen title. Respawn plays the
 * respawn particles when CheckpointManager.Load returns the player here.
 */
using UnityEngine;
using UnityEngine.Events;

public class CheckpointObject : MonoBehaviour
{
	/* CONTENT
	 ...............................................................*/

	// Config
	[Header("Player Spawn Position")]
	public Transform spawnPosition;

	[SerializeField] private bool isStartPoint;

	// Art
	[Header("Art Configuration")]
	[SerializeField] private GameObject inactiveObj;
	[SerializeField] private GameObject activeObj;

	// VFX
	[Header("Visual Effects")]
	[SerializeField] private ParticleSystem vfxParticles;
	public ParticleSystem vfxRespawnParticles;

	// SFX
	[Header("Sound Effects")]
	[FMODUnity.EventRef]	[SerializeField] private string sfx_Checkpoint;

	// Events
	[Header("Events")]
	[SerializeField] private UnityEvent onActivateEvent;

	// State
	private bool active;

	/* MONOBEHAVIOUR
	 ...............................................................*/

	private void Start()
	{
		// Every checkpoint starts showing its inactive art until Activate swaps it.
		if(inactiveObj != null)
			inactiveObj.SetActive(true);

		if(activeObj != null)
			activeObj.SetActive(false);
	}

	private void OnTriggerEnter(Collider other)
	{
		// active is never cleared, so re-entering a reached checkpoint does not save again, even
		// after the player reached a later one.
		if(active) return;		// is already active

		if(!other.CompareTag("Player")) return;

        Activate();
	}

	/* METHODS
	 ...............................................................*/

	private void Activate()
	{
		active = true;

		CheckpointManager.main.Save(this);

		onActivateEvent.Invoke();

		// The sound plays only when an event path has been set.
		if(!sfx_Checkpoint.Equals(string.Empty))
			FMODUnity.RuntimeManager.PlayOneShot(sfx_Checkpoint, transform.position);

		if(vfxParticles != null) vfxParticles.Play();

		// Change checkpoint art
		if(inactiveObj != null)
			inactiveObj.SetActive(false);

		if(activeObj != null)
			activeObj.SetActive(true);

		if(isStartPoint) return;

		// Only show the title at real checkpoints
		if(Singleton<GameMaster>.main != null)
			Singleton<GameMaster>.main.ShowScreenTitle("CHECKPOINT", 2.5f);
	}

	/// <summary>
	/// Called at the end of CheckpointManager.Load on the checkpoint last saved.
	/// </summary>
	public void Respawn()
	{
		if(vfxRespawnParticles != null) vfxRespawnParticles.Play();
	}
}
