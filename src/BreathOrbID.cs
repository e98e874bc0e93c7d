/// <summary>
/// Ten orbs as bits 0 to 9, so orb_03 | orb_07 is 4 + 64 = 68.
/// </summary>
public enum BreathOrbID
{
    none,
    orb_01 = 1 << 0,
    orb_02 = 1 << 1,
    orb_03 = 1 << 2,
    orb_04 = 1 << 3,
    orb_05 = 1 << 4,
    orb_06 = 1 << 5,
    orb_07 = 1 << 6,
    orb_08 = 1 << 7,
    orb_09 = 1 << 8,
    orb_10 = 1 << 9,
}
