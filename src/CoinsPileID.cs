/// <summary>
/// Fifteen coin piles as bits 0 to 14, so one int holds any set of them; none is the empty set.
/// </summary>
public enum CoinsPileID
{
    none,
    pile_01 = 1 << 0, pile_02 = 1 << 1, pile_03 = 1 << 2, pile_04 = 1 << 3,
    pile_05 = 1 << 4, pile_06 = 1 << 5, pile_07 = 1 << 6, pile_08 = 1 << 7,
    pile_09 = 1 << 8, pile_10 = 1 << 9, pile_11 = 1 << 10, pile_12 = 1 << 11,
    pile_13 = 1 << 12, pile_14 = 1 << 13, pile_15 = 1 << 14,
}
