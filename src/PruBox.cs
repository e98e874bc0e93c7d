/*
 * Swaps a closed box for an opened box and an animated character the first time a Player-tagged
 * collider enters its trigger, or whenever OpenPruBox is called. Opening freezes the player,
 * starts a camera shot, plays a one-shot sound and fires the character's intro animation; when the
 * shot ends the player is released and onCameraCallbackEvent is raised.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class PruBox : MonoBehaviour {

    public UnityEvent onOpenEvent;
    public UnityEvent onCameraCallbackEvent;

    [SerializeField] private GameObject closedBox;
    [SerializeField] private GameObject openedBox;
    [SerializeField] private GameObject pruObject;
    [SerializeField] private CameraPoint cameraPoint;
    [EventRef,SerializeField] private string explosionSfx = string.Empty;

    private bool triggered;
    private Animator pruAnim;

    private void Start() {
        // Starts with only the closed box visible, and the character and opened box hidden.
        SetupObjects(false);
        pruAnim = pruObject.GetComponent<Animator>();
    }

    private void SetupObjects(bool value) {
        pruObject.SetActive(value);
        closedBox.SetActive(!value);
        openedBox.SetActive(value);
    }

    public void OpenPruBox() {
        Singleton<GameMaster>.main.StaticPlayer = true;
        // CameraCallback runs when this shot finishes, which is what releases the player.
        cameraPoint.StartShot(CameraCallback);
        RuntimeManager.PlayOneShot(explosionSfx, transform.position);
        SetupObjects(true);
        pruAnim.SetTrigger("intro");
    }

    private void CameraCallback() {
        Singleton<GameMaster>.main.StaticPlayer = false;
        onCameraCallbackEvent.Invoke();
    }

    private void OnTriggerEnter(Collider other) {
        // The triggered flag makes the trigger open the box at most once.
        if(!other.CompareTag("Player") || triggered) { return; }
        triggered = true;
        OpenPruBox();
    }
}
