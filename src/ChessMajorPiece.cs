/*
 * A major chess piece pickup that starts hidden. Start registers it as GameMaster's
 * hiddenMajorPiece and deactivates it, and OnUnhidePiece later activates it, optionally with a
 * reveal shot, particles and sound. Tile collectables wait for that registration before they
 * initialize. A first pickup sets its bit in the level's pieces mask as well as the game data's,
 * then plays a congratulation shot and panel, while repeat pickups give 5 coins.
 */
using UnityEngine;

public class ChessMajorPiece : Collectable
{
    [Header("Piece Configuration")]
    [SerializeField] private ChessPiece pieceUniqueID;

    [Header("Extra VFX")]
    [SerializeField] private GameObject vfxRevealPrefab;

    [Header("Camera")]
    [SerializeField] private CameraPoint introducingCameraPoint;
    [SerializeField] private CameraPoint collectingCameraPoint;


    private ParticleSystem vxfReveal;

    private void Start()
    {
        kind = m_kind.chessPiece;
        GameMaster.main.hiddenMajorPiece = this;
        gameObject.SetActive(false);
        // The reveal particles are created as a child here, so they exist before OnUnhidePiece
        // plays them.
        vxfReveal = Instantiate(vfxRevealPrefab, transform).GetComponent<ParticleSystem>();

        myID = (uint)pieceUniqueID;
        Initialize();

        
    }




    public override void InitialState(bool _collected)
    {
        if (_collected)
        {
            GameMaster.main.chessTilesManager.EnableMajorPieceIcon(pieceUniqueID, true);
            
        }
    }


    protected override void Collect()
    {
        if (!collectedBefore)
        {
            // Only the level data is written here; base.Collect then sets the same bit in the game
            // data's pieces mask and saves.
            GameMaster.main.LocalLevelData.pieces |= (uint)pieceUniqueID;
        }

        base.Collect();
    }


    public override void NewCollectableAction()
    {
        GameMaster.main.PrizingPlayer = true;

        collectingCameraPoint.StartShot(PickupCallback);
        GameMaster.main.congratsPanel.ShowPanel(Lang.GetString("a_chess_piece"));
    }
    public override void OldCollectableAction()
    {
        // Main piece is already collected 

        GameMaster.main.AddCoins(5);
    }




    public void OnUnhidePiece(bool showMode = true)
    {
        gameObject.SetActive(true);

        if (showMode)
        {
            // PrizingPlayer stays true until the reveal shot ends and RevealingCallback clears it.
            GameMaster.main.PrizingPlayer = true;
            introducingCameraPoint.StartShot(RevealingCallback);
            vxfReveal.Play();
            GameMaster.main.sfx.PlayRevealPiece();
        }
    }


    private void RevealingCallback()
    {
        GameMaster.main.PrizingPlayer = false;
    }


    void PickupCallback()
    {
        GameMaster.main.PrizingPlayer = false;
        GameMaster.main.chessTilesManager.EnableMajorPieceIcon(pieceUniqueID, false);
        GameMaster.main.congratsPanel.HidePanel();   
    }


}
