/*
 * Drives an NPC that runs a coin lottery through dialogues, camera shots and animator triggers.
 * Start checks whether this level's id is already in the saved bet list, and if so the NPC only
 * offers a gift dialogue. Otherwise ButtonStartInteraction picks a dialogue by state: a game
 * already played this session, a pending bet to check, or a new offer. Dialogue end callbacks
 * chain on from there: an accepted offer with enough coins charges lotteryCost and opens
 * UILottery, whose callbacks lead to the good-luck or result dialogues.
 */
using UnityEngine;
using UnityEngine.Events;

public class VultureLottery : ButtonInteractable {
    [Header("•Objects")]
    [SerializeField] UnityEvent onAlreadyBetEvent;

    [Header("•Dialogues")]
    [SerializeField] DialogueRoot noGameWelcome;
    [SerializeField] DialogueRoot noEnoughMoney;
    [SerializeField] DialogueRoot withGameWelcome;
    [SerializeField] DialogueRoot goodLuck;
    [SerializeField] DialogueRoot checkResults;

    [SerializeField] DialogueRoot congratsDialogue;
    [SerializeField] DialogueRoot wowDialogue;
    [SerializeField] DialogueRoot residualGift;

    [Header("•Cameras")]
    [SerializeField] CameraPoint cameraPointStart;
    [SerializeField] CameraPoint cameraPointFinish;

    [Header("•Sounds")]
    [FMODUnity.EventRef]
    [SerializeField] string sfx_StartDialogue;

    /// <summary>
    /// Set by LotteryCallback; it belongs to this object only, unlike the saved bet data.
    /// </summary>
    bool alreadyDoneGame = false;
    [Header("•Lottery Configuration")]
    [SerializeField] int lotteryCost = 50;

    /// <summary>
    /// Set by SentenceFeedbackListener from the player's choice and read when the dialogue ends.
    /// </summary>
    bool accepted = false;
    Animator anim;

    /// <summary>
    /// True when this level already has a saved bet; the NPC then only gives the gift dialogue.
    /// </summary>
    bool leftResidual = false;

    void Start() {
        anim = GetComponent<Animator>();
        if (GameMaster.main.LocalGameData.betIds.Contains(GameMaster.main.levelId)) {
            onAlreadyBetEvent.Invoke();

            leftResidual = true;
            actionStart = ActionTag.toExamine;
            // The animator is switched off here, which is why EndCameraShot skips its idle trigger
            // in this state.
            anim.enabled = false;
        }
    }

    public override void ButtonStartInteraction() {
        lastAction = Time.time + 1;
        // Cleared on each interaction, so a choice from an earlier dialogue cannot carry over.
        accepted = false;
        ContextControl.main.Remove(actionStart, button);

        if (leftResidual) {
            // Dialogue gift
            cameraPointStart.StartShot();

            DialogueManager.main.StartDialogue(
                residualGift, EndCameraShot);
            return;
        }

        onStartInteractionEvent.Invoke();

        cameraPointStart.StartShot();
        anim.SetTrigger("talk");
        // Priority: a game played this session comes before a pending bet, which comes before a
        // new offer.
        if (alreadyDoneGame) {
            DialogueManager.main.StartDialogue(
                withGameWelcome, EndCameraShot);
        }
        else if (GameMaster.main.LocalGameData.hasbet) {
            DialogueManager.main.StartDialogue(
                checkResults, CheckResults);
        }
        else {
            DialogueManager.main.StartDialogue(
                noGameWelcome, DialogueEndCallback, SentenceFeedbackListener);

        }
        FMODUnity.RuntimeManager.PlayOneShot(sfx_StartDialogue, transform.position);
    }

    public override void ButtonEndInteraction() {
        lastAction = Time.time + 1;
        onEndInteractionEvent.Invoke();
    }

    public void ShowGamePanel() {
        Debug.Log("ShowGamePanel()");
    }

    void DialogueEndCallback() {
        if (accepted) {
            // Example: with lotteryCost 50, having 49 coins leads to the not-enough-money
            // dialogue, while 50 starts the bet.
            if (GameMaster.main.Coins >= lotteryCost)
                LetsBetCallback();
            else {
                DialogueManager.main.StartDialogue(
                    noEnoughMoney, EndCameraShot);
            }
        }
        else
            EndCameraShot();
    }

    void EndCameraShot() {
        cameraPointStart.EndShot(false);
        cameraPointFinish.EndShot(false);
        if (!leftResidual)
            anim.SetTrigger("idle");
    }

    void LetsBetCallback() {
        EndCameraShot();
        anim.SetTrigger("idle");

        // Coins are taken before the lottery panel opens.
        GameMaster.main.AddCoins(-lotteryCost);

        // Show game panel
        UILottery.main.StartLottery(LotteryCallback);
    }

    void SentenceFeedbackListener(string msg) {
        // Only the choice_0 message counts as accepting; any other message resets it.
        if (msg == "choice_0")
            accepted = true;
        else
            accepted = false;
    }

    void LotteryCallback() {
        // At the end of the game
        alreadyDoneGame = true;

        // Plays dialogue "Good luck"
        cameraPointFinish.StartShot();
        anim.SetTrigger("note");

        DialogueManager.main.StartDialogue(goodLuck, () => {
            cameraPointFinish.EndShot(false);
            anim.SetTrigger("idle");
        });

        if (SteamAchievementsManager.main != null) {
            // Increments the statistic on bets only at the end (if so), so the bet is fixed and not manipulable
            SteamAchievementsManager.main.IncrementStatValue(SteamStats_APIname.stat_betTimes);
        }

    }

    void CheckResults() {
        GameMaster.main.StaticPlayer = false;

        cameraPointStart.EndShot(false);
        anim.SetTrigger("idle");
        // UILottery reports an int result to ResultsCallback.
        UILottery.main.ShowResults(ResultsCallback);
    }

    void ResultsCallback(int value) {
        // Both result branches reuse DialogueEndCallback and the choice listener, so accepting
        // there can start a new bet. Any other value ends with no dialogue.
        if (value > 0 && value < 3) { // If it returns 1 or 2 (get back your coins)
            cameraPointFinish.StartShot();
            anim.SetTrigger("talk");
            DialogueManager.main.StartDialogue(
                    congratsDialogue, DialogueEndCallback, SentenceFeedbackListener);

            // Steam achievements
            if (SteamAchievementsManager.main != null) {
                SteamAchievementsManager.main.SetAchievement(Achivevement_SKU.sku_40_luck);
            }
        }
        else if (value == 3) { // 3 = win
            cameraPointFinish.StartShot();
            anim.SetTrigger("congrats");
            DialogueManager.main.StartDialogue(
                    wowDialogue, DialogueEndCallback, SentenceFeedbackListener);

            // Steam achievements
            if (SteamAchievementsManager.main != null) {
                SteamAchievementsManager.main.SetAchievement(Achivevement_SKU.sku_41_jackpot);
            }
        }
    }
}
