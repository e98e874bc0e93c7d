/*
 * Plays the bracelet-finding moment by freezing the player, raising the animator's "bracelet"
 * flag, switching to the dialogue audio snapshot, and firing a one-shot sound and particle burst.
 * FinishMove undoes these steps and then raises onFinishMoveEvent. The animator is only read one
 * frame after start, so neither move method should be called before that frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FindBraceletMove : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem fx_bracelet;
    private Animator anim;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onFinishMoveEvent;

    IEnumerator Start()
    {
        yield return null;
        anim = Singleton<GameMaster>.main.player.anim;
    }

    [SerializeField]
    [FMODUnity.EventRef]
    string sfx_foundBracelet = string.Empty;

    public void StartMove()
    {
        Singleton<GameMaster>.main.StaticPlayer = true;
        anim.SetBool("bracelet", true);

        Singleton<AudioManager>.main.SetDialogueSnapshot(true);

        FMODUnity.RuntimeManager.PlayOneShot(sfx_foundBracelet, transform.position);
        fx_bracelet.Play();
    }

    public void FinishMove()
    {
        Singleton<AudioManager>.main.SetDialogueSnapshot(false);

        anim.SetBool("bracelet", false);
        Singleton<GameMaster>.main.StaticPlayer = false;

        onFinishMoveEvent.Invoke();
    }
}
