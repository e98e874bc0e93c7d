/*
 * A minor chess piece pickup. A first pickup records its bit in both the level's and the game's
 * pieces masks, plays a congratulation shot and panel, and marks its pawn icon on the chess tiles
 * HUD, while repeat pickups give 5 coins.
 */
using UnityEngine;

public class ChessMinorPiece : Collectable
{
    [Header("Piece Configuration")]
    [SerializeField] private ChessPiece pieceUniqueID;
    [Header("Icon")]
    [SerializeField] private Sprite icon;
    [Header("Camera")]
    [SerializeField] private CameraPoint congratCamera;


    private void Start()
    {
        kind = m_kind.chessPiece;
        myID = (uint)pieceUniqueID;
        Initialize();
    }


    public override void InitialState(bool _collected)
    {
        if (_collected)
        {

            Debug.Log( "ChessMinorPiece: Enable Pawn Icon: " + pieceUniqueID);

            // Initialize calls this with the saved state, so a piece found earlier gets its icon
            // at load with the flag true, while the pickup callback passes false.
            GameMaster.main.chessTilesManager.EnablePawnIcon(pieceUniqueID, true);
            
        }
    }

    protected override void Collect()
    {
        if (!collectedBefore)
        {
            GameMaster.main.LocalLevelData.pieces |= (uint)pieceUniqueID;
        }

        base.Collect();
    }

    public override void NewCollectableAction()
    {
        GameMaster.main.PrizingPlayer = true;

        congratCamera.StartShot(Callback);
        GameMaster.main.congratsPanel.ShowPanel(Lang.GetString("a_chess_piece"));

        

    }
    public override void OldCollectableAction()
    {
       GameMaster.main.AddCoins(5);
    }

    
    void Callback()
    {
        GameMaster.main.PrizingPlayer = false;

        GameMaster.main.chessTilesManager.EnablePawnIcon(pieceUniqueID, false);
        GameMaster.main.congratsPanel.HidePanel();
    }
}
