/*
 * Collectible that applies one of several effects when a player-tagged collider touches it, then
 * plays its particle effect and pickup event. A triggered flag blocks repeat pickups while the
 * same contact lasts, and a separate caught flag records whether the item was collected. An item
 * can come back through its own respawn timer or through the checkpoint flow. At a checkpoint, an
 * uncaught item subscribes Restore to the reload event, so items still present when the checkpoint
 * was taken return on reload. Restore itself only raises the restore event and clears both flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PickupableObject : MonoBehaviour, IRestorable
{
    [SerializeField] private bool respawn = false;
    [SerializeField] private UnityEvent onPickupEvent = default;
    [SerializeField] private UnityEvent onRestoreEvent = default;

    /// <summary>
    /// Set once the effect has been applied, and read by Check when a checkpoint is taken.
    /// </summary>
    bool caught;
    Coroutine co;
    /// <summary>
    /// Blocks repeat triggers while a tagged collider stays inside; cleared by OnTriggerExit and
    /// Restore.
    /// </summary>
    bool triggered;

    [SerializeField] private PickupKind pickupKind = default;
    enum PickupKind
    {
        health,
        breath,
        coin,
        page,
        chessLow,
        chessHigh,
        powerUp,
        pruSeed
    }

    public bool normalizeGroundDistance = true;

    [SerializeField] private GameObject fxParticlePrefab = default;
    private ParticleSystem fxParticle;

    [SerializeField] bool subscribeToCheckpoint = true;
    [SerializeField] protected float respawnDelay = 5f;
    [SerializeField] int objectValue = 1;

    public void SetGroundDistance()
    {
        // Casts up to 3 units down and rests the object 0.5 units above the hit point; with
        // nothing in range the position is left unchanged.
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 3f))
            transform.position = hit.point + Vector3.up * .5f;
    }

    void Awake()
    {
        // Instantiate fx particle as object
        fxParticle = Instantiate(fxParticlePrefab, transform).GetComponent<ParticleSystem>();
    }

    void Start()
    {
        // Subscribe for restoration
        if (subscribeToCheckpoint) CheckpointManager.main.CheckForActives += Check;
    }

    public void Check()
    {
        // Only items not yet caught when the checkpoint is taken register for restoration on the
        // next reload.
        if (!caught) CheckpointManager.main.OnReload_Temporary += Restore;
    }

    public void Restore()
    {
        // Restore capacity and state
        if (co != null) StopCoroutine(co);
        onRestoreEvent.Invoke();
        caught = false;
        triggered = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // Falling into a dead zone hides the object before any tag or triggered check runs.
        if (other.CompareTag("DeadZone"))
        {
            gameObject.SetActive(false);
            return;
        }

        if (triggered) return;

        // Trigger behaviour
        if (!other.CompareTag("Player") && !other.CompareTag("PlayerCollider") && !other.CompareTag("SecPlayer") && !other.CompareTag("BlackRaccoo") && !other.CompareTag("WhiteRaccoo"))
            return;

        triggered = true;

        PlayerPru playerPru = null;
        // Execute corresponding effect
        switch (pickupKind)
        {
            case PickupKind.health:

                // Add health in player
                if (Singleton<GameMaster>.main.state == _GameState.secPlayer)
                {
                    playerPru = other.GetComponent<PlayerPru>();
                    // A refused heal returns early: triggered stays true but caught stays false,
                    // and no effect, event or respawn follows. A collider without PlayerPru skips
                    // healing yet still counts as a pickup.
                    if (playerPru != null) if (!playerPru.AddHealth(objectValue)) return;
                }
                else
                {
                    // At 6 health or more the pickup is declined with a bar pop and a full-heal
                    // sound, leaving the item uncaught. At health 5 with objectValue 1,
                    // AddHealth(1) runs instead.
                    if (Singleton<GameMaster>.main.Health >= 6) { HealthBar.Pop(); Singleton<GameMaster>.main.sfx.PlayHealFull(); return; }
                    Singleton<GameMaster>.main.AddHealth(objectValue);
                }
                break;

            case PickupKind.breath:
                Singleton<GameMaster>.main.breathBar.ResetBreath();
                Singleton<GameMaster>.main.sfx.PlayAirBubble();
                break;

            case PickupKind.coin:
                Singleton<GameMaster>.main.AddCoins(objectValue);
                break;

            // Page and chess kinds apply no effect here; they only reach the shared particle and
            // event steps below.
            case PickupKind.page:

                break;

            case PickupKind.chessLow:
                // Single pièce
                break;

            case PickupKind.chessHigh:
                // Double pièce
                break;

            case PickupKind.powerUp:
                OnPickupPowerUp();
                break;

            case PickupKind.pruSeed:
                playerPru = other.GetComponent<PlayerPru>();
                if (playerPru != null) playerPru.ResetStamina();
                Singleton<GameMaster>.main.sfx.PlayPruSeed();

                break;
        }

        fxParticle.Play();
        onPickupEvent.Invoke();

        // Save caught state
        caught = true;

        // Respawn if needed
        if (respawn)
        {
            // Stopping an earlier timer keeps only one respawn pending.
            if (co != null) StopCoroutine(co);
            co = StartCoroutine(Respawn());
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (!triggered) return;

        // Trigger behaviour
        if (!other.CompareTag("Player") && !other.CompareTag("PlayerCollider") && !other.CompareTag("BlackRaccoo") && !other.CompareTag("WhiteRaccoo") && !other.CompareTag("SecPlayer"))
            return;

        triggered = false;
    }

    /// <summary>
    /// Waits respawnDelay seconds (5 by default) and then calls Restore.
    /// </summary>
    IEnumerator Respawn()
    {
        // Wait until given time
        yield return new WaitForSeconds(respawnDelay);

        Restore();
    }

    /// <summary>
    /// Empty hook reached by the powerUp kind; subclasses override it to supply the effect.
    /// </summary>
    public virtual void OnPickupPowerUp()
    {

    }
}
