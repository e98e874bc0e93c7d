/*
 * A bracelet pickup with id 0: NewCollectableAction locks the player, starts the congrat camera
 * shot and shows the congrats panel, while OldCollectableAction only adds five coins.
 */
using UnityEngine;

public class BraceletCollectable : Collectable
{
	/* CONTENT
	 ...............................................................*/

	[Header("•Camera")]
	[SerializeField] private CameraPoint congratCamera;


  	/* MONOBEHAVIOUR
	 ...............................................................*/
	
	void Start()
	{
		//Common Initiaization
		kind = Collectable.m_kind.bracelet;
		myID = 0;
		Initialize();
	}

	public override void NewCollectableAction()
	{
		// Locks player
		Singleton<GameMaster>.main.PrizingPlayer = true;

		// Start congrat camera + callback 
		congratCamera.StartShot(Callback);

		// Congrats panel
		Singleton<GameMaster>.main.congratsPanel.ShowPanel(Lang.GetString("a_bracelet"));
	}

	public override void OldCollectableAction()
	{
		Singleton<GameMaster>.main.AddCoins (5);
	}

	// Callback
	private void Callback()
	{
		// Runs from CameraPoint.EndShot or FinishSequence once the last shot of the congrat chain
		// ends, and undoes both steps of NewCollectableAction.
		Singleton<GameMaster>.main.PrizingPlayer = false;
		Singleton<GameMaster>.main.congratsPanel.HidePanel();
	}
}
