/// <summary>
/// Four crossings as bits 0 to 3, which combine into one mask.
/// </summary>
public enum Crossings
{
    none,
    auroraCrossing = 1 << 0, lumaCrossing = 1 << 1, 
    centralCrossing = 1 << 2, lurraCrossing = 1 << 3,
}
