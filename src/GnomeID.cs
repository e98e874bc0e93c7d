/// <summary>
/// One bit per saci, 32 in all, filling the int so that one mask holds any set; saci_n is bit n-1.
/// </summary>
public enum GnomeID
{
    none,
    saci_01 = 1 << 0, saci_02 = 1 << 1, saci_03 = 1 << 2, saci_04 = 1 << 3,
    saci_05 = 1 << 4, saci_06 = 1 << 5, saci_07 = 1 << 6, saci_08 = 1 << 7,
    saci_09 = 1 << 8, saci_10 = 1 << 9, saci_11 = 1 << 10, saci_12 = 1 << 11,
    saci_13 = 1 << 12, saci_14 = 1 << 13, saci_15 = 1 << 14, saci_16 = 1 << 15,
    saci_17 = 1 << 16, saci_18 = 1 << 17, saci_19 = 1 << 18, saci_20 = 1 << 19,
    saci_21 = 1 << 20, saci_22 = 1 << 21, saci_23 = 1 << 22, saci_24 = 1 << 23,
    saci_25 = 1 << 24, saci_26 = 1 << 25, saci_27 = 1 << 26, saci_28 = 1 << 27,
    /// <summary>
    /// saci_32 is the sign bit, so any mask holding it is negative as an int; test with &amp;
    /// rather than by sign.
    /// </summary>
    saci_29 = 1 << 28, saci_30 = 1 << 29, saci_31 = 1 << 30, saci_32 = 1 << 31
}
