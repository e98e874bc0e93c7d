/*
 * Trigger volume that damages a Player-tagged collider once per entry, pushes it horizontally away
 * from the trigger, then fires a UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class DamageTrigger : MonoBehaviour
{
    [EnumFlag("Damage Kind"), SerializeField] public ObjectKind damageKind;
    [SerializeField] int damage = 1;

    [SerializeField] UnityEvent callbackEvent;
    PlayerMaster player = null;
    /// <summary>
    /// Blocks repeat hits until the player has left the trigger; OnTriggerExit clears it.
    /// </summary>
    bool onTrigger = false;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player") || onTrigger) return;

        onTrigger = true;

        Vector3 direction = other.transform.position - transform.position;
        // Zeroing y keeps the knockback horizontal before normalizing.
        direction.y = 0;
        direction = direction.normalized;

        if (player == null)
        {
            player = other.GetComponent<PlayerMaster>();
        }

        player.ApplyDamage(damage, direction, damageKind);
        callbackEvent.Invoke();
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player") || !onTrigger) return;

        onTrigger = false;
    }
}
