/*
 * Holds the last reached checkpoint with a snapshot of game data and puts the player back there on
 * Load. Save, called by CheckpointObject, records the snapshot, the checkpoint and the player's
 * current parent, then clears the temporary reload handlers and fires CheckForActives. Load
 * restores parent, position, rotation and data, raises both reload events, then plays the
 * checkpoint's respawn effect.
 */
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{   	
	/* CONTENT
	 ...............................................................*/

	public static CheckpointManager main;

	public Transform playerParent;		// recebe a posição do pai do jogador

	public CheckpointObject lastCheckpoint;	
	public CheckPointData storedData;

	public delegate void MyDelegate();
	public event MyDelegate OnReload_Temporary;
	public event MyDelegate OnReload_Durable;

	public event MyDelegate CheckForActives;

	/* MONOBEHAVIOUR
	 ...............................................................*/

	void Awake () {
		main = this;
    }

    void Start()
    {
    }

    /* METHODS
	 ...............................................................*/

    public void Save(CheckpointObject checkpoint)
	{
		storedData = Singleton<GameMaster>.main.GetCheckPointData();

		lastCheckpoint = checkpoint;
		playerParent = GameObject.FindWithTag("Player").transform.parent;

		// Fire CheckForActives
		OnReload_Temporary = null;	
		// Temporary reload handlers were dropped just above, so only those added after this save
		// run on the next Load; durable ones stay subscribed.
		if(CheckForActives != null) CheckForActives();
	}
	
	public void Load()
	{
		Debug.Log("CheckpointManager: Loading last checkpoint");

		// Load before any save only logs, leaving the player and data untouched.
		if (lastCheckpoint == null)
		{
			Debug.Log("CheckpointManager: No active Checkpoint");
			return;
		}

		// Set player position to last checkpoint
		Transform player = GameObject.FindGameObjectWithTag("Player").transform;
		// The parent is set before the world position and rotation are written, so the player
		// lands exactly on the spawn point under its saved parent.
		player.SetParent(playerParent);
		player.position = lastCheckpoint.spawnPosition.position;
		player.rotation = lastCheckpoint.spawnPosition.rotation;
		player.GetComponent<SeventhController>().DampInertia(0.001f);

		// Restore game data
		Singleton<GameMaster>.main.OnRestoreCheckpoint(storedData);

		// Fire Reload event
		if(OnReload_Temporary != null) OnReload_Temporary();
        if(OnReload_Durable != null) OnReload_Durable();

        lastCheckpoint.Respawn();       
	}	
}
