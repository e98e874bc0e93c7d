/// <summary>
/// Three axis labels: x is 0, y is 1 and z is 2.
/// </summary>
public enum Axis
{
    x, y, z,
}
