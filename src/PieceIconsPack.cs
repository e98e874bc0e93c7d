/*
 * An asset that holds a white and a black sprite for each chess piece type, with GetIcon picking
 * one from a ChessPiece value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PieceIconsPack", menuName = "Piece Icons Pack")]
public class PieceIconsPack : ScriptableObject
{


    [Header("Pawns")]
    [LargeSprite] public Sprite pawnWhite;
    [LargeSprite] public Sprite pawnBlack;

    [Header("Knights")]
    [LargeSprite] public Sprite knightWhite;
    [LargeSprite] public Sprite knightBlack;

    [Header("Bishops")]
    [LargeSprite] public Sprite bishopWhite;
    [LargeSprite] public Sprite bishopBlack;

    [Header("Rooks")]
    [LargeSprite] public Sprite rookWhite;
    [LargeSprite] public Sprite rookBlack;

    [Header("Queens")]
    [LargeSprite] public Sprite queenWhite;
    [LargeSprite] public Sprite queenBlack;

    [Header("Kings")]
    [LargeSprite] public Sprite kingWhite;
    [LargeSprite] public Sprite kingBlack;

    public Sprite GetIcon(ChessPiece pieceID)
    {
        uint _id = (uint)pieceID;
        // The masks are tested in order and the first one that overlaps the id wins, so a value
        // with bits in several ranges gets the earliest match. Ids outside every mask are compared
        // exactly with the four queen and king values; anything else logs an error and returns
        // null.
        if ((_id & 0x000000FFu) > 0)
            return pawnWhite;
        if ((_id & 0x00FF0000u) > 0)
            return pawnBlack;
        if ((_id & 0x00000300u) > 0)
            return knightWhite;
        if ((_id & 0x03000000u) > 0)
            return knightBlack;
        if ((_id & 0x00000C00u) > 0)
            return bishopWhite;
        if ((_id & 0x0C000000u) > 0)
            return bishopBlack;
        if ((_id & 0x00003000u) > 0)
            return rookWhite;
        if ((_id & 0x30000000u) > 0)
            return rookBlack;

        //Major Pieces
        if(pieceID == ChessPiece.Queen_White)
            return queenWhite;
        if (pieceID == ChessPiece.Queen_Black)
            return queenBlack;
        if (pieceID == ChessPiece.King_White)
            return kingWhite;
        if (pieceID == ChessPiece.King_Black)
            return kingBlack;

        Debug.LogError("PieceIconsPack: ID not found: " + pieceID);
        return null;
    }
}
