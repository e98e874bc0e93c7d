/*
 * Serializable low-pass settings, with defaults of resonance 1 and cutoff 22000.
 */
using UnityEngine;
[System.Serializable]
public class LowpassSet {
    public float resonance = 1f;
    public float cutoffFreq = 22000f;
}
