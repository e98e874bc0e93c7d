/// <summary>
/// Four colors as bits 0 to 3, with none as the empty set.
/// </summary>
public enum ObjectColor
{
    none,
    red = 1 << 0, green = 1 << 1, orange = 1 << 2, yellow = 1 << 3
}
