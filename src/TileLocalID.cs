/// <summary>
/// Four sides as bits 0 to 3, so several can be set together.
/// </summary>
public enum TileLocalID
{
    none, top = 1 << 0, left = 1 << 1, bottom = 1 << 2, right = 1 << 3,
}
