/*
 * Acts as a pressure plate for fruit: tagged objects entering its trigger are tracked in
 * objectsAbove, and one whose grabbable kind matches the interactWith flags switches it on, firing
 * onInteractEvent and a solve sound. When a matching fruit leaves and canRelease is set, the count
 * drops and onReleaseEvent fires once it reaches zero. It joins the checkpoint flow by registering
 * Restore for reload only while still off, and Restore resets each tracked object that has an
 * IRestorable as well as its own state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BalanceMechanism : MonoBehaviour, IInteractable, IRestorable {
    [EnumFlag ("Interact With")]
    public ObjectKind interactWith;
    [SerializeField]
    bool canRelease = true;
    [SerializeField]
    Color displayColor;

    [SerializeField]
    Renderer meshRenderer;

    [SerializeField]
    CameraPoint cameraView;
    [Header ("Events")]
    [SerializeField]
    UnityEvent onInteractEvent;
    [SerializeField]
    UnityEvent onReleaseEvent;
    [SerializeField]
    UnityEvent onRestoreEvent;

    [Header ("Sound Effects")]
    [SerializeField]
    AudioSource sfxSource;
    [SerializeField]
    SfxClip sfxOnSolve;

    bool isOn;
    /// <summary>
    /// Holds every Fruits-tagged object that entered while off, matching or not, so Restore can
    /// reset them all.
    /// </summary>
    public List<GameObject> objectsAbove = new List<GameObject> ();
    /// <summary>
    /// Count of matching fruits that triggered activation; onReleaseEvent waits for it to drop to
    /// zero or below.
    /// </summary>
    int objs;
    // Start is called before the first frame update
    void Start () {
        meshRenderer.material.color = displayColor;
        CheckpointManager.main.CheckForActives += CheckStatus;
    }

    private void OnDestroy () {
        CheckpointManager.main.CheckForActives -= CheckStatus;
    }

    void CheckStatus () {
        if (!isOn) {
            CheckpointManager.main.OnReload_Temporary += Restore;
        }
    }

    public void Interact () {
        isOn = true;
        onInteractEvent.Invoke ();
        sfxSource.PlayOneShot (sfxOnSolve.clip, sfxOnSolve.volume);
    }

    void OnTriggerEnter (Collider other) {
        // Once on, further fruit are neither added to objectsAbove nor counted.
        if (isOn) return;

        if (!other.CompareTag ("Fruits"))
            return;

        objectsAbove.Add (other.gameObject);

        IGrabbable g = other.GetComponent<IGrabbable> ();
        if (g == null)
            return;

        ObjectKind kind = g.GetKind ();
        // Bitwise test against the flag set; a kind sharing no bit with interactWith is ignored.
        if ((interactWith & kind) <= 0)
            return;

        Interact ();
        objs++;
    }

    void OnTriggerExit (Collider other) {
        if (!other.CompareTag ("Fruits"))
            return;

        if (objectsAbove.Contains (other.gameObject)) {
            objectsAbove.Remove (other.gameObject);
        }

        if (!isOn || !canRelease)
            return;

        IGrabbable g = other.GetComponent<IGrabbable> ();
        if (g == null)
            return;

        ObjectKind kind = g.GetKind ();
        if ((interactWith & kind) <= 0)
            return;
        objs--;
        if(objs <= 0){
            onReleaseEvent.Invoke();
        }

        isOn = false;

    }

    public void StartInteraction () {
        cameraView.StartShot ();
    }
    public void Restore () {

        foreach (GameObject obj in objectsAbove) {
            IRestorable comp;
            comp = obj.GetComponent<IRestorable>();
            if(comp != null)
                comp.Restore();
        }
        onRestoreEvent.Invoke ();
        isOn = false;
        objs = 0;
    }

}
