/*
 * Serializable pairing of a GameObject with a ChessPiece kind.
 */
using UnityEngine;

[System.Serializable]
public class ShowroomPiece {
    public GameObject pieceObj;
    public ChessPiece pieceKind;
}
