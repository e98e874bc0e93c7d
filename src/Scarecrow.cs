/*
 * Runs a pumpkin-collecting quest around a scarecrow: a counter tracks found pumpkins,
 * FoundAllPumpkins plays the completion scene and saves the quest flag, and a later talk after a
 * reload grants a pumpkin-head skin. Start reads the saved flags a frame late to choose which
 * head, pumpkins and prize are shown. ButtonStartInteraction picks a dialogue from the finished,
 * alreadyDone and isPlayerUsingSkin flags and the counter. Dialogue end callbacks end the talking
 * shot and return the animator to idle, while the skin path moves the player to a prize spot and
 * shows a congratulations panel until the prize shot ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class Scarecrow : ButtonInteractable {

    [Header("•Prize Object")]
    [SerializeField] private GameObject prizeToReveal;
    [SerializeField] private Transform prizingPosition;

    [Header("•Pumpkins to Hide")]
    [SerializeField] private GameObject pumpkinsToHide;
    [SerializeField] private int pumpkinsToFind = 10;

    [Header("•Heads")]
    [SerializeField] private GameObject head_scarecrow;
    [SerializeField] private GameObject head_pumpkin;

    [Header("•Dialogues")]
    [SerializeField] private DialogueRoot dialogue_call;
    [SerializeField] private DialogueRoot dialogue_partial;
    [SerializeField] private DialogueRoot dialogue_foundAll;
    [SerializeField] private DialogueRoot dialogue_finished;
    [SerializeField] private DialogueRoot dialogue_finished_pumpkinHead;
    [SerializeField] private DialogueRoot dialogue_skin;
    [SerializeField] private DialogueRoot dialogue_usingSkin;

    [Header("•Cameras")]
    [SerializeField] private CameraPoint cam_talking;
    [SerializeField] private CameraPoint cam_finishQuest;
    [SerializeField] private CameraPoint cam_showTile;
    [SerializeField] private CameraPoint cam_prizingSkin;

    [Header("•Counter")]
    [SerializeField] private FruitsCounter counter;

    [Header("•Sounds")]
    [EventRef, SerializeField] private string sfx_finishQuest = string.Empty;
    [EventRef, SerializeField] private string sfx_startTalk = string.Empty;

    private Animator anim;
    /// <summary>
    /// True once the quest is completed this session, once the skin is granted, or at Start when
    /// saved data already owns the skin.
    /// </summary>
    private bool finished;
    /// <summary>
    /// Reflects the saved quest flag as read in Start; finishing the quest during the session does
    /// not set it.
    /// </summary>
    private bool alreadyDone;
    /// <summary>
    /// Set for the whole completion sequence and cleared only when the talking shot started in
    /// OnFinishQuest ends; while it is set, button presses are ignored.
    /// </summary>
    private bool isOnFinishScene;
    private bool isPlayerUsingSkin;

    private IEnumerator Start() {
        anim = GetComponent<Animator>();
        counter.SetObjectsToFind(pumpkinsToFind);
        // Waits one frame before reading saved data, so the other objects' Start calls for the
        // first frame have already run.
        yield return null;
        // A nonzero result of the bit test means the pumpkin quest was completed in saved data.
        alreadyDone = (Singleton<GameMaster>.main.LocalGameData.gamebools_01 & (uint)GameBools01.foundAllPumpkins) != 0;
        head_pumpkin.SetActive(alreadyDone);
        head_scarecrow.SetActive(!alreadyDone);
        pumpkinsToHide.SetActive(!alreadyDone);
        prizeToReveal.SetActive(alreadyDone);

        if(alreadyDone) {
            // Both flags are read only when the quest is already done; otherwise they keep their
            // false default. isPlayerUsingSkin is not read again later.
            finished = (Singleton<GameMaster>.main.LocalGameData.skins & (uint)SkinID.pumpkinHead) != 0;
            isPlayerUsingSkin = (Singleton<GameMaster>.main.LocalGameData.activeSkin & (uint)SkinID.pumpkinHead) != 0;
        }
    }

    public void FoundAllPumpkins() {
        isOnFinishScene = true;
        // OnFinishQuest runs when the completion shot ends.
        cam_finishQuest.StartShot(OnFinishQuest);
        RuntimeManager.PlayOneShot(sfx_finishQuest, transform.position);
    }

    private void OnFinishQuest() {
        cam_talking.StartShot(() => { isOnFinishScene = false; });
        RuntimeManager.PlayOneShot(sfx_startTalk, transform.position);
        anim.SetTrigger("talk");
        // SentenceListener receives callback strings from dialogue_foundAll's sentences while it
        // plays.
        DialogueManager.main.StartDialogue(dialogue_foundAll, DialogueCallback, true, SentenceListener);
        // Completion is marked in memory and in saved data together: the next talk this session
        // uses dialogue_finished, and after a reload alreadyDone is true, so dialogue_skin is
        // offered until the skin is owned.
        finished = true;
        Singleton<GameMaster>.main.LocalGameData.gamebools_01 |= (uint)GameBools01.foundAllPumpkins;
        Singleton<GameMaster>.main.SaveGameData();
    }

    /// <summary>
    /// "showPrize" makes the scarecrow show to the left and cuts to the tile camera; "back"
    /// reverses both. Any other string is ignored.
    /// </summary>
    private void SentenceListener(string callback) {
        if(callback.Equals("showPrize")) {
            anim.SetBool("showLeft", true);
            cam_showTile.StartShot();
        } else if(callback.Equals("back")) {
            anim.SetBool("showLeft", false);
            cam_showTile.EndShot(false);
        }
    }

    /// <summary>
    /// Does not call the base method; it sets the one-second lastAction cooldown, raises the start
    /// event and removes the prompt itself, after the isOnFinishScene guard.
    /// </summary>
    public override void ButtonStartInteraction() {
        if(isOnFinishScene) { return; }
        lastAction = Time.time + 1f;
        onStartInteractionEvent.Invoke();
        Singleton<ContextControl>.main.Remove(actionStart, button);
        cam_talking.StartShot();
        anim.SetTrigger("talk");
        RuntimeManager.PlayOneShot(sfx_startTalk, transform.position);
        // Worked choices: skin active at load gives dialogue_usingSkin; finished with alreadyDone
        // (skin owned or just granted) gives dialogue_finished_pumpkinHead; finished this session
        // without reload gives dialogue_finished; saved quest without skin gives dialogue_skin;
        // otherwise a count of 0 gives dialogue_call and 1 to pumpkinsToFind-1 gives
        // dialogue_partial.
        if(finished) {
            if(isPlayerUsingSkin) {
                DialogueManager.main.StartDialogue(dialogue_usingSkin, DialogueCallback, true);
            } else {
                DialogueManager.main.StartDialogue(alreadyDone ? dialogue_finished_pumpkinHead : dialogue_finished, DialogueCallback, true);
            }
        } else {
            if(alreadyDone) {
                DialogueManager.main.StartDialogue(dialogue_skin, GivePlayerASkin, true);
            } else {
                int n_pumpkins = counter.GetObjectsCount();
                // A count of pumpkinsToFind or more matches neither branch, so no dialogue starts
                // here.
                if(n_pumpkins == 0) {
                    DialogueManager.main.StartDialogue(dialogue_call, DialogueCallback, true);
                } else if(n_pumpkins < pumpkinsToFind) {
                    DialogueManager.main.StartDialogue(dialogue_partial, DialogueCallback, true);
                }
            }
        }
    }

    /// <summary>
    /// The end of an interaction only refreshes the cooldown and raises the event; the camera and
    /// animator are reset by the dialogue callbacks.
    /// </summary>
    public override void ButtonEndInteraction() {
        lastAction = Time.time + 1f;
        onEndInteractionEvent.Invoke();
    }

    private void DialogueCallback() {
        cam_talking.EndShot(false);
        anim.SetTrigger("toIdle");
    }

    /// <summary>
    /// Used as the dialogue_skin end callback; the work runs as a coroutine so it can wait frames.
    /// </summary>
    private void GivePlayerASkin() {
        StartCoroutine(IEnumGivePlayerASkin());
    }

    private IEnumerator IEnumGivePlayerASkin() {
        cam_talking.EndShot(false);
        // Three frames pass between ending the talking shot and starting the prize sequence.
        yield return null;
        yield return null;
        yield return null;
        anim.SetTrigger("prize");
        // The skin is saved as owned before the prize sequence plays.
        Singleton<GameMaster>.main.LocalGameData.skins |= (uint)SkinID.pumpkinHead;
        Singleton<GameMaster>.main.SaveGameData();
        Singleton<GameMaster>.main.player.PreparePrizeMove(24, prizingPosition.position);
        // PrizingPlayer stays true until PrizeCallback runs when cam_prizingSkin ends.
        Singleton<GameMaster>.main.PrizingPlayer = true;
        cam_prizingSkin.StartShot(PrizeCallback);
        Singleton<GameMaster>.main.congratsPanel.ShowPanel(Lang.GetString("a_skin"));
    }

    private void PrizeCallback() {
        Singleton<GameMaster>.main.PrizingPlayer = false;
        Singleton<GameMaster>.main.congratsPanel.HidePanel();
        anim.SetTrigger("toIdle");
        // On this path alreadyDone is already true, so the next talk uses
        // dialogue_finished_pumpkinHead; isPlayerUsingSkin is not changed here.
        finished = true;
    }
}
