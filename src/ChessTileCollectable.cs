/*
 * A chessboard tile pickup whose black or white kind comes from the inspector. It uses two ids:
 * tileUniqueID is its bit in the game data's tiles_w or tiles_b mask, and hudLocalID is its bit in
 * the level data and on the chess tiles HUD. A first pickup plays a shot and panel and updates the
 * Steam tile stat, then adds the tile to the HUD and shows the tile tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChessTileCollectable : Collectable
{
  


    [Header("Local Configuration")]
    [SerializeField] private Tiles tileUniqueID;
    [SerializeField] private TileLocalID hudLocalID;


    [Header("Camera")]
    [SerializeField] private CameraPoint collectingCameraPoint;


    private void Awake()
    {
        // Warns if kind is neither black nor white.
        if (kind != m_kind.chessTile_black && kind != m_kind.chessTile_white)
            Debug.LogError("ChessTileCollectable: Assign a valid KIND for Tile: black or white");
    }

    IEnumerator Start()
    {
        // Initialize waits until a ChessMajorPiece has registered itself as hiddenMajorPiece,
        // checking once per frame; if none ever registers, this tile never initializes.
        while (GameMaster.main.hiddenMajorPiece == null)
        {
            
            yield return null;
            
        }

        myID = (uint)tileUniqueID;
        Initialize();

        
    }


  



    public override void InitialState(bool _collected)
    {
        if(_collected)
        {
            GameMaster.main.chessTilesManager.AddTile((uint)hudLocalID, true) ;
            
        }    
    }

   
    protected override void Collect()
    {
        if(!collectedBefore)
        {
            GameMaster.main.LocalLevelData.tiles |= (uint)hudLocalID;


        }
        base.Collect();

        
    }


    public override void NewCollectableAction()
    {
        GameMaster.main.PrizingPlayer = true;

        collectingCameraPoint.StartShot(Callback);
        GameMaster.main.congratsPanel.ShowPanel(Lang.GetString("a_chessboard_tile"));

        //Achievemetns
        if (SteamAchievementsManager.main != null)
        {
            // This runs after base.Collect has saved the new bit, so the count includes this tile:
            // 3 black bits plus 2 white bits give 5.
            int tileScore = Utils.BitCount(GameMaster.main.LocalGameData.tiles_b);
            tileScore += Utils.BitCount(GameMaster.main.LocalGameData.tiles_w);
            SteamAchievementsManager.main.SetStatValue(SteamStats_APIname.stat_tilesFound, tileScore);
        }


    }
    public override void OldCollectableAction()
    {
        GameMaster.main.AddCoins(5);
    }


    void Callback()
    {
        GameMaster.main.PrizingPlayer = false;

        
        GameMaster.main.chessTilesManager.AddTile((uint)hudLocalID, false);
        GameMaster.main.congratsPanel.HidePanel();

        GameMaster.main.ShowTileTutorial();
    }

}
