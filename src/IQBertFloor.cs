/// <summary>
/// Contract for floor pieces that are linked to a QBertMaster, finished, reset to a state, and
/// queried for that state.
/// </summary>
public interface IQBertFloor
{
    void SetMaster( QBertMaster master );
    void Finish();
    void ResetFloor(bool state);
    bool GetState();
}
