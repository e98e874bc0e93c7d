/*
 * Serializable link between a ChessPiece value and its icon sprite.
 */
using UnityEngine;

[System.Serializable]
public class PieceIcon {
    public ChessPiece piece;
    public Sprite icon;
}
