/// <summary>
/// Contract with one call to start a button interaction and one to end it.
/// </summary>
public interface IButtonInteractable
{
    void ButtonStartInteraction();
    void ButtonEndInteraction();
}
