/*
 * Gate on the world map that the player unlocks with enough pieces and tiles. Entering its trigger
 * opens LevelSelectManager's obstacle panel and leaving closes it; isActive keeps repeated enters
 * or exits from repeating those calls. When the manager's ActivateObstacle starts UnlockAction, it
 * disables the trigger, holds the manager in cutscene, fires timed events around the rune
 * lowering, then returns to play. On later loads Start finds myID's bit in the saved crossings and
 * fires only the already-unlocked event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class WorldMapObstacle : MonoBehaviour
{
    [Header("•Obstacle Configurations")]
    public Crossings myID;
    [SerializeField] private int minPieces;
    [SerializeField] private int minTiles;
    [SerializeField] private Collider m_trigger;
    [SerializeField] private PlatformRise obstacleRune;

    [Header("•Unlock With Animation")]
    [SerializeField] private float totalEventTime;
    [SerializeField] private float startDelay;

    [SerializeField] private UnityEvent OnUnlockObstacleStartEvent;
    [SerializeField] private UnityEvent OnUnlockObstacleDelayedEvent;
    [SerializeField] private UnityEvent OnUnlockObstacleEndEvent;
    [Header("•Unlock without Animation")]
    [SerializeField] private UnityEvent OnAlreadyUnlockedEvent;

    bool isActive;

    public int MinPieces { get { return minPieces; } }
    public int MinTiles { get { return minTiles; } }

    void Start()
    {
        if((LevelSelectManager.main.LocalGameData.crossings & (uint)myID) != 0)
        {
            AlreadyUnlocked();
        }
    }

    public IEnumerator UnlockAction()
    {
        m_trigger.enabled = false;
        LevelSelectManager.main.state = LevelSelectManager._State.cutscene;

        OnUnlockObstacleStartEvent.Invoke();

        // startDelay separates the start event from the rune movement; totalEventTime then covers
        // the rune lowering before the end events.
        yield return new WaitForSeconds(startDelay);

        OnUnlockObstacleDelayedEvent.Invoke();

        obstacleRune.MoveDown();
        yield return new WaitForSeconds(totalEventTime);

        OnUnlockObstacleEndEvent.Invoke();
        // Fires the same event Start uses on later loads, so the gate ends in that state here too.
        OnAlreadyUnlockedEvent.Invoke();
        LevelSelectManager.main.state = LevelSelectManager._State.play;
    }

    public void AlreadyUnlocked()
    {
        OnAlreadyUnlockedEvent.Invoke();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;
        if (isActive)
            return;

        isActive = true;
        LevelSelectManager.main.ShowObstaclePanel(this);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;
        if (!isActive)
            return;

        isActive = false;
        LevelSelectManager.main.HideObstaclePanel();
    }
}
