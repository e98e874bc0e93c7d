/*
 * An interactable display that shows the chess pieces the player has collected and counts them per
 * colour. Start hides the panel and reads the pieces bitmask, preferring live GameMaster data,
 * then saved data, then none. Jump toggles between a start interaction, which runs the camera
 * shot, freezes the player and opens the panel, and an end interaction that undoes each of these.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChessPiecesShowroom : ButtonInteractable
{
    /* CONTENT
	 ...............................................................*/

	// Config
    [SerializeField] private CameraPoint cameraPoint;

	[Header("UI Configuration")]
	[SerializeField] private GameObject panel;
	[SerializeField] private Text whiteCounter;
    [SerializeField] private Text blackCounter;
    
    // State
    private bool isActive;

    [SerializeField] private List<ShowroomPiece> pieces = new List<ShowroomPiece>();

  	/* MONOBEHAVIOUR
	 ...............................................................*/

    void Start()
    {
        panel.SetActive(false);
        SetupShowroom();
    }

    private void SetupShowroom()
    {
        // With no GameMaster and no save, the mask stays zero, so every piece is hidden and both
        // counters read 00/16.
        uint piecesData = 0;
        if(Singleton<GameMaster>.main != null)
        {
            piecesData = Singleton<GameMaster>.main.LocalGameData.pieces;
        }
        else if(SaveLoad.HasData("data"))
        {
            piecesData = SaveLoad.Load<GameData>("data").pieces;
        }

        foreach(ShowroomPiece shwPiece in pieces)
        {
            // Each piece's kind is used as a bit mask, and the piece is shown only when that bit
            // is set in the saved mask.
            shwPiece.pieceObj.SetActive((piecesData & (uint)shwPiece.pieceKind) != 0);
        }

        // Return count of active pieces
        uint piecesW = piecesData & 0x0000FFFF;
        // White is taken from the low sixteen bits and black from the high sixteen. Both are
        // masked in place without shifting, and each count is shown as two digits over 16.
        uint piecesB = piecesData & 0xFFFF0000;

        whiteCounter.text = Utils.BitCount(piecesW).ToString("00") + "/16";
        blackCounter.text = Utils.BitCount(piecesB).ToString("00") + "/16";
    }

    /* METHODS 
	 ...............................................................*/    

	protected override void InputManager()
    {
        if (Input.GetButtonDown("Jump"))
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

    public override void ButtonStartInteraction()
    {
        lastAction = Time.time + 1;
        isActive = true;

        cameraPoint.StartShot();
        // The player is frozen for the whole interaction and released in ButtonEndInteraction.
        Singleton<GameMaster>.main.StaticPlayer = true;

        // Paired with the Remove in ButtonEndInteraction, using the same action and button.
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

        // The panel is closed through its animator's exit trigger rather than deactivated here,
        // unlike Start, which turns it off directly.
        panel.GetComponent<Animator>().SetTrigger("exit");

        onEndInteractionEvent.Invoke();
    }
}
