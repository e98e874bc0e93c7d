/*
 * Controls a destructible bike. When canDestroy is set, damage hides the bike's collider and art,
 * shows the prize, fires onDestroyEvent and records bikeDestroyed in the game's saved bit flags.
 * At start, a bike already flagged as destroyed stays hidden and registers nothing. Otherwise it
 * registers with CheckpointManager. On each checkpoint check, a bike that is still intact saves
 * canDestroy and registers Restore for temporary reloads. Restore brings the bike back, hides the
 * prize and restores the saved canDestroy.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Boss_01_Bike : MonoBehaviour, IKillable, IPressable
{
    [SerializeField] private Collider bikeCollider;
    [SerializeField] private GameObject bikeArt;
    [SerializeField] private GameObject prizeObject;
    [SerializeField] private UnityEvent onDestroyEvent;
    [SerializeField] private UnityEvent onRestoreEvent;
    [SerializeField] private bool canDestroy;
    private Animator anim;
    private bool isDestroyed;
    private bool s_canDestroy;

    public void SetDestroy(bool value) => canDestroy = value;
    /// <summary>
    /// Waits one frame before reading the saved flags, then hides the prize two frames after
    /// registering.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        // A nonzero AND means the bikeDestroyed bit is already set.
        if ((GameMaster.main.LocalGameData.gamebools_01 & (uint)GameBools01.bikeDestroyed) != 0)
        {
            SetBikeActive(false);
            yield break;
        }
        anim = GetComponent<Animator>();
        CheckpointManager.main.CheckForActives += CheckState;
        yield return null;
        yield return null;
        prizeObject.SetActive(false);
    }
    private void OnDestroy() => CheckpointManager.main.CheckForActives -= CheckState;
    public void ApplyDamage(int damage, Vector3 damageDir, ObjectKind kind)
    {
        // Damage is ignored until SetDestroy(true) or the serialized flag allows it.
        if (!canDestroy) { return; }
        prizeObject.SetActive(true);
        onDestroyEvent.Invoke();
        SetBikeActive(false);
        isDestroyed = true;
        // OR sets the destroyed bit and leaves the other bits as they are.
        GameMaster.main.LocalGameData.gamebools_01 |= (uint)GameBools01.bikeDestroyed;
    }

    public void Press(IKillable attackOwner)
    {
        anim.SetTrigger("stomp");
    }
    public void Press()
    {
        anim.SetTrigger("stomp");
    }

    private void SetBikeActive(bool value)
    {
        bikeCollider.enabled = value;
        bikeArt.SetActive(value);
    }
    private void CheckState()
    {
        if (isDestroyed) { return; }
        // This snapshot lets a reload return canDestroy to its value at the checkpoint.
        s_canDestroy = canDestroy;
        CheckpointManager.main.OnReload_Temporary += Restore;
    }
    private void Restore()
    {
        onRestoreEvent.Invoke();
        prizeObject.SetActive(false);
        SetBikeActive(true);
        isDestroyed = false;
        canDestroy = s_canDestroy;
    }
}
