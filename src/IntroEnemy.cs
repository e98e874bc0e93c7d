/*
 * Drives an intro-scene enemy through public and private calls: dropping a chess table that is
 * later swapped for a collectible, exploding a barrier with a camera shake, and talking or
 * escaping with sounds. Two FMOD instances are created in Start, a music motif and a dialogue
 * snapshot that starts at once, and both are released in OnDestroy. The snapshot's dialogueBgmInt
 * parameter is set to 1 while the enemy talks and to 0 when the barrier explodes.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class IntroEnemy : MonoBehaviour
{
    [Header("•Table Drop")]
    [SerializeField] private GameObject chesstableToDrop = default;
    [SerializeField] private GameObject chesstableCollectible = default;
    [SerializeField] private float swapDelay = 2;
    [Header("Bike VFXs")]
    [SerializeField] private ParticleSystem startVFX = default;
    [SerializeField] private ParticleSystem runningVFX = default;
    [Header("•Explosion")]
    [SerializeField] private GameObject bombs = default;
    [SerializeField] private Shake explosionShake = default;
    [Header("Events")]
    [SerializeField] private UnityEvent onFinishIntroEvent = default;
    FMOD.Studio.EventInstance e_motif;
    [Header("SFX Conguration")]
    [SerializeField, EventRef] private string sfx_BossMotif = string.Empty;
    [SerializeField, EventRef] private string snap_dialogue;
    FMOD.Studio.EventInstance e_snapShot;
    /// <summary>
    /// Handle to the snapshot's dialogueBgmInt parameter, fetched once in Start.
    /// </summary>
    FMOD.Studio.ParameterInstance p_snapInt;
    [SerializeField, EventRef] private string sfx_StartTalk = string.Empty;
    [SerializeField, EventRef] private string sfx_Escape = string.Empty;
    [SerializeField, EventRef] private string sfx_Outro = string.Empty;

    private Rigidbody chessRb;
    private Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();
        bombs.SetActive(false);

        e_motif = RuntimeManager.CreateInstance(sfx_BossMotif);
        e_snapShot = RuntimeManager.CreateInstance(snap_dialogue);
        e_snapShot.getParameter("dialogueBgmInt", out p_snapInt);

        e_snapShot.start();
    }

    private void OnDestroy()
    {
        e_motif.release();
        e_snapShot.release();
    }

    public void ReleaseChess()
    {
        chessRb = chesstableToDrop.GetComponent<Rigidbody>();
        chesstableToDrop.transform.SetParent(null);
        chessRb.isKinematic = false;
        // Clearing both velocities first makes every drop the same: an upward impulse of 4 plus a
        // fixed spin.
        chessRb.angularVelocity = chessRb.velocity = Vector3.zero;
        chessRb.AddForce(Vector3.up * 4, ForceMode.Impulse);
        chessRb.angularVelocity = new Vector3(5, 2, 3);
        // SwapChess runs by name after swapDelay; it hides the falling table, shows the
        // collectible and fires onFinishIntroEvent.
        Invoke("SwapChess", swapDelay);

        Debug.Log("Save Game bool");
        // The droppedChess bit is ORed into the saved flags, so other bits stay as they were, and
        // the data is saved right away.
        GameMaster.main.LocalGameData.gamebools_01 |= (uint)GameBools01.droppedChess;
        GameMaster.main.SaveGameData();
    }

    private void SwapChess()
    {
        chesstableToDrop.SetActive(false);
        chesstableCollectible.SetActive(true);
        onFinishIntroEvent.Invoke();
    }

    public void ExplodeBarrier()
    {
        CameraShake.main.StartEndlessShake(explosionShake);
        // The shake has no end of its own, so EndShake stops it after 2.5 seconds.
        Invoke("EndShake", 2.5f);

        //Change snapshot and play
        e_motif.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        p_snapInt.setValue(0);
    }

    private void EndShake()
    {
        CameraShake.main.StopEndlessShake();
    }

    public void StartTalkingAnimation()
    {
        p_snapInt.setValue(1);
        e_motif.start();

        RuntimeManager.PlayOneShot(sfx_StartTalk, transform.position);
        Utils.ReportCustomEvent("enemy01_intro");
    }

    public void StartEscapeAnimation()
    {
        anim.SetTrigger("escape");
        RuntimeManager.PlayOneShot(sfx_Escape, transform.position);
        RuntimeManager.PlayOneShot(sfx_Outro, transform.position);
    }


    private void StartEngine()
    {
        startVFX.Play();
        runningVFX.Play();
    }

    private void ReleaseBombs()
    {
        // The bombs stay hidden from Start until this enables them.
        bombs.SetActive(true);
    }
}
