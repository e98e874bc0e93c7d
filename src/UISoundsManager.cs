/*
 * Plays UI sound effects: each public method plays its FMOD event, chosen in the inspector, as a
 * one-shot through RuntimeManager.PlayOneShot. Awake makes the newest awakened instance the static
 * main that callers reach.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;


public class UISoundsManager : Singleton<UISoundsManager>
{
    [Header("FMOD Configuration")]
    [EventRef, SerializeField] private string buttonChangeSfx;
    [EventRef, SerializeField] private string buttonConfirmSfx;
    [EventRef, SerializeField] private string crossingActivationSfx;
    [EventRef, SerializeField] private string popUpSfx;
    [EventRef, SerializeField] private string popDownSfx;


    private void Awake()
    {
        main = this;
    }

    /// <summary>
    /// All five wrappers route through here.
    /// </summary>
    private void PlayFmodEvent(string e)
    {
        RuntimeManager.PlayOneShot(e);
    }

    public void PlayButtonChange() { PlayFmodEvent(buttonChangeSfx); }
    public void PlayButtonConfirm() { PlayFmodEvent(buttonConfirmSfx); }
    public void PlayCrossingActivation() { PlayFmodEvent(crossingActivationSfx); }
    public void PlayPopUp() { PlayFmodEvent(popUpSfx); }
    public void PlayPopDown() { PlayFmodEvent(popDownSfx); }
}
