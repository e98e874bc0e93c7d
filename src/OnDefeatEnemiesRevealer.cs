/*
 * Counts defeated enemies, and once the count reaches enemiesToDefeat, fires a one-time reveal.
 * The reveal can freeze the player, runs a camera shot whose callback unfreezes them, invokes the
 * defeat event and plays a sound. On each CheckpointManager check while the reveal is still
 * pending, it saves the count and subscribes Restore to the temporary reload. Restore clears the
 * reveal and rolls the count back to that saved value. The start event fires one frame after Start
 * subscribes.
 */
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using System.Collections;

public class OnDefeatEnemiesRevealer : MonoBehaviour {
    [Header("•Configuration")]
    [SerializeField] private int enemiesToDefeat;
    [SerializeField] private CameraPoint cameraPoint;
    [SerializeField] private bool freezePlayer = true;
    [SerializeField, EventRef] private string sfx_solve = string.Empty;

    [Header("•Events")]
    [SerializeField] UnityEvent OnStartEvent;
    [SerializeField] UnityEvent OnDefeatAllEvent;
    [SerializeField] UnityEvent OnRestoreEvent;

    bool relevead;

    [SerializeField] int enemiesDefeated;
    int s_enemiesDefeated;

    IEnumerator Start() {
        CheckpointManager.main.CheckForActives += CheckState;
        yield return null;
        OnStartEvent.Invoke();
    }

    void OnDestroy() {
        CheckpointManager.main.CheckForActives -= CheckState;
    }

    public void RemoveEnemy() {
        enemiesDefeated++;
        CheckEnemies();
    }

    public void RemoveEnemies(int value) {
        enemiesDefeated += value;
        CheckEnemies();
    }

    void CheckEnemies() {
        // relevead makes the reveal fire at most once until Restore clears it.
        if(relevead || GameMaster.main.state == _GameState.finished) return;
        if(enemiesDefeated >= enemiesToDefeat) {
            relevead = true;
            if(freezePlayer) GameMaster.main.StaticPlayer = true;
            // The camera shot's callback unfreezes the player; with no camera point it runs at once.
            if(cameraPoint != null) cameraPoint.StartShot(Callback);
            else Callback();
            OnDefeatAllEvent.Invoke();
            if(!sfx_solve.Equals(string.Empty)) RuntimeManager.PlayOneShot(sfx_solve,transform.position);
        }
    }

    void Callback() {
        if(freezePlayer) GameMaster.main.StaticPlayer = false;
    }

    void CheckState() {
        if(relevead) return;
        CheckpointManager.main.OnReload_Temporary += Restore;
        // This saved count is the value Restore rolls enemiesDefeated back to on reload.
        s_enemiesDefeated = enemiesDefeated;
    }

    void Restore() {
        relevead = false;
        enemiesDefeated = s_enemiesDefeated;
        OnRestoreEvent.Invoke();
    }
}
