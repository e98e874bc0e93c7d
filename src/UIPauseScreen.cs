/*
 * Fills the pause screen with tile counts and collected piece icons from LocalGameData each time
 * it is enabled. OnEnable writes into the icon slots that Setup creates, 16 per side.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIPauseScreen : MonoBehaviour
{
    [Header("Tiles")]
    [SerializeField] private Text tilesCounter_white;
    [SerializeField] private Text tilesCounter_black;

    [Header("Pieces")]
    [SerializeField] private Transform container_left;
    [SerializeField] private Transform container_right;

    [SerializeField] private GameObject iconPrefab;

    [SerializeField] private List<Image> iconsLeft = new List<Image>();
    [SerializeField] private List<Image> iconsRight = new List<Image>();

    public void Setup()
    {
        // Each call appends 16 more slots per side; OnEnable only uses indexes 0–15.
        for (int i = 0; i < 16; i++)
        {
            GameObject g = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity, container_left);
            iconsLeft.Add(g.transform.GetChild(0).GetComponent<Image>());
        }
        for (int i = 0; i < 16; i++)
        {
            GameObject g = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity, container_right);
            iconsRight.Add(g.transform.GetChild(0).GetComponent<Image>());
        }
    }

    private void OnEnable()
    {
        // Counts come from Utils.BitCount on the tile masks, shown with two digits.
        int w_tiles = Utils.BitCount(GameMaster.main.LocalGameData.tiles_w);
        int b_tiles = Utils.BitCount(GameMaster.main.LocalGameData.tiles_b);

        tilesCounter_white.text = w_tiles.ToString("00");
        tilesCounter_black.text = b_tiles.ToString("00");

        uint pieces = GameMaster.main.LocalGameData.pieces;
        uint bit = 1;

        // Each of the 32 bits of pieces is tested; a set bit's single-bit value is cast to
        // ChessPiece to find its icon, bits 0–15 go left and bits 16–31 right, so bit 17 fills
        // iconsRight[1]. Clear bits leave the slot's sprite unchanged.
        for (int i = 0; i < 32; i++)
        {
            if ((pieces & bit) > 0)
            {
                if (i < 16)
                {
                    iconsLeft[i].sprite = GameMaster.main.chessTilesManager.GetPieceIconSprite((ChessPiece)(pieces & bit));
                }
                else
                {
                    iconsRight[i - 16].sprite = GameMaster.main.chessTilesManager.GetPieceIconSprite((ChessPiece)(pieces & bit));
                }
            }
            bit <<= 1;
        }
    }
}
