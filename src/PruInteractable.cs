/*
 * Lets the player talk to a character through a button interaction, but only after StartIntro's
 * dialogue has ended and its callback has set introduced. Both paths freeze the player, start a
 * camera shot and run a dialogue whose end callback ends that shot and sets the animator to idle;
 * only the intro callback also releases the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PruInteractable : ButtonInteractable {

    [Header("•Dialogue")]
    [SerializeField] private DialogueRoot introDialogue;
    [SerializeField] private DialogueRoot talkDialogue;
    [Header("•Cameras")]
    [SerializeField] private CameraPoint introCamera;
    [SerializeField] private CameraPoint talkCamera;

    private Animator anim;
    public bool introduced = false;

    private void Start() {
        anim = GetComponent<Animator>();
    }

    public override void ButtonStartInteraction() {
        base.ButtonStartInteraction();

        // The prompt is removed even before the intro, when pressing the button starts no
        // dialogue.
        Singleton<ContextControl>.main.Remove(actionStart, button);
        if(introduced) {
            Singleton<GameMaster>.main.StaticPlayer = true;
            talkCamera.StartShot();
            // This end callback does not clear StaticPlayer.
            DialogueManager.main.StartDialogue(talkDialogue, () => { talkCamera.EndShot(false); anim.SetTrigger("idle"); } , true);
            anim.SetTrigger("talk");
        }
    }

    public void StartIntro() {
        Debug.Log("StartIntro");
        Singleton<GameMaster>.main.StaticPlayer = true;
        introCamera.StartShot();
        DialogueManager.main.StartDialogue(introDialogue, IntroCallback, true);
    }

    private void IntroCallback() {
        introCamera.EndShot();
        anim.SetTrigger("idle");
        Singleton<GameMaster>.main.StaticPlayer = false;
        // From here on, button presses start talkDialogue.
        introduced = true;
    }
}
