/*
 * Turns matching damage, ground-pound presses or a direct remote call into the same
 * onReceiveDamage event.
 */
using UnityEngine;
using UnityEngine.Events;

public class DamageReceiverEvent : MonoBehaviour, IKillable, IPressable
{
	public UnityEvent onReceiveDamage;
	public ObjectKind receiveDamageFrom = ObjectKind.mushroom;

	public bool fromGroundPound = false;

	public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind) {
		// Damage from a kind outside the receiveDamageFrom mask is ignored, but zero or negative
		// damage passes whatever its kind.
		if (((int)receiveDamageFrom & (int)kind) <= 0 && damage > 0) {
			return;
		}

		onReceiveDamage.Invoke ();
	}

	public void Press(IKillable attackOwner) {
		if (!fromGroundPound) {
			return;
		}

		onReceiveDamage.Invoke ();
	}

	public void RemoteActivation() {
		onReceiveDamage.Invoke ();
	}
}
