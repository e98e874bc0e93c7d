using UnityEngine;
using UnityEngine.Events;

public class IKillableReceiver : MonoBehaviour, IKillable {
	public GameObject LinkedIKillable;
	/// <summary>
	/// El Kind de los objetos que me pueden hacer daño.
	/// </summary>
	public ObjectKind receiveDamageFrom;

	public UnityEvent onReceiveDamage;

	/// <summary>
	/// Damage is passed on to the linked object whatever its kind, but the event fires only for
	/// kinds in receiveDamageFrom.
	/// </summary>
	public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
	{
		if (LinkedIKillable != null) 
		{
			LinkedIKillable.GetComponent<IKillable>().ApplyDamage(damage, damageDir, kind);
		}

		if ((kind & receiveDamageFrom) > 0) {
			onReceiveDamage.Invoke ();
		}
	}

	
}
