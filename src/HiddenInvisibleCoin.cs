/*
 * Keeps a coin hidden inside an inactive container until the player leaves this trigger, then
 * shows it, pops it upward and plays a reveal effect and sound. Restore hides and resets the coin
 * and re-arms the trigger, and it is registered for checkpoint reload only while the coin is still
 * unfound.
 */
using UnityEngine;
using FMODUnity;
public class HiddenInvisibleCoin : MonoBehaviour, IRestorable {
    [Header ("Behaviour")]
    [SerializeField]
    GameObject coinPrefab;
    [SerializeField]
    GameObject container;
    [SerializeField]
    float forceUp = 4;
    [Header ("Effects")]
    [SerializeField]
    ParticleSystem fxReveal;

    [Header ("Sounds")]
    [SerializeField, EventRef]
    string sfx_CoinPop;

    Rigidbody rb;

    bool found = false;

    // Use this for initialization
    void Start () {
        // The field is overwritten with the spawned instance, so later code works on that copy
        // under container rather than the prefab asset.
        coinPrefab = Instantiate (coinPrefab, container.transform);
        coinPrefab.transform.localPosition = Vector3.zero;
        container.SetActive (false);
        rb = coinPrefab.GetComponent<Rigidbody> ();
        CheckpointManager.main.CheckForActives += CheckState;
    }

    void OnTriggerExit (Collider other) {
        if (found)
            return;

        if (!other.CompareTag ("Player"))
            return;

        found = true;
        // The collider goes off so the reveal happens once, until Restore turns it back on.
        GetComponent<Collider> ().enabled = false;
        ShowCoin ();

    }

    void ShowCoin () {
        container.SetActive (true);
        if (rb != null) {
            rb.AddForce (Vector3.up * forceUp, ForceMode.Impulse);
        }
        fxReveal.Play ();
        RuntimeManager.PlayOneShot (sfx_CoinPop, transform.position);
    }

    void CheckState () {
        if (found)
            return;
        CheckpointManager.main.OnReload_Temporary += Restore;

    }

    public void Restore () {
        container.SetActive (false);
        coinPrefab.transform.localPosition = Vector3.zero;
        if (rb != null) {
            rb.angularVelocity = rb.velocity = Vector3.zero;
        }
        coinPrefab.GetComponent<IRestorable> ().Restore ();
        found = false;
        GetComponent<Collider> ().enabled = true;
    }
}
