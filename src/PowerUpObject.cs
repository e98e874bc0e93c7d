/*
 * Pickup that passes its PowerUp asset and value to GameMaster and fires an event; for restorable
 * assets it also schedules the inherited Restore.
 */
using UnityEngine;
using UnityEngine.Events;

public class PowerUpObject : PickupableObject
{
    [Header("Power Up Configuration")]
    [SerializeField] PowerUp _powerUp;
    [SerializeField] float value;
    [SerializeField] UnityEvent onPickUpEvent;

    public override void OnPickupPowerUp()
    {
        GameMaster.main.UsePowerUp(_powerUp, gameObject, value);
        onPickUpEvent.Invoke();

        // The wait is restoreDelay + value + respawnDelay, e.g. 2 + 10 + 1 = 13 seconds.
        if (_powerUp.restorable)
            Invoke("RestorePowerUp", _powerUp.restoreDelay + value + respawnDelay);
    }

    void RestorePowerUp()
    {
        Restore();
    }
}
