/*
 * Plays the kick FMOD event at this object's position on every collision start.
 */
using UnityEngine;
using FMODUnity;
public class KickSound : MonoBehaviour {
    [SerializeField, EventRef]
    string sfx_Kick;

    private void OnCollisionEnter(Collision other) {
        RuntimeManager.PlayOneShot(sfx_Kick, transform.position);
    }
}
