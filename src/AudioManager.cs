/*
 * Keeps one set of FMOD snapshot instances alive and exposes on/off switches for them. Start
 * creates and starts each snapshot from its inspector path, caches its intensity parameter, then
 * zeroes them all, so each snapshot runs from the start but has no effect until a setter raises
 * its parameter to 1. The local music snapshot also carries a general mix parameter. OnDestroy
 * stops each instance with fade-out and releases it. Other scripts reach it through
 * Singleton<AudioManager>.main, which Awake assigns.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class AudioManager : Singleton<AudioManager>
{
    [Header("•General Snapshots")]

    [EventRef]
    [SerializeField]
    string snapshot_pause = string.Empty;
    /// <summary>
    /// Each snapshot pairs an event instance, kept so OnDestroy can stop it, with the parameter
    /// handle the setters write.
    /// </summary>
    EventInstance e_snapPause;
    ParameterInstance p_snapPauseIntensity;

    [EventRef]
    [SerializeField]
    string snapshot_underwater = string.Empty;

    EventInstance e_snapUnderwater;
    ParameterInstance p_snapUnderwaterIntensity;

    [EventRef]
    [SerializeField]
    string snapshot_dialogueBgm = string.Empty;
    EventInstance e_snapDialogueBgm;
    ParameterInstance p_snapDialogueBgmIntensity;

    [EventRef]
    [SerializeField]
    string snapshot_noMusic = string.Empty;
    EventInstance e_snapNoMusic;
    ParameterInstance p_snapNoMusicIntensity;

    [EventRef]
    [SerializeField]
    string snapshot_battle = string.Empty;
    EventInstance e_snapBattle;
    ParameterInstance p_snapBattleIntensity;

    [EventRef]
    [SerializeField]
    string snapshot_localMusic = string.Empty;
    EventInstance e_snapLocalMusic;
    ParameterInstance p_snapLocalMusicIntensity;
    /// <summary>
    /// Second parameter of the local music snapshot, written with the mix value passed to
    /// SetLocalMusicSnapchot.
    /// </summary>
    ParameterInstance p_snapLocalMusicGenMix;

    [EventRef]
    [SerializeField]
    string snapshot_loading = string.Empty;
    EventInstance e_snapLoading;
    ParameterInstance p_snapLoadingIntensity;

    /// <summary>
    /// Mirrors the last value passed to SetUnderwaterSnapshot.
    /// </summary>
    bool isUnderwater = false;

    void Awake()
    {
        // Set in Awake, which Unity runs before any Start in the same scene load, so other scripts
        // can use main from their Start.
        Singleton<AudioManager>.main = this;
    }

    /// <summary>
    /// Creates the snapshot from its path, fetches the named intensity parameter into _param and
    /// starts the event; the handle is only useful while that event instance lives.
    /// </summary>
    void CreateSnapshot(string _snapshotPath, out EventInstance _event, string IntensityParameterName, out ParameterInstance _param)
    {
        _event = RuntimeManager.CreateInstance(_snapshotPath);
        _event.getParameter(IntensityParameterName, out _param);
        _event.start();
    }

    /// <summary>
    /// Sets every intensity and the general mix to 0, which leaves each snapshot running but at no
    /// strength.
    /// </summary>
    public void ResetAllSnapshots()
    {
        p_snapPauseIntensity.setValue(0f);
        p_snapUnderwaterIntensity.setValue(0f);
        p_snapDialogueBgmIntensity.setValue(0f);
        p_snapNoMusicIntensity.setValue(0f);
        p_snapBattleIntensity.setValue(0f);
        p_snapLocalMusicIntensity.setValue(0f);
        p_snapLocalMusicGenMix.setValue(0f);
        p_snapLoadingIntensity.setValue(0f);
    }

    // Start is called before the first frame update
    void Start()
    {
        CreateSnapshot(snapshot_pause, out e_snapPause, "pauseInt", out p_snapPauseIntensity);
        CreateSnapshot(snapshot_underwater, out e_snapUnderwater, "underwaterInt", out p_snapUnderwaterIntensity);
        CreateSnapshot(snapshot_dialogueBgm, out e_snapDialogueBgm, "dialogueBgmInt", out p_snapDialogueBgmIntensity);
        CreateSnapshot(snapshot_noMusic, out e_snapNoMusic, "noMusicInt", out p_snapNoMusicIntensity);
        CreateSnapshot(snapshot_battle, out e_snapBattle, "battleInt", out p_snapBattleIntensity);
        CreateSnapshot(snapshot_loading, out e_snapLoading, "loadInt", out p_snapLoadingIntensity);

        // Built here instead of through CreateSnapshot because this snapshot needs two parameters.
        e_snapLocalMusic = RuntimeManager.CreateInstance(snapshot_localMusic);
        e_snapLocalMusic.getParameter("localMusicInt", out p_snapLocalMusicIntensity);
        e_snapLocalMusic.getParameter("localMusicGenMix", out p_snapLocalMusicGenMix);
        e_snapLocalMusic.start();

        ResetAllSnapshots();
    }

    void OnDestroy()
    {
        StopAndRelease(e_snapPause);
        StopAndRelease(e_snapUnderwater);
        StopAndRelease(e_snapDialogueBgm);
        StopAndRelease(e_snapNoMusic);
        StopAndRelease(e_snapBattle);
        StopAndRelease(e_snapLocalMusic);
        StopAndRelease(e_snapLoading);
    }

    private void StopAndRelease(EventInstance _event)
    {
        _event.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _event.release();
    }

    public void SetPauseSnapshot(bool value)
    {
        p_snapPauseIntensity.setValue(value ? 1f : 0f);
    }

    public void SetDialogueSnapshot(bool value)
    {
        p_snapDialogueBgmIntensity.setValue(value ? 1f : 0f);
    }

    public void SetNoMusicSnapshot(bool value)
    {
        p_snapNoMusicIntensity.setValue(value ? 1f : 0f);
    }

    public void SetBattleSnapshot(bool value)
    {
        p_snapBattleIntensity.setValue(value ? 1f : 0f);
    }

    public void SetUnderwaterSnapshot(bool value)
    {
        isUnderwater = value;
        p_snapUnderwaterIntensity.setValue(isUnderwater ? 1f : 0f);
    }

    public void SetLocalMusicSnapchot(bool value, float mix = 0f)
    {
        p_snapLocalMusicGenMix.setValue(mix);
        p_snapLocalMusicIntensity.setValue(value ? 1f : 0f);
    }

    public void SetLoadingSnapshot(bool value)
    {
        p_snapLoadingIntensity.setValue(value ? 1f : 0f);
    }
}
