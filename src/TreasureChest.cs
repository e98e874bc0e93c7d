/*
 * Runs a treasure chest the player opens with the Jump button, with an optional lock that needs a
 * held treasure key. OpenTreasure locks player and camera, plays the lid animation, fires
 * onFirstOpeningEvent, then hands back control, frees the prize from its holder and can show the
 * coin pad. Checkpoints reset it: CheckState adds Restore to the next reload while the chest is
 * closed, and Restore reopens its state by running Start again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A simple treasure chest that opens and shows the prize
/// Also supports locked chests with a key as the requirement
/// </summary>
public class TreasureChest : ButtonInteractable, IRestorable
{
    [SerializeField] private bool isLocked;

    [Header("Prefab Configuration")]
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject lockObject;
    [SerializeField] private Collider trigger;
    [SerializeField] private CameraPoint cameraPoint;
    [SerializeField] private GameObject coverCollider;
    [SerializeField] private float animationDelay;
    [SerializeField] private float prizeDelay;
    [SerializeField] private float returnDelay;
    [SerializeField] private DialogueRoot lockedMessage;
    [SerializeField] private GameObject coinsPad;

    [Header("Especial Prize Config")]
    [SerializeField] private Transform holder;
    [SerializeField] private GameObject prizeObj;
    [SerializeField] private bool spawnCoins = true;
    [SerializeField] private float yOffset = 0.75f;

    [Header("Visual Effects")]
    [SerializeField] private GameObject shaftsObject;
    [SerializeField] private ParticleSystem fxOpen;
    [SerializeField] private ParticleSystem fxUnlock;

    [Header("Sound Effects")]
    [SerializeField]
    [FMODUnity.EventRef]
    private string sfx_Open = string.Empty;
    
    [SerializeField]
    [FMODUnity.EventRef]
    private string sfx_Locked = string.Empty;
    
    [SerializeField]
    [FMODUnity.EventRef]
    private string sfx_Unlock = string.Empty;

    [Header("Prize Configuration")]
    [SerializeField] private UnityEvent onFirstOpeningEvent;

    /// <summary>
    /// Once true, Jump only ends the interaction instead of opening the chest again.
    /// </summary>
    private bool opened;
    /// <summary>
    /// The prize's parent before it was moved into the holder, given back after the opening.
    /// </summary>
    private Transform prizeParent;
    
    private void Start()
    {
        coinsPad.SetActive(false);
        shaftsObject.SetActive(false);
        coverCollider.SetActive(false);
        lockObject.SetActive(isLocked);
        SetupPrize();

        // Restore reruns Start, so the handler is removed first to keep one subscription per chest.
        CheckpointManager.main.CheckForActives -= CheckState;
        CheckpointManager.main.CheckForActives += CheckState;
    }

    /// <summary>
    /// Removes the handler so the checkpoint manager no longer calls a destroyed chest.
    /// </summary>
    private void OnDestroy()
    {
        CheckpointManager.main.CheckForActives -= CheckState;
    }

    /// <summary>
    /// Places the prize at its display position above the chest.
    /// </summary>
    public void PreviewPrizePosition()
    {
        if (prizeObj == null)
            return;

        // Puts the prize 1 + yOffset above the chest, 1.75 units with the default 0.75, the same
        // spot as the yellow gizmo.
        prizeObj.transform.position = transform.position + Vector3.up + (Vector3.up * yOffset);
    }

    private void SetupPrize()
    {
        if (prizeObj == null)
        {
            return;
        }

        // Rerun by Restore while the prize still sits in the holder, the original parent is kept.
        if (prizeObj.transform.parent != holder)
            prizeParent = prizeObj.transform.parent;

        Vector3 startScale = prizeObj.transform.localScale;

        // SetParent keeps the world scale by changing localScale, so the saved local scale is put
        // back afterwards.
        prizeObj.transform.SetParent(holder);
        prizeObj.transform.localScale = startScale;
        prizeObj.transform.localPosition = Vector3.up * yOffset;
    }

    protected override void InputManager()
    {
        if (opened)
        {
            if (Input.GetButtonDown("Jump"))
            {
                if (co != null)
                {
                    StopCoroutine(co);
                }

                trigger.enabled = false;
                
                ContextControl.main.Remove(actionStart, button);
            }
            return;
        }

        if (Input.GetButtonDown("Jump"))
        {
            if (co != null)
            {
                StopCoroutine(co);
            }

            lastAction = Time.time + 1;

            // The height difference is zeroed so the player only turns around the vertical axis to
            // face the chest.
            Vector3 direction = transform.position - GameMaster.main.player.transform.position;
            direction.y = 0;
            direction.Normalize();

            GameMaster.main.player.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);

            if (isLocked)
            {
                if (GameMaster.main.player.isGrabbing &&
                    GameMaster.main.player.grabbedObj.GetKind() == ObjectKind.treasureKey)
                {
                    // The key is used up here, but isLocked stays true, so OpenTreasure still
                    // plays the unlock sound and a later Restore shows the lock again.
                    GameMaster.main.player.VanishGrabbedObj();

                    //Unlock!
                    fxUnlock.Play();

                    lockObject.SetActive(false);
                    StartCoroutine(OpenTreasure());
                }
                else
                {
                    // Without the key only the locked dialogue plays, and the chest stays closed.
                    OpenLockedPrompt();
                }
            }
            else
            {
                StartCoroutine(OpenTreasure());
            }
        }
    }

    private void OpenLockedPrompt()
    {
        cameraPoint.StartShot();
        
        DialogueManager.main.StartDialogue(lockedMessage, LockedCallback, true);
        ContextControl.main.Remove(actionStart, button);

        FMODUnity.RuntimeManager.PlayOneShot(sfx_Locked);
    }

    private void LockedCallback()
    {
        cameraPoint.EndShot(false);
    }

    public void EditorOpen()
    {
        StartCoroutine(OpenTreasure());
    }

    private IEnumerator OpenTreasure()
    {
        opened = true;
        shaftsObject.SetActive(true);
        coverCollider.SetActive(true);
        // The chest is marked opened and its trigger turned off before any wait, so Jump cannot
        // start a second opening.
        trigger.enabled = false;

        GameMaster.main.LockActionButton = false;
        ContextControl.main.UnhideActionButton();
        ContextControl.main.Remove(actionStart, button);

        DisableButton();
        
        //Locking camera
        cameraPoint.StartShot(DisableShafts);
        // Holds the player still until the end of the sequence.
        GameMaster.main.StaticPlayer = true;

        Collider prizeCol = null;
        if (prizeObj != null)
        {
            prizeCol = prizeObj.GetComponent<Collider>();

            if (prizeCol != null)
            {
                // The prize collider stays off while the prize rides in the holder and comes back
                // on only after it is detached.
                prizeCol.enabled = false;
            }
        }

        if (isLocked)
        {
            FMODUnity.RuntimeManager.PlayOneShot(sfx_Unlock);
        }

        //of the lid porition of the animation
        yield return new WaitForSeconds(animationDelay);

        //turn on the chest open animation
        anim.SetTrigger("open");
        FMODUnity.RuntimeManager.PlayOneShot(sfx_Open);
        fxOpen.Play();

        // Example: animationDelay 0.5, prizeDelay 1 and returnDelay 2 give the lid at 0.5 s, the
        // prize event at 1.5 s and control back at 3.5 s.
        yield return new WaitForSeconds(prizeDelay);

        //of the gold coin poping out
        onFirstOpeningEvent.Invoke();

        yield return new WaitForSeconds(returnDelay);

        //of the player control recovery
        cameraPoint.EndShot(false);
        GameMaster.main.StaticPlayer = false;

        if (prizeObj != null)
        {
            // Detaching the prize leaves it where it is when the chest hands control back.
            prizeObj.transform.SetParent(prizeParent);

            if (prizeCol != null)
            {
                prizeCol.enabled = true;
            }
        }

        if (spawnCoins)
        {
            // With coins, the chest's action is cleared and the coin pad appears in its place.
            actionStart = ActionTag.none;
            coinsPad.SetActive(true);
        }
    }

    public void DisableShafts()
    {
        shaftsObject.SetActive(false);
    }
    
    private void OnDrawGizmos()
    {
        Color g = Color.yellow;
        g.a = 0.5f;
        Gizmos.color = g;
        Gizmos.DrawCube(transform.position + Vector3.up + (Vector3.up * yOffset), Vector3.one * 0.08f);

        g = Color.red;
        g.a = 0.5f;
        Gizmos.color = g;
        // The red box marks the chest's body, centred 1.25 units up.
        Gizmos.DrawCube(transform.position + (Vector3.up * 1.25f), new Vector3(0.4f, 0.9f, 0.4f));

    }

    /// <summary>
    /// Registers Restore for the next reload while the chest is still closed
    /// </summary>
    private void CheckState()
    {
        if (!opened)
        {
            // Registered only for the next temporary reload, so a chest opened after this
            // checkpoint closes again on reload.
            CheckpointManager.main.OnReload_Temporary += Restore;
        }
    }

    public void Restore()
    {
        opened = false;

        trigger.enabled = true;

        // Start is rerun to reset the visual parts; it also calls SetupPrize again.
        Start();

        // Rebind resets the Animator, which returns the lid from the open animation.
        anim.Rebind();
        
        // Gives the chest back its open action, which an opening with coins cleared.
        actionStart = ActionTag.toOpen;
    }
}
