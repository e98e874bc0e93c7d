/*
 * On scene start, checks three board regions against saved progress and unlocks a Steam
 * achievement for each completed region. Start waits one frame, reads GameData from
 * LevelSelectManager, then reuses two lists: it fills them with one region's pieces and tiles,
 * passes them to CheckRegion and clears them before the next region. A region counts as complete
 * only when every listed piece bit is set in the pieces mask and every listed tile bit is set in
 * both tile masks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PiecesAchievChecker : MonoBehaviour 
{
    IEnumerator Start()
    {
        // Wait for piece collector startup
        yield return null;

        GameData gd = Singleton<LevelSelectManager>.main.LocalGameData;
        
		List<ChessPiece> _pieces = new List<ChessPiece>();
		List<Tiles> _tiles = new List<Tiles>();


		// AURORA
		_pieces.Add(ChessPiece.Pawn_Black_1);
		_pieces.Add(ChessPiece.Pawn_White_2);
		_pieces.Add(ChessPiece.Knight_L_White);
		_pieces.Add(ChessPiece.Rook_L_Black);

		_tiles.Add(Tiles.tA1);
		_tiles.Add(Tiles.tA2);
		_tiles.Add(Tiles.tA3);
		_tiles.Add(Tiles.tA4);

		// Example: if gd.pieces lacks the Rook_L_Black bit, CheckRegion returns before any tile is
		// examined and sku_05_aurora is not set.
		CheckRegion(gd, _pieces, _tiles, Achivevement_SKU.sku_05_aurora);

		
		// RESET ARRAYS
		_pieces.Clear();
		_tiles.Clear();


		// LUMA
		_pieces.Add(ChessPiece.Pawn_Black_2);
		_pieces.Add(ChessPiece.Pawn_White_1);
		_pieces.Add(ChessPiece.Pawn_Black_3);
		_pieces.Add(ChessPiece.Bishop_R_White);
		_pieces.Add(ChessPiece.Knight_R_Black);
		_pieces.Add(ChessPiece.Rook_L_White);

		_tiles.Add(Tiles.tB1);
		_tiles.Add(Tiles.tB2);
		_tiles.Add(Tiles.tB3);
		_tiles.Add(Tiles.tB4);
		_tiles.Add(Tiles.tC1);
		_tiles.Add(Tiles.tC2);

		CheckRegion(gd, _pieces, _tiles, Achivevement_SKU.sku_06_luma);


		// RESET ARRAYS
		_pieces.Clear();
		_tiles.Clear();


		// CENTRAL
		_pieces.Add(ChessPiece.Pawn_White_3);
		_pieces.Add(ChessPiece.Pawn_Black_4);
		_pieces.Add(ChessPiece.Knight_R_White);
		_pieces.Add(ChessPiece.Bishop_L_Black);

		_tiles.Add(Tiles.tC3);
		_tiles.Add(Tiles.tC4);
		_tiles.Add(Tiles.tD1);
		_tiles.Add(Tiles.tD2);
		_tiles.Add(Tiles.tD3);
		_tiles.Add(Tiles.tD4);

		CheckRegion(gd, _pieces, _tiles, Achivevement_SKU.sku_07_central);

		
		// RESET ARRAYS
		_pieces.Clear();
		_tiles.Clear();
    }

	void CheckRegion(GameData gd, List<ChessPiece> pieces, List<Tiles> tiles, Achivevement_SKU sku)
	{
		Debug.Log("[PiecesAchievChecker] Checking: " + sku);

		// Check Pieces
		bool completeRegion = true;
		for (int j = 0; j < pieces.Count ; j++)
		{
			// Each enum value is cast to uint and ANDed with the saved mask, so a zero result
			// means that item's bit is not recorded and the whole region fails.
			if ( (gd.pieces & (uint)pieces[j]) == 0)
			{
				completeRegion = false;
			}
		}
		if (!completeRegion)
			return;


		// Check Tiles
		bool completeTiles = true;
		for (int i = 0; i < tiles.Count; i++)
		{
			// A tile needs its bit in both tiles_b and tiles_w; having it in only one of the two
			// masks still fails the region.
			if ( (gd.tiles_b & (uint)tiles[i]) == 0 )
			{
				completeTiles = false;
			}

			if ( (gd.tiles_w & (uint)tiles[i]) == 0 )
			{
				completeTiles = false;
			}
		}

		if (completeTiles)
		{
			print("[PiecesAchievChecker] Region COMPLETE: " + sku);
			// First set achievement
			Singleton<SteamAchievementsManager>.main.SetAchievement(sku);
		}
	}
}
