/*
 * An interactable board that shows which white and black tiles the player has found and how many
 * of 64 in total. Setup reads game data from GameMaster, then from the save, then from a fresh
 * GameData. It deactivates the whole table if the found-table flag is clear; otherwise each tile
 * object mirrors one bit. Jump toggles the interaction: starting runs the camera shot, freezes the
 * player and opens the panel, and ending undoes each of these.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChessTable: ButtonInteractable {
	
	/* CONTENT
	 ...............................................................*/

	#region Variables
	[Header("Configurations")]
	[SerializeField] private CameraPoint cameraPoint;
	[SerializeField] private GameObject panel;	
	[SerializeField] private Text counter;
	private bool isActive;	// state

	[Header("Tiles")]
	[SerializeField] private List<GameObject> tiles_w = new List<GameObject>();
	[SerializeField] private List<GameObject> tiles_b = new List<GameObject>();

    #endregion
  	
  	/* MONOBEHAVIOUR
	 ...............................................................*/
	
	void Start()
	{
		Setup();
	}


    /* METHODS
	 ...............................................................*/

    public override void ButtonStartInteraction()
	{
        lastAction = Time.time + 1;

		isActive = true;		

        cameraPoint.StartShot();
        Singleton<GameMaster>.main.StaticPlayer = true;

        Singleton<ContextControl>.main.Add(actionEnd, 3, button);

        panel.SetActive(true);

        onStartInteractionEvent.Invoke();
	}

    public override void ButtonEndInteraction()
    {
        lastAction = Time.time + 1;

        isActive = false;

        cameraPoint.EndShot();
        Singleton<GameMaster>.main.StaticPlayer = false;

        Singleton<ContextControl>.main.Remove(actionEnd, button);

        panel.GetComponent<Animator>().SetTrigger("exit");

        onEndInteractionEvent.Invoke();
    }

    public void Setup()
	{
		panel.SetActive(false);		
        // The counter is reset before the early return, so a hidden table never keeps a stale
        // count.
        counter.text = "00/64";		

		// Get the tiles data
        uint tilesData;
        GameData data;  // tile data
        if (Singleton<GameMaster>.main != null)
            data = Singleton<GameMaster>.main.LocalGameData;
        else if (SaveLoad.HasData("data"))
            data = SaveLoad.Load<GameData>("data");
        else
            data = new GameData();
        
        // Until the found-table flag is set, the table takes itself out of the scene and no tiles
        // are read.
        if((data.gamebools_01 & (uint)GameBools01.foundChessTable) == 0)
        {
            HideTable();
            return;
        }
        
        // W _________________________________________________
        tilesData = data.tiles_w;

        // Tile t follows bit t of the mask: tile 0 reads 1, tile 1 reads 2, tile 2 reads 4, so a
        // mask of 5 shows tiles 0 and 2.
        uint iter = 1;
        for(int t = 0; t < tiles_w.Count; t++)
        {
            tiles_w[t].SetActive((tilesData & (iter)) != 0);
            iter <<= 1;
        }
        // B _________________________________________________
        tilesData = data.tiles_b;

        iter = 1;
        for(int t = 0; t < tiles_b.Count; t++)
        {
            tiles_b[t].SetActive((tilesData & (iter)) != 0);
            iter <<= 1;
        }

        // Return count of active tiles
        int tCount = Utils.BitCount(data.tiles_b);
        tCount += Utils.BitCount(data.tiles_w);

        // The total combines both colours' masks and is shown as two digits over 64, e.g. 07/64.
        counter.text = tCount.ToString("00") + "/64";
	}

    private void HideTable()
    {
        // Deactivating the GameObject hides the board, panel children and all; Setup must be
        // called again after reactivation to refresh it.
        gameObject.SetActive(false);
    }

	// Input
	protected override void InputManager()
    {
        if(Input.GetButtonDown("Jump"))
        {
            if(isActive == false)
            {
                ButtonStartInteraction();
            }
            else
            {
               ButtonEndInteraction();
            }
            
        }
    }
}
