/// <summary>
/// Three owners numbered 0 to 2, with global as 0.
/// </summary>
public enum BelongsTo
{
    global,
    mainPlayer,
    secPlayer,
}
