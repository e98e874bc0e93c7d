/// <summary>
/// Seven tutorials as bits 0 to 6, which combine into one mask.
/// </summary>
public enum Tutorials
{
    none, basics = 1 << 0, swim = 1 << 1, grabAndThrow = 1 << 2,
    truffles = 1 << 3, tiles = 1 << 4, magicCaldron = 1 << 5,
    pruControl = 1 << 6
};
