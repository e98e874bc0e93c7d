/*
 * Keeps a group of enemies hidden at their spawn point and, while a Player-tagged collider is
 * inside its trigger, activates them one at a time at spawnInterval, each sent toward the player's
 * position at that moment. Start waits one frame, collects every child of enemiesGroup into
 * enemiesInside (reset and deactivated), records their active flags and subscribes to the
 * checkpoint manager. enemiesOut is the index of the next enemy to release and is shared by the
 * spawn coroutine and the restore step. On checkpoint reload, enemies saved as inactive are
 * restored and sent back to the spawn point, and those saved as active count as already out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Barracs : MonoBehaviour
{
    [SerializeField] private Renderer navmeshCollider;
    [SerializeField] private Transform enemiesGroup;
    [SerializeField] private GameObject triggerCollider;
    public bool isTriggered;
    public int enemiesOut;
    public List<GameObject> enemiesInside = new List<GameObject>();
    [Header("•Spawn Configuration")]
    [SerializeField] private float spawnInterval = 1f;
    private Coroutine co;

    //Save and reload
    public List<bool> enemiesActives = new List<bool>();
    
    private IEnumerator Start()
    {
        yield return null;
        
        Initialize();

        //Save state
        for (int e = 0; e < enemiesInside.Count; e++)
        {
            // This fills enemiesActives with one entry per enemy, index-aligned with
            // enemiesInside. SaveCheckpointState and RestoreBarracs index it the same way. Every
            // entry is false here because Initialize has just deactivated each child.
            enemiesActives.Add(enemiesInside[e].activeInHierarchy);
        }
        CheckpointManager.main.CheckForActives += SaveCheckpointState;
        
        /*SAVE STATE - SINCE THERE'S ONLY ONE CHECKPOINT IN THIS SCENE, WE CAN SET THE SAVING STATE RIGHT AWAY*/
        SaveCheckpointState();
    }

    private void OnDestroy()
    {
        CheckpointManager.main.CheckForActives -= SaveCheckpointState;
    }

    private void SaveCheckpointState()
    {
        for (int e = 0; e < enemiesInside.Count; e++)
        {
            // The entries are overwritten in place, which relies on the list filled in Start
            // having the same count as enemiesInside.
            enemiesActives[e] = enemiesInside[e].activeInHierarchy;
        }
        // RestoreBarracs is hooked to the reload event only after a state has been saved.
        CheckpointManager.main.OnReload_Temporary += RestoreBarracs;
    }

    //Restore Checkpoint State

    private void RestoreBarracs()
    {
        // Stops any release still running, so a reload does not keep activating enemies.
        if (co != null)
        {
            StopCoroutine(co);
        }
        
        isTriggered = false;
        triggerCollider.GetComponent<Collider>().enabled = true;
        // enemiesOut is recounted from the saved flags. With three enemies saved as [true, false,
        // false], it ends at 1, and the next trigger releases index 1.
        enemiesOut = 0;
        for (int e = 0; e < enemiesInside.Count; e++)
        {
            if (enemiesActives[e] == false)
            {
                // Enemies without an IRestorable component are only repositioned and hidden.
                IRestorable restorable = enemiesInside[e].GetComponent<IRestorable>();
                restorable?.Restore();
                enemiesInside[e].transform.localPosition = Vector3.zero;
                enemiesInside[e].transform.localRotation = Quaternion.identity;
                // In this branch the saved flag is always false, so this hides the enemy.
                enemiesInside[e].SetActive(enemiesActives[e]);
            }
            else
            {
                enemiesOut += 1;
            }
        }
    }

    private void Initialize()
    {
        // Disable the coll
        navmeshCollider.enabled = false;
        // enable the trigger zone
        triggerCollider.GetComponent<Collider>().isTrigger = true;
        // put all the enemies inside the colony
        // to reset their local position
        for (int i = 0; i < enemiesGroup.childCount; i++)
        {
            var childeEnemy = enemiesGroup.GetChild(i);
            childeEnemy.localPosition = Vector3.zero;
            childeEnemy.localRotation = Quaternion.identity;
            childeEnemy.gameObject.SetActive(false);
            
            // Child order sets the release order used by SpawEnemies.
            enemiesInside.Add(childeEnemy.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // isTriggered stops a second coroutine from starting while the player stays inside.
        if (isTriggered || !other.CompareTag("Player")) return;
        isTriggered = true;
        if (co!=null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(SpawEnemies(other.transform));
    }

    private void OnTriggerExit(Collider other)
    {
        if (!isTriggered || !other.CompareTag("Player")) return;
        // Leaving pauses the release. enemiesOut keeps its value, so entering again continues from
        // the next unreleased enemy.
        isTriggered = false;
        if (co!=null)
        {
            StopCoroutine(co);
        }
    }

    IEnumerator SpawEnemies(Transform player)
    {
        // A single WaitForSeconds instance is reused for every pause.
        var wait = new WaitForSeconds(spawnInterval);
        while (enemiesOut<enemiesInside.Count)
        {
            enemiesInside[enemiesOut].SetActive(true);
            // The post-increment activates the enemy at the current index and then advances the
            // index. The destination is the player's position at activation, not a followed
            // target. Each enemy needs a NavMeshAgent.
            enemiesInside[enemiesOut++].GetComponent<NavMeshAgent>().SetDestination(player.position);

            // The loop ends once every enemy has been released, so later triggers release nothing
            // until a reload lowers enemiesOut.
            yield return wait;
        }
    }
}
