/// <summary>
/// Five bosses as single bits 0 to 4, which combine into one mask.
/// </summary>
public enum BossID
{
    none,
    boss_01 = 1 << 0,
    boss_02 = 1 << 1,
    boss_03 = 1 << 2,
    boss_04 = 1 << 3,
    boss_05 = 1 << 4,
}
