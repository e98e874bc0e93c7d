/// <summary>
/// Two input sources: gamepad is 0 and keyboard is 1.
/// </summary>
public enum InputType
{
	gamepad, keyboard,
}
