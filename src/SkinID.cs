/// <summary>
/// Thirteen skins as bits 0 to 12, so one int holds any set of them.
/// </summary>
public enum SkinID
{
    none,
    cheff = 1 << 0, pumpkinHead = 1 << 1, criminal = 1 << 2, cangaceiro = 1 << 3, punk = 1 << 4, rockabilly = 1 << 5,
    mexicanSkull = 1 << 6, pirate = 1 << 7, xaman = 1 << 8, winter = 1 << 9, pajamas = 1 << 10, orange = 1 << 11,
    zombie = 1 << 12
}
