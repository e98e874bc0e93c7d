/// <summary>
/// One bit per piece, so a single int can hold any set of the 32 pieces: white in bits 0 to 15,
/// black in bits 16 to 31, and none as the empty set.
/// </summary>
public enum ChessPiece
{
    none,
    Pawn_White_1    = 1 << 0, Pawn_White_2      = 1 << 1, Pawn_White_3      = 1 << 2, Pawn_White_4      = 1 << 3,
    Pawn_White_5    = 1 << 4, Pawn_White_6      = 1 << 5, Pawn_White_7      = 1 << 6, Pawn_White_8      = 1 << 7,
    Knight_L_White  = 1 << 8, Knight_R_White    = 1 << 9,
    Bishop_L_White  = 1 << 10,Bishop_R_White    = 1 << 11,
    Rook_L_White    = 1 << 12,Rook_R_White      = 1 << 13,
    Queen_White     = 1 << 14,
    King_White      = 1 << 15,

    Pawn_Black_1    = 1 << 16,Pawn_Black_2      = 1 << 17,Pawn_Black_3      = 1 << 18,Pawn_Black_4      = 1 << 19,
    Pawn_Black_5    = 1 << 20,Pawn_Black_6      = 1 << 21,Pawn_Black_7      = 1 << 22,Pawn_Black_8      = 1 << 23,
    Knight_L_Black  = 1 << 24,Knight_R_Black    = 1 << 25,
    Bishop_L_Black  = 1 << 26,Bishop_R_Black    = 1 << 27,
    Rook_L_Black    = 1 << 28,Rook_R_Black      = 1 << 29,
    Queen_Black     = 1 << 30,
    /// <summary>
    /// Bit 31 is the int sign bit, so King_Black and any set holding it are negative; test
    /// membership with &amp; and != 0, not with &gt; 0 or ordering.
    /// </summary>
    King_Black      = 1 << 31,
};
