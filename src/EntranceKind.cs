/// <summary>
/// Six kinds numbered 0 to 5 in order, with none first.
/// </summary>
public enum EntranceKind
{
    none, top, left, right, bottom, fade,
};
