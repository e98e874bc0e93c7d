/*
 * Links the music and SFX sliders to FMOD VCAs and keeps their volumes in PlayerPrefs. Start loads
 * the saved values, defaulting to 1, into both sliders and VCAs; the setters then apply and save
 * each new value.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.UI;

public class SoundVolumeControl : MonoBehaviour
{
   
    [SerializeField]
    Slider sliderMusic = null;
    [SerializeField]
    Slider sliderSFX = null;
    VCA vca_music;
    VCA vca_sfx;
    string vca_music_path = "vca:/Music";
    string vca_sfx_path = "vca:/SFX";

    [SerializeField]
    [EventRef]
    string sfxtest = string.Empty;
    float lastSample = 0f;
    float sampleInterval = 0.5f;
    Camera camListener;

    bool isInitialized = false;
    // Start is called before the first frame update
    void Start()
    {
        // If the sliders' callbacks call these setters, assigning their values below runs them;
        // isInitialized stays false until the end so no test sound plays then.
        isInitialized = false;
        float vol_music = PlayerPrefs.GetFloat("music_vol", 1f);
        float vol_sfx = PlayerPrefs.GetFloat("sfx_vol", 1f);

        vca_music = RuntimeManager.GetVCA(vca_music_path);
        vca_sfx = RuntimeManager.GetVCA(vca_sfx_path);

        sliderMusic.value = vol_music;
        sliderSFX.value = vol_sfx;
        vca_music.setVolume(vol_music);
        vca_sfx.setVolume(vol_sfx);

        camListener = Camera.main;
        isInitialized = true;
    }

    public void SetMusicVol(float value)
    {
        vca_music.setVolume(value);
        PlayerPrefs.SetFloat("music_vol", value);
    }

    public void SetSfxVol(float value)
    {
        vca_sfx.setVolume(value);
        PlayerPrefs.SetFloat("sfx_vol", value);

        // Plays sfxtest at most once per 0.5 s of unscaled time, so dragging the slider does not
        // repeat the sound every frame.
        if (isInitialized && lastSample < Time.unscaledTime)
        {
            lastSample = Time.unscaledTime + sampleInterval;
            RuntimeManager.PlayOneShot(sfxtest, Vector3.zero);
        }
    }
}
