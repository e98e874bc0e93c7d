/*
 * Breakable object that loses health from IKillable hits of matching kinds or from presses, and at
 * zero or below raises its destroy event with particles and an FMOD sound. Restore returns it to
 * its starting health, and it registers for checkpoint reload only while still intact.
 */
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;

public class DestructibleObject : MonoBehaviour, IKillable, IPressable, IRestorable {

    [SerializeField]
    UnityEvent onDestroyEvent;
    [SerializeField]
    UnityEvent onRestoreEvent;

    [Header ("Visual Effects")]
    [SerializeField]
    ParticleSystem fxDamage;
    [SerializeField]
    ParticleSystem fxDestroy;

    [Header ("Sound Effects")]
    [SerializeField, EventRef]
    string sfx_DestroyRock;

    [Header ("Behaviour")]
    [SerializeField]
    int health = 1;
    [SerializeField]
    bool receiveIKillable = true;
    [SerializeField]
    ObjectKind destructibleBy = ObjectKind.mushroom;
    [SerializeField]
    bool receiveIPressable = true;

    bool isActiveInScene = true;

    int initialHealth = 1;
    // Use this for initialization
    void Start () {
        // Captures the inspector health so Restore can return to it.
        initialHealth = health;
        CheckpointManager.main.CheckForActives += CheckState;
    }

    void CheckState () {
        // Runs when CheckForActives fires; an object already destroyed does not register Restore
        // for the next reload.
        if (isActiveInScene)
            CheckpointManager.main.OnReload_Temporary += Restore;
    }

    public void DestroyObject () {
        isActiveInScene = false;
        onDestroyEvent.Invoke ();
        if (fxDestroy != null)
            fxDestroy.Play ();
        RuntimeManager.PlayOneShot (sfx_DestroyRock, transform.position);
    }

    public void ApplyDamage (int damage) {
        health -= damage;
        if (fxDamage != null)
            fxDamage.Play ();
        if (health <= 0) {
            DestroyObject ();
        }
    }

    public void Restore () {
        onRestoreEvent.Invoke ();
        health = initialHealth;
        isActiveInScene = true;
    }

    public void ApplyDamage (int damage, Vector3 damageDir, ObjectKind kind) {
        if (!receiveIKillable)
            return;

        // Kinds are flags; a hit counts only if it shares a bit with destructibleBy.
        if ((kind & destructibleBy) == 0)
            return;

        ApplyDamage (damage);
    }
    public void Press (IKillable attackOwner) {
        if (!receiveIPressable)
            return;
        // Each press deals exactly 1 damage, ignoring attackOwner.
        ApplyDamage (1);
    }
}
