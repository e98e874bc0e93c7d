/*
 * Tracks a four-part tile collection as a bit mask and shows the matching HUD icons, plus pawn and
 * major-piece icons taken from an icon pack. Start hides every icon and the sparkle effect, then
 * Initialize from UIAnimated stores the panel's rest position and parks it off-screen. Each
 * AddTile or Enable call reveals an icon. Unless hideMode is set, it also pops the panel through
 * UpdateValue, moves the shared sparkle onto the new icon and triggers that icon's own animation.
 * Once all four bits are set, the game master is asked to unlock chess.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChessTilesManager : UIAnimated
{
    #region Properties

    [Header("UI Configuration")]
    [SerializeField]
    private GameObject[] tilesIcons;
    [SerializeField]
    private Image pawnIcon;
    [SerializeField]
    private Image majorPieceIcon;

    [Header("Pieces Icons Configuration")]
    [SerializeField]
    private PieceIconsPack pieceIconsPack;
    
    [Header("FXs")]
    [SerializeField]
    private Transform vfx_ItemSparkle;

    private Animator anim;
    /// <summary>
    /// Bit mask of collected tiles: bits 1, 2, 4 and 8 map to tilesIcons indices 0 to 3, so
    /// tilesIcons needs at least four entries.
    /// </summary>
    private uint foundTiles;
    private int foundMajorPiece;
    private int foundMinorPiece;

    public uint FoundTiles
    {
        get { return foundTiles; }
    }

    public int FoundMajorPiece
    {
        get { return foundMajorPiece; }
    }

    public int FoundMinorPiece
    {
        get { return foundMinorPiece; }
    }
    #endregion

    private void Start()
    {
        anim = GetComponent<Animator>();
        SetupUI();
        Initialize();
    }

    private void SetupUI()
    {
        foreach (GameObject go in tilesIcons)
        {
            go.SetActive(false);
        }
        vfx_ItemSparkle.gameObject.SetActive(false);
    }

    public void AddTile(uint hudID, bool hideMode = false)
    {
        // OR keeps earlier tiles, so adding the same tile again changes nothing. For example,
        // adding 4 and then 1 gives 5, which lights icons 0 and 2.
        foundTiles = foundTiles | hudID;
        tilesIcons[0].SetActive((foundTiles & 1u) != 0);
        tilesIcons[1].SetActive((foundTiles & 2u) != 0);
        tilesIcons[2].SetActive((foundTiles & 4u) != 0);
        tilesIcons[3].SetActive((foundTiles & 8u) != 0);

        // 15 means all four bits are set. Every later call made while the mask is still full
        // reaches OnFoundAllTiles again.
        if (foundTiles == 15u)
            OnFoundAllTiles(hideMode);

        if (!hideMode)
            UpdateValue();

        Transform tile = null;
        // Only a single-bit hudID matches a case. A combined value such as 5 still lights its
        // icons above, but gets no sparkle or animation.
        switch (hudID)
        {
            case 1u:
                tile = tilesIcons[0].transform;
                break;
            case 2u:
                tile = tilesIcons[1].transform;
                break;
            case 4u:
                tile = tilesIcons[2].transform;
                break;
            case 8u:
                tile = tilesIcons[3].transform;
                break;
        }

        if (!hideMode && tile != null)
        {
            // The sparkle goes to the end of the sibling list first and the tile after it, so the
            // tile draws over the sparkle.
            vfx_ItemSparkle.SetAsLastSibling();
            vfx_ItemSparkle.position = tile.position;
            vfx_ItemSparkle.gameObject.SetActive(true);

            tile.SetAsLastSibling();
            tile.GetComponent<Animator>().SetTrigger("animate");
        }
    }

    public void EnablePawnIcon(ChessPiece pieceID, bool hideMode = false)
    {
        pawnIcon.sprite = pieceIconsPack.GetIcon(pieceID);
        pawnIcon.gameObject.SetActive(true);
        // hideMode restores the icon silently, without popping the panel or playing effects.
        if (hideMode) { return; }

        UpdateValue();

        vfx_ItemSparkle.SetAsLastSibling();
        vfx_ItemSparkle.position = pawnIcon.transform.position;
        vfx_ItemSparkle.gameObject.SetActive(true);

        pawnIcon.transform.SetAsLastSibling();
        pawnIcon.GetComponent<Animator>().SetTrigger("animate");
    }

    public void EnableMajorPieceIcon(ChessPiece pieceID, bool hideMode = false)
    {
        majorPieceIcon.sprite = pieceIconsPack.GetIcon(pieceID);
        majorPieceIcon.gameObject.SetActive(true);
        if (hideMode) { return; }

        UpdateValue();

        vfx_ItemSparkle.SetAsLastSibling();
        vfx_ItemSparkle.position = majorPieceIcon.transform.position;
        vfx_ItemSparkle.gameObject.SetActive(true);

        majorPieceIcon.transform.SetAsLastSibling();
        majorPieceIcon.GetComponent<Animator>().SetTrigger("animate");
    }

    public override void OnUpdateValue()
    {
         anim.SetTrigger("pop"); 
    }

    private void OnFoundAllTiles(bool hideMode = false)
    {
        Debug.Log("ChessTilesManager: ***Found all tiles!");

        if (GameMaster.main != null)
            GameMaster.main.UnlockChess(hideMode);
    }

    public Sprite GetPieceIconSprite(ChessPiece id)
    {
        return pieceIconsPack.GetIcon(id);
    }
}
