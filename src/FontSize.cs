/// <summary>
/// Three sizes numbered 0 to 2, starting at small.
/// </summary>
public enum FontSize
{
    small, medium, large,
}
