/// <summary>
/// One bit per tile across all 32 bits. The letter A to H picks a group of four and the digit picks
/// the bit within it, so tC2 is bit 2×4+1 = 9. tH4 is the sign bit.
/// </summary>
public enum Tiles
{
    none,
    tA1 = 1 << 0, tA2 = 1 << 1, tA3 = 1 << 2, tA4 = 1 << 3,
    tB1 = 1 << 4, tB2 = 1 << 5, tB3 = 1 << 6, tB4 = 1 << 7,
    tC1 = 1 << 8, tC2 = 1 << 9, tC3 = 1 << 10, tC4 = 1 << 11,
    tD1 = 1 << 12, tD2 = 1 << 13, tD3 = 1 << 14, tD4 = 1 << 15,
    tE1 = 1 << 16, tE2 = 1 << 17, tE3 = 1 << 18, tE4 = 1 << 19,
    tF1 = 1 << 20, tF2 = 1 << 21, tF3 = 1 << 22, tF4 = 1 << 23,
    tG1 = 1 << 24, tG2 = 1 << 25, tG3 = 1 << 26, tG4 = 1 << 27,
    tH1 = 1 << 28, tH2 = 1 << 29, tH3 = 1 << 30, tH4 = 1 << 31
}
