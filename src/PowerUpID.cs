/// <summary>
/// Two power-ups as bits 0 and 1, with none as zero.
/// </summary>
public enum PowerUpID
{
    none,
    powerUp01 = 1 << 0, powerUp02 = 1 << 1
}
