/*
 * Trigger point that reports player entries, with its index, to the PlayerPathChecker set through
 * SetMaster, and draws a flag icon gizmo.
 */
using UnityEngine;
public class PlayerPathPoint : MonoBehaviour {
    public int myIndex;
    PlayerPathChecker master;
    void OnTriggerEnter(Collider other) {
        if(!other.CompareTag("Player")) return;
        master.AddPathEntry(myIndex);
    }

    public void SetMaster(PlayerPathChecker _master, int _index) {
        master = _master;
        myIndex = _index;
    }

    void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, "PlayerPathFlag Icon.psd", true);
    }
}
