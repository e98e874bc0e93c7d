/*
 * Serializable audio clip paired with a playback volume from 0 to 1.
 */
using UnityEngine;

[System.Serializable]
public class SfxClip {
	public AudioClip clip;
	[Range(0,1)] public float volume = 1;
}
