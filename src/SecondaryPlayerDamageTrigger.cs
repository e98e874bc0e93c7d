/*
 * Damages a collider with one of four player tags when it enters this trigger, passing a flat
 * direction from the trigger toward it, then fires callbackEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class SecondaryPlayerDamageTrigger : MonoBehaviour {
    [SerializeField]
    private UnityEvent callbackEvent;

    [EnumFlag("Damage Kind")]
    public ObjectKind damageKind;

    [SerializeField]
    private int damage = 1;

    // Local Variables
    private IKillable killable;
    private bool onTrigger;

    private void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("Player")
            && !other.CompareTag("SecPlayer")
            && !other.CompareTag("BlackRaccoo")
            && !other.CompareTag("WhiteRaccoo")
            ) return;
        // onTrigger blocks further hits until a tagged collider exits, so overlapping entries
        // count once.
        if (onTrigger) return;
        onTrigger = true;
        Vector3 dir = other.transform.position - transform.position;
        // Height is dropped so the push is horizontal; a collider straight above gives a zero
        // direction.
        dir.y = 0;
        dir = dir.normalized;
        killable = other.GetComponent<IKillable>();
        if (killable != null) {
            killable.ApplyDamage(damage, dir, damageKind);
        }
        callbackEvent.Invoke();
    }

    private void OnTriggerExit(Collider other) {
        if (!other.CompareTag("Player")
            && !other.CompareTag("SecPlayer")
            && !other.CompareTag("BlackRaccoo")
            && !other.CompareTag("WhiteRaccoo")
            ) return;
        if (!onTrigger) return;
        onTrigger = false;
    }
}
