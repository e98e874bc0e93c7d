/// <summary>
/// Four power-up kinds numbered 0 to 3, sequential rather than bits.
/// </summary>
public enum PowerUpKind
{
    invincibility, doubleJump, iceShoes, vision
}
