/*
 * Plays the game's general sound effects through FMOD as fire-and-forget one-shots. Each Play
 * method passes its own inspector-set event path to RuntimeManager.PlayOneShot and keeps no
 * instance, so a sound cannot be stopped, moved or given parameters from here once it starts. The
 * methods share no state and need no call order, and calling one twice starts two overlapping
 * copies.
 */
using FMODUnity;
using UnityEngine;

/// <summary>
/// The game's general sounds, on the GameMaster object. Each plays its own event as an FMOD
/// one-shot.
/// </summary>
public class MasterSFX : MonoBehaviour
{
    /// <summary>
    /// Each path is read only by the Play method of the same name below, so an event left unset
    /// affects only that one sound.
    /// </summary>
    [EventRef] public string sfx_Coin;
    [EventRef] public string sfx_Heal;
    [EventRef] public string sfx_HealFull;
    [EventRef] public string sfx_GameOver;
    [EventRef] public string sfx_Victory;
    [EventRef] public string sfx_BreathBarUnit;
    [EventRef] public string sfx_BreathBarDamage;
    [EventRef] public string sfx_BreathBarIncrement;
    [EventRef] public string sfx_BreathBarRecover;
    [EventRef] public string sfx_RevealPiece;
    [EventRef] public string sfx_FoundDiaryPage;
    [EventRef] public string sfx_FoundItem;
    [EventRef] public string sfx_AirBubble;
    [EventRef] public string sfx_PruSeed;
    [EventRef] public string sfx_PowerUpVision;
    [EventRef] public string sfx_WaterSplash;

    /// <summary>
    /// With no position given, the sound plays at the world origin (the default Vector3). Only
    /// PlayWaterSplash places its sound.
    /// </summary>
    public void PlayCoin() { RuntimeManager.PlayOneShot(sfx_Coin); }
    public void PlayHeal() { RuntimeManager.PlayOneShot(sfx_Heal); }
    public void PlayHealFull() { RuntimeManager.PlayOneShot(sfx_HealFull); }
    public void PlayGameOver() { RuntimeManager.PlayOneShot(sfx_GameOver); }
    public void PlayVictory() { RuntimeManager.PlayOneShot(sfx_Victory); }
    public void PlayBreathBarUnit() { RuntimeManager.PlayOneShot(sfx_BreathBarUnit); }
    public void PlayBreathBarDamage() { RuntimeManager.PlayOneShot(sfx_BreathBarDamage); }
    public void PlayBreathBarIncrement() { RuntimeManager.PlayOneShot(sfx_BreathBarIncrement); }
    public void PlayBreathBarRecover() { RuntimeManager.PlayOneShot(sfx_BreathBarRecover); }
    public void PlayRevealPiece() { RuntimeManager.PlayOneShot(sfx_RevealPiece); }
    public void PlayFoundDiaryPage() { RuntimeManager.PlayOneShot(sfx_FoundDiaryPage); }
    public void PlayFoundItem() { RuntimeManager.PlayOneShot(sfx_FoundItem); }
    public void PlayAirBubble() { RuntimeManager.PlayOneShot(sfx_AirBubble); }
    public void PlayPruSeed() { RuntimeManager.PlayOneShot(sfx_PruSeed); }
    public void PlayPowerUpVision() { RuntimeManager.PlayOneShot(sfx_PowerUpVision); }
    /// <summary>
    /// The caller passes the world point of the splash, so a 3D event is heard from there and not
    /// from the origin.
    /// </summary>
    public void PlayWaterSplash(Vector3 position) { RuntimeManager.PlayOneShot(sfx_WaterSplash, position); }
}
