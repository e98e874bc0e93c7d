/*
 * Turns local music on while the Player is inside a trigger volume. Entering fires
 * onTriggerEnterEvent, raises the local music snapshot with generalMusicMix and, when
 * bgm_LocalMusic is set, starts that event; exiting reverses each step. The activated flag makes a
 * repeated enter or exit do nothing.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Events;
public class AudioTrigger : MonoBehaviour
{
    EventInstance e_music;

    [Header("General Music Mix")]
    [Tooltip("0[general music 0%] - 1[general music 100%]")]
    [Range(0f, 1f)]
    [SerializeField]
    float generalMusicMix = default;

    [Header("Local Music")]
    [EventRef]
    [SerializeField]
    string bgm_LocalMusic = string.Empty;

    [Space(16f)]
    [SerializeField]
    UnityEvent onTriggerEnterEvent;
    [SerializeField]
    UnityEvent onTriggerExitEvent;

    bool activated = false;

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        if(activated) return;

        activated = true;
        onTriggerEnterEvent.Invoke();
        Singleton<AudioManager>.main.SetLocalMusicSnapchot(true, generalMusicMix);

        // With an empty path only the event and snapshot steps run; no music instance is created.
        if (bgm_LocalMusic.Equals(string.Empty)) return;

        e_music = RuntimeManager.CreateInstance(bgm_LocalMusic);
        e_music.start();
    }

    void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        if(!activated) return;

        activated = false;
        onTriggerExitEvent.Invoke();
        Singleton<AudioManager>.main.SetLocalMusicSnapchot(false, 0f);

        if (bgm_LocalMusic.Equals(string.Empty)) return;

        e_music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        e_music.release();
    }

    void OnDestroy()
    {
        // Also clears the snapshot here so it does not stay raised if this object goes away while
        // the player is inside.
        Singleton<AudioManager>.main.SetLocalMusicSnapchot(false, 0f);
        e_music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        e_music.release();
    }
}
